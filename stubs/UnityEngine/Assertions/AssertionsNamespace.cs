// Stand-in for the Unity engine: the UnityEngine.Assertions namespace. The code imports it but calls
// nothing in it, so it holds nothing the code can see.
namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace
    {
    }
}
