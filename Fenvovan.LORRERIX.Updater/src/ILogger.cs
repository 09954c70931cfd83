/*
 * Minimal sink for log text; implementations decide where each line goes.
 */
namespace Fenvovan.LORRERIX.Updater
{
    public interface ILogger
    {
        void Log(string content);
    }
}
