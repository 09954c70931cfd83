/*
 * Builds fresh Json.NET settings that write DateTimes as UTC and order object properties by name
 * through OrderedContractResolver.
 */
using Newtonsoft.Json;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class JsonSerializerService
    {
        public static JsonSerializerSettings GetSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                ContractResolver = new OrderedContractResolver()
            };
        }
    }
}
