/*
 * Stores byte arrays in the file database as they are: GetData returns them unchanged, and
 * ParseData reads one record by seeking to its start offset and copying size bytes.
 */
using System.IO;

namespace Fenvovan.LORRERIX.DataAcquiring.DB
{
  public class ByteFileDatabase : FileDatabase<byte[]>
  {
    public ByteFileDatabase(DirectoryInfo rootDirectory, bool startNewFile)
      : base(rootDirectory, startNewFile)
    {

    }

    public override byte[] GetData(byte[] data)
    {
      return data;
    }

    public override byte[] ParseData(Stream rawBytes, int start, int size)
    {
      var parsedBytes = new byte[size];
      rawBytes.Seek(start, SeekOrigin.Begin);

      rawBytes.Read(parsedBytes, 0, size);

      return parsedBytes;
    }
  }
}
