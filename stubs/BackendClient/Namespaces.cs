// Stand-in for the Belvavia.Game.Networking and AyLib libraries: the one constant pair used, and the AyLib namespace that five files import.
namespace Belvavia.Game.Networking {
	/// <summary>Player slot numbers for Loader.AppendPlayerControl (1 adds P1Control, 2 adds P2Control).</summary>
	public static class PlayerControlLayout {
		public const int FRONT = 1;
		public const int BACK = 2;
	}
}

namespace AyLib {
	// No AyLib type is used; a namespace from another assembly is visible only if it holds a type.
	internal static class AyLibNamespace { }
}
