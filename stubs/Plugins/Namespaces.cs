// Stand-in for the namespaces the scripts import and use nothing from: CmdPacket, MonoExtension, GameData, COW, AssetBundles.
// They belong to no other library. A namespace exists for another assembly's `using` only when a type is declared in
// it (an internal one is enough): each marker type below only makes its namespace exist.
namespace CmdPacket
{
	internal static class NamespaceMarker
	{
	}
}

namespace MonoExtension
{
	internal static class NamespaceMarker
	{
	}
}

namespace GameData
{
	internal static class NamespaceMarker
	{
	}
}

namespace COW
{
	internal static class NamespaceMarker
	{
	}
}

namespace AssetBundles
{
	internal static class NamespaceMarker
	{
	}
}
