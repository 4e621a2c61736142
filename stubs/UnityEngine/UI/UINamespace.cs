// Stand-in for the Unity engine: the UnityEngine.UI namespace. The code imports it but uses none of its
// widgets (the UI is NGUI), so it holds nothing the code can see.
namespace UnityEngine.UI
{
    internal static class UINamespace
    {
    }
}
