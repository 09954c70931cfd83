/*
 * Returns a new random GUID as a 36-character hyphenated string.
 */
using System;

namespace Fenvovan.LORRERIX.Mic
{
    public class UuidGenerator : IUuidGenerator
    {
        public string Generate()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
