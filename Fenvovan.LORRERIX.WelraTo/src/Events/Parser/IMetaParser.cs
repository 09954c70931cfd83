namespace Fenvovan.LORRERIX.WelraTo.Events.Parser
{
    /// <summary>
    /// Interface for parser object
    /// Allows to create meta list base on string
    /// </summary>
    public interface IMetaParser
    {
        /// <summary>
        /// Implementations throw MetaParserException for a bad prefix or end, an empty key or a key
        /// without '='.
        /// </summary>
        MetaDataRow Parse(string raw);
    }
} 
