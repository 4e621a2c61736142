// Stand-in for the Unity engine: StaticBatchingUtility; there are no meshes to combine.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
