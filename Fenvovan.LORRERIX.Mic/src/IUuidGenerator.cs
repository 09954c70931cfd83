/*
 * Produces a new identifier, returned as a string.
 */
namespace Fenvovan.LORRERIX.Mic
{
    public interface IUuidGenerator
    {
        string Generate();
    }
}
