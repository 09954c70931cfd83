/*
 * Posts an untyped key-value dictionary; Post returns void, so callers get no response data.
 */
using System.Collections.Generic;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public interface IHttpClient
    {
        void Post(Dictionary<string, object> data);
    }
}
