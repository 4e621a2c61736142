// Stand-in for the Unity engine: GL; the projection is used as given.
namespace UnityEngine
{
    public static class GL
    {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }
}
