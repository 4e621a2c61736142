using UnityEngine;

// The wall mesh the camera last hit, and the vertex colours that mark which walls block it.
public class SceneCollider
{
    public MeshCollider wallMeshCollider;

    public Color32 GetTriangleColor(MeshCollider collider, int triangleIndex, int vertex)
    {
        Mesh mesh = collider != null ? collider.sharedMesh : null;
        if (mesh == null)
        {
            return new Color32(0, 0, 0, 255);
        }
        int[] triangles = mesh.triangles;
        Color32[] colors = mesh.colors32;
        int index = triangleIndex * 3 + vertex;
        if (triangles == null || index < 0 || index >= triangles.Length || colors == null || triangles[index] >= colors.Length)
        {
            return new Color32(0, 0, 0, 255);
        }
        return colors[triangles[index]];
    }
}
