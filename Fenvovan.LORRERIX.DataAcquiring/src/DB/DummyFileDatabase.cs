using System.Collections.Generic;

namespace Fenvovan.LORRERIX.DataAcquiring.DB
{
  /// <summary>
  /// Handles the Write requests, but nothing happens with the data.
  /// This object is currently used, when disabling the writing of data to the HDD, but nevertheless gets data from the PLC.
  /// </summary>
  public class DummyFileDatabase<T> : IFileDatabase<T>
  {
    /// <summary>
    /// Always 0, and GetDataReader and ReadDb return null, so callers must handle null when disk
    /// writing is off.
    /// </summary>
    public long LastInfoSequence => 0;

    public DataReader<T> GetDataReader(int index)
    {
      return null;
    }

    public List<T> ReadDb(long index)
    {
      return null;
    }

    public void Release()
    {

    }

    public void Write(T data)
    {

    }
  }
}
