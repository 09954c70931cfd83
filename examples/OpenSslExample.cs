using System;
using System.IO;
using Fenvovan.LORRERIX.Installers.Common;
using Fenvovan.LORRERIX.Installers.Common.RestClient.WebRequestFactory;
using Fenvovan.LORRERIX.OpenSslWrapper;

namespace Examples
{
    /// <summary>
    /// The OpenSSL client of the Windows &lt;= 6.1 path, run directly: "get" asks a URL through TlsWebRequestFactory
    /// and prints the status and body, "cn" prints the updater backend's certificate CN the OpenSSL way.
    /// </summary>
    public static class OpenSslExample
    {
        public static int Run(string[] args)
        {
            var rootCa = File.ReadAllBytes(args[3]);
            try
            {
                if (args[1] == "cn")
                {
                    Console.WriteLine(HttpHelpers.GetCnFromRequestOpenSsl(args[2], "/api/v1/wellknown/", rootCa));
                    return 0;
                }
                var factory = new TlsWebRequestFactory(args.Length > 4 ? args[4] : null, rootCa);
                using (var response = factory.Create(args[2]).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Console.WriteLine("{0} {1}", (int)response.StatusCode, reader.ReadToEnd());
                }
                return 0;
            }
            catch (OpenSslException ex)
            {
                Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
                return 1;
            }
        }
    }
}
