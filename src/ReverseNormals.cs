/*
 * Turns this object's mesh inside out when it starts: each normal is negated and each triangle's
 * winding is reversed in every submesh, so faces render from the other side. Any MeshCollider is
 * then given the flipped mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            // MeshFilter.mesh gives this object its own mesh instance, so other objects sharing
            // the asset are unaffected.
            Mesh mesh = filter.mesh;

            Vector3[] normals = mesh.normals;
            for (int i = 0; i < normals.Length; i++)
                normals[i] = -normals[i];
            mesh.normals = normals;

            for (int m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                // Swapping the first two indices turns triangle (a, b, c) into (b, a, c),
                // reversing its winding.
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    //Simple Swapping of Axis
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }
        }
         
        // The collider keeps its old mesh until this assignment hands it the flipped one.
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider != null)
            meshCollider.sharedMesh = filter.mesh;
    }
}
