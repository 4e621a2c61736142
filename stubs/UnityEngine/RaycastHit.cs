// Stand-in for the Unity engine: RaycastHit. Nothing is ever hit here, so it only carries defaults.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int triangleIndex { get; set; }
        public Collider collider { get; set; }
    }
}
