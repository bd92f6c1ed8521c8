// Stand-in for the UnityEngine.UI namespace (Unity 4.6+): src only imports it, so it holds one empty type.
namespace UnityEngine.UI
{
	public static class DefaultControls { }
}
