// Stand-in for the SWS (Simple Waypoint System) plug-in: the game only imports its namespace and calls nothing in it.
namespace SWS
{
	internal static class NamespaceMarker { }
}
