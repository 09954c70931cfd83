/*
 * A settings entry made of a name and a string value.
 */
namespace Fenvovan.Hmi.Logic.EventDatabase
{
    public interface ISettingsRecord
	{
        string Name { get; set; }
        string Value { get; set; }
    }
}
