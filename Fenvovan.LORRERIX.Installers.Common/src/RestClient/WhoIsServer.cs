using System;

namespace Fenvovan.LORRERIX.Installers.Common.RestClient
{
    /// <summary>
    /// This class represents the provenance of a message. (name, version)
    /// </summary>
    public class WhoIsServer
    {
        /// <summary>
        /// Name of the server.
        /// </summary>
        public String name { get; set; }
        /// <summary>
        /// Version of this server.
        /// </summary> 
        public String version { get; set; }
    }


}
