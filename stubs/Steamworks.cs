// Stand-in for the Steamworks.NET namespace that TinyThing.cs names; nothing calls Steam.
namespace Steamworks
{
	internal static class SteamPlaceholder { }
}
