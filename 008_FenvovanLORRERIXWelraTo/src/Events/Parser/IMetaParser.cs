namespace Fenvovan.LORRERIX.WelraTo.Events.Parser
{
    /// <summary>
    /// Interface for parser object
    /// Allows to create meta list base on string
    /// </summary>
    public interface IMetaParser
    {
        /// <summary>
        /// Implementations throw MetaParserException for a bad prefix or an empty key.
        /// </summary>
        MetaDataRow Parse(string raw);
    }
} 
