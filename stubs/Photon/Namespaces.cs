// Replacement for the Photon client library: marker types that only make the namespaces exist that the scripts import (using) without calling anything in them.
namespace ExitGames.Client.Photon.LoadBalancing
{
	// Only makes the namespace exist (an internal type is enough for another assembly's using directive).
	internal static class PhotonNamespaceMarker
	{
	}
}

namespace ExitGames.Client.GUI
{
	// Only makes the namespace exist (an internal type is enough for another assembly's using directive).
	internal static class PhotonNamespaceMarker
	{
	}
}

namespace Photon
{
	// Only makes the namespace exist (an internal type is enough for another assembly's using directive).
	internal static class PhotonNamespaceMarker
	{
	}
}
