namespace Fenvovan.LORRERIX.DataAcquiring.Json
{
    /// <summary>
    /// JSON text made elsewhere, written into a JsonBuilder as it is.
    /// </summary>
    public class JsonPart : IJson
    {
        public readonly string RawJson;

        public JsonPart(string rawJson)
        {
            RawJson = rawJson;
        }

        public string ToJson()
        {
            return RawJson;
        }
    }
}
