// Stand-in for the BayatGames Initials4Unity plug-in: the game only imports its namespace and calls nothing in it.
namespace BayatGames.Initials4Unity
{
	internal static class NamespaceMarker { }
}
