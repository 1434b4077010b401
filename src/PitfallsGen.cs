/*
 * Turns a row of edge heights and x positions into a closed mesh. A strip of quads runs from each
 * height down to -10 at z 3, and two end walls reach back to z -5. The mesh is given to both the
 * MeshFilter and the MeshCollider on this object. xpos must be at least as long as noiseEdges.
 */
using UnityEngine;

public class PitfallsGen : MonoBehaviour
{

    //Variables for Meshes 
    public Vector3[] vertices;
    public int[] triangles;
    public Vector2[] uvs;
    public int vertexIndex;
    public int trianglesIndex;
    public int uvIndex;
    public int tind;
    
    public void GeneratePit(float[] noiseEdges, float[] xpos)  //Same as WorldGeneration but excludes the bounds.
    {
    MeshFilter filter = (MeshFilter) this.GetComponent(typeof (MeshFilter));
    MeshCollider meshCollider = (MeshCollider) this.GetComponent(typeof (MeshCollider));

    vertices = new Vector3[(noiseEdges.Length * 2) + 4];
    uvs = new Vector2[(noiseEdges.Length * 2) + 4];
    triangles = new int[(noiseEdges.Length * 6) + 12];

    vertexIndex = 0;
    trianglesIndex = 0;
    uvIndex = 0;
    tind = 0;

    for (int i = 0; i < noiseEdges.Length; i++)
    {
        // Vertex 2i is the top of column i and 2i+1 is its bottom, which the triangle loop relies
        // on.
        vertices[vertexIndex] = new Vector3(xpos[i], noiseEdges[i], 3);
        vertices[vertexIndex + 1] = new Vector3(xpos[i], -10, 3);
        vertexIndex += 2;
    }

    vertices[vertexIndex] = new Vector3(xpos[0], noiseEdges[0], -5);
    vertices[vertexIndex + 1] = new Vector3(xpos[0], -10, -5);
    vertices[vertexIndex + 2] = new Vector3(xpos[xpos.Length - 1], noiseEdges[noiseEdges.Length - 1], -5);
    vertices[vertexIndex + 3] = new Vector3(xpos[xpos.Length - 1], -10, -5);

    vertexIndex += 4;

    // Since tind equals i, i + tind is 2i, so quad i joins vertices 2i, 2i+1, 2i+2 and 2i+3.
    for (int i = 0; i < noiseEdges.Length - 1; i++)
    {
        //One square
        triangles[trianglesIndex] = i + tind;
        triangles[trianglesIndex + 1] = i + tind + 2;
        triangles[trianglesIndex + 2] = i + tind + 3;

        triangles[trianglesIndex + 3] = i + tind + 3;
        triangles[trianglesIndex + 4] = i + tind + 1;
        triangles[trianglesIndex + 5] = i + tind;
        trianglesIndex += 6;
        tind++;
    }

    //Defines the sides of the map
    triangles[trianglesIndex] = vertexIndex - 4;
    triangles[trianglesIndex + 1] = 0;
    triangles[trianglesIndex + 2] = 1;
    triangles[trianglesIndex + 3] = 1;
    triangles[trianglesIndex + 4] = vertexIndex - 3;  
    triangles[trianglesIndex + 5] = vertexIndex - 4;
    triangles[trianglesIndex + 6] = vertexIndex - 6;
    triangles[trianglesIndex + 7] = vertexIndex - 2;
    triangles[trianglesIndex + 8] = vertexIndex - 1;
    triangles[trianglesIndex + 9] = vertexIndex - 1;
    triangles[trianglesIndex + 10] = vertexIndex - 5;
    triangles[trianglesIndex + 11] = vertexIndex - 6;
    //Establishes UVs
    for (int i = 0; i < noiseEdges.Length; i++)
    {
        // u grows by one every three columns, so column 6 gets u 2 and the texture repeats along
        // the strip.
        float xp = (float)i / 3;
        uvs[uvIndex] = new Vector2(xp, 0);
        uvs[uvIndex + 1] = new Vector2(xp, 1);
        uvIndex += 2;
    }
    uvs[uvIndex] = new Vector2(1, 0);
    uvs[uvIndex + 1] = new Vector2(1, 1);
    uvs[uvIndex + 2] = new Vector2(0, 0);
    uvs[uvIndex + 3] = new Vector2(0, 1);

    Mesh mesh = new Mesh();

    mesh.vertices = vertices;
    mesh.triangles = triangles;
    mesh.uv = uvs;
    mesh.RecalculateNormals();

    filter.mesh = mesh;
    meshCollider.sharedMesh = mesh;  

    }


    
}
