/*
 * Named settings store with two integer shortcuts, implemented by Settings; none of its calls take
 * a transaction.
 */
namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface ISettings
    {
        int VersionDB { get; set; }
        int RecommendedPollingTimeInSeconds { get; set; }

        ISettingsRecord Read(string name);
        bool Write(ISettingsRecord settingsRecord);
    }
}
