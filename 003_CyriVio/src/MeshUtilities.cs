/*
 * Merges several meshes into one. A first pass sums vertex and index counts to size the output
 * arrays; a second copies each mesh's positions, normals, colours and four UV sets into
 * consecutive slots, optionally transforming positions and normals by one matrix per mesh, and
 * offsets each triangle index by the number of vertices already copied. Normals, colours and the
 * second to fourth UV sets that a source mesh lacks stay zero in its slots.
 */
using UnityEngine;

public class MeshUtilities {

    public static Mesh Combine(Mesh meshA, Mesh meshB)
    {
        // Merges the two meshes as they are, with no transform.
        return Combine(new Mesh[] {meshA, meshB}, null);
    }

    /// <summary>
    /// When matrices is given it is read in the same order as meshes, one per mesh, so it needs at
    /// least as many entries.
    /// </summary>
    public static Mesh Combine(Mesh[] meshes, Matrix4x4[] matrices = null)
    {
        // Figure out how big our output arrays are going to be
        int vertexCount = 0;
        int indexCount = 0;
        foreach (Mesh mesh in meshes) {
            vertexCount += mesh.vertexCount;
            // triangles holds three indices per triangle, so its length is the index count, not
            // the triangle count.
            indexCount += mesh.triangles.Length;
        }
        
        // Create all the arrays we need for our new figure.
        Vector3[] combinedVertices = new Vector3[vertexCount];
        int[] combinedIndices = new int[indexCount];
        Color[] combinedColors = new Color[vertexCount];
        Vector3[] combinedNormals = new Vector3[vertexCount];
        Vector2[] combinedUVOne = new Vector2[vertexCount];
        Vector2[] combinedUVTwo = new Vector2[vertexCount];
        Vector2[] combinedUVThree = new Vector2[vertexCount];
        Vector2[] combinedUVFour = new Vector2[vertexCount];
        bool usingMatricies = matrices != null;
        
        // Loop through our figures' meshes and add them to our combined arrays.
        int vertexIndex = 0;
        int indexIndex = 0;
        // Vertices copied so far; added to each source index so it points into the combined
        // arrays. With a first mesh of 4 vertices, the second mesh's index 0 becomes 4.
        int indexCorrection = 0;
        int matrixIndex = 0;
        foreach (Mesh mesh in meshes)
        {
            Vector3[] vertices = mesh.vertices;
            Vector3[] normals = mesh.normals;
            Vector2[] uv1 = mesh.uv;
            Vector2[] uv2 = mesh.uv2;
            Vector2[] uv3 = mesh.uv3;
            Vector2[] uv4 = mesh.uv4;
            Color[] colors = mesh.colors;
            bool hasUVOne = uv1 != null;
            bool hasUVTwo = uv2 != null;
            bool hasUVThree = uv3 != null;
            bool hasUVFour = uv4 != null;
            
            Matrix4x4 noTranslationMatrix = Matrix4x4.identity;
            if (usingMatricies) {
                // Builds a matrix from the rotation of the z and y columns and the scale of the
                // column lengths, leaving out translation, so normals are rotated and scaled but
                // not moved; they are not renormalised afterwards.
                Quaternion rotation = Quaternion.LookRotation(matrices[matrixIndex].GetColumn(2),matrices[matrixIndex].GetColumn(1));
                Vector3 scale = new Vector3(matrices[matrixIndex].GetColumn(0).magnitude,matrices[matrixIndex].GetColumn(1).magnitude,matrices[matrixIndex].GetColumn(2).magnitude);
                noTranslationMatrix = Matrix4x4.TRS(Vector3.zero,rotation,scale);
            }


            for (int i = 0; i < vertices.Length; i++)
            {
                // Position.
                combinedVertices[vertexIndex] = vertices[i];
                // Normals, if the mesh has them.
                if (i < normals.Length)
                {
                    combinedNormals[vertexIndex] = normals[i];
                }

                // A vertex without a source normal keeps a zero normal, which this transform
                // leaves at zero.
                if(usingMatricies) {
                    combinedVertices[vertexIndex] = matrices[matrixIndex].MultiplyPoint3x4(combinedVertices[vertexIndex]);
                    combinedNormals[vertexIndex] = noTranslationMatrix.MultiplyPoint3x4(combinedNormals[vertexIndex]);
                }
                
                // Colors.
                if (i < colors.Length)
                {
                    combinedColors[vertexIndex] = colors[i];
                }
                
                // First UV.
                combinedUVOne[vertexIndex] = combinedUVOne[i];
                if (hasUVOne)
                {
                    // A UV set shorter than the vertex array fills the remaining vertices with
                    // zero.
                    if (i < uv1.Length)
                    {
                        combinedUVOne[vertexIndex] = uv1[i];
                    }
                    else
                    {
                        combinedUVOne[vertexIndex] = Vector2.zero;
                    }
                }
                
                // Second UV.
                if (hasUVTwo)
                {
                    if (i < uv2.Length)
                    {
                        combinedUVTwo[vertexIndex] = uv2[i];
                    }
                    else
                    {
                        combinedUVTwo[vertexIndex] = Vector2.zero;
                    }
                }
                
                // Third UV.
                if (hasUVThree)
                {
                    if (i < uv3.Length)
                    {
                        combinedUVThree[vertexIndex] = uv3[i];
                    }
                    else
                    {
                        combinedUVThree[vertexIndex] = Vector2.zero;
                    }
                }
                
                // Fourth UV.
                if (hasUVFour)
                {
                    if (i < uv4.Length)
                    {
                        combinedUVFour[vertexIndex] = uv4[i];
                    }
                    else
                    {
                        combinedUVFour[vertexIndex] = Vector2.zero;
                    }
                }
                
                // Update our index by one.
                vertexIndex++;
            }
            
            // Get all of our triangles.
            int[] triangles = mesh.triangles;
            
            // Loop through all of our triangles.
            for (int i = 0; i < triangles.Length; i++)
            {
                // Add an index pointing to our combined vertices.
                combinedIndices[indexIndex] = triangles[i] + indexCorrection;
                
                // Update our index by one.
                indexIndex++;
            }
            
            // Push our index forward by our our index correction.
            indexCorrection += vertices.Length;
            
            // Advanced once per mesh, keeping each matrix paired with its mesh.
            matrixIndex++;
        }
        
        // Create our new mesh.
        Mesh mesh_ = new Mesh();
        
        // Assign all of our arrays to our new mesh.
        mesh_.vertices = combinedVertices;
        // Set after vertices because Unity checks triangle indices against the vertex count
        // already assigned.
        mesh_.triangles = combinedIndices;
        mesh_.normals = combinedNormals;
        mesh_.colors = combinedColors;
        mesh_.uv = combinedUVOne;
        mesh_.uv2 = combinedUVTwo;
        mesh_.uv3 = combinedUVThree;
        mesh_.uv4 = combinedUVFour;
        
        // Calculate our mesh' bounds.
        mesh_.RecalculateBounds();
        
        // Return our new mesh.
        return mesh_;
    }
}
