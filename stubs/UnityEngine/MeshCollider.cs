// Stand-in for the Unity engine: MeshCollider, holds its mesh.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
