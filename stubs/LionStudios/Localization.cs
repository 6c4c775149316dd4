// Stand-in for the LionStudios localization module. GameData and GameDirector import its namespace
// but call none of its types: the Localization they use is NGUI's global one. This marker only
// makes the namespace exist.
namespace LionStudios.Modules.Localization
{
	static class ModuleMarker
	{
	}
}
