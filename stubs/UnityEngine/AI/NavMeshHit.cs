// Stand-in for the Unity engine: NavMeshHit, the answer of a NavMesh query.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
}
