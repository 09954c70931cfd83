namespace Fenvovan.LORRERIX.DataAcquiring.Json
{
    /// <summary>
    /// Writes itself as JSON text.
    /// </summary>
    public interface IJson
    {
        string ToJson();
    }
}
