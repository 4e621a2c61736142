// Stand-in for the Unity engine: NavMeshPath, the corners of a path from NavMesh.CalculatePath.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }

        public void ClearCorners() { m_Corners = new Vector3[0]; }
    }
}
