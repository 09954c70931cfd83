/*
 * Plain name and value pair that Settings returns from Read and builds when writing its integer
 * properties.
 */
namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public class SettingsRecord : ISettingsRecord
    {
        public SettingsRecord(string name, string value)
        {
            Name    = name;
            Value   = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
