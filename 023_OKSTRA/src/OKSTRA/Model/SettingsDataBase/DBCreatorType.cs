/*
 * New, Update or Reset mode; New is zero, which makes it the default value.
 */
namespace OKSTRA.Model.SettingsDataBase;

public enum DBCreatorType
{
	New = 0,
	Update,
	Reset
}
