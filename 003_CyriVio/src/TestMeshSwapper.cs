/*
 * Switches every listed MeshFilter to the same entry of meshes, stepping forward or backward
 * through one shared index taken modulo the array length.
 */
using UnityEngine;

public class TestMeshSwapper : MonoBehaviour
{
  public Mesh[] meshes;
  public bool wieframe;
  private int id;
  public MeshFilter[] mf;

  [AttributeButton]
  private void Next()
  {
    ++this.id;
    foreach (MeshFilter meshFilter in this.mf)
      meshFilter.sharedMesh = this.meshes[this.id % this.meshes.Length];
  }

  [AttributeButton]
  private void Previous()
  {
    --this.id;
    // C# % keeps the sign of the left operand, so without this wrap an id of -1 would index -1.
    if (this.id < 0)
      this.id += this.meshes.Length;
    foreach (MeshFilter meshFilter in this.mf)
      meshFilter.sharedMesh = this.meshes[this.id % this.meshes.Length];
  }
}
