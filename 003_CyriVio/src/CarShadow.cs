/*
 * Rebuilds a four-corner shadow quad every frame and assigns it to the MeshFilter. The corners are
 * the points where downward rays from the hitters land, taken relative to the object's position
 * and lifted 0.1 above the ground.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class CarShadow : MonoBehaviour 
{
	public RaycastHit[] rays;
	public Mesh mesh;
	public MeshFilter _meshFilter;
	public Transform[] hitters;
	private Vector3 offset = new Vector3( 0f , 0.1f , 0f );

	public MeshFilter meshFilter
	{
		get
		{
			if (_meshFilter == null)
			{
				_meshFilter = GetComponent<MeshFilter>();
			}
			return _meshFilter;
		}
	}

	private void OnDrawGizmosSelected()
	{
		// Draws a cube at each hitter and a line to its last hit point; rays is filled in
		// LateUpdate.
		for (int i = 0; i < 5; ++i)
		{
			Gizmos.DrawCube( hitters[i].position , Vector3.one * 0.5f );
			Gizmos.DrawLine( hitters[i].position , rays[i].point );
		}
	}

	void OnEnable()
	{
		rays = new RaycastHit[5];
	}

	void LateUpdate () 
	{
		for (int i = 0; i < 5; ++i)
		{
			Ray ray = new Ray( hitters[ i ].position , -Vector3.up );
			// Each ray reaches at most 10 units below its hitter.
			if (Physics.Raycast( ray , out rays[i] ,  10f ))
			{
			}
		}
		// A new Mesh is created every frame; the previous frame's is released.
		if (mesh != null) DestroyImmediate(mesh);
		mesh = CreateMesh();
		meshFilter.mesh = mesh;
	}

	private Mesh CreateMesh()
	{
		Mesh mesh = new Mesh();
		mesh.name = "NewMesh";

		// Hits 0, 1, 3 and 4 become the corners; triangles 0,1,2 and 1,3,2 split the quad along
		// the diagonal from corner 1 to corner 2.
		mesh.vertices = new Vector3[]
		{
			rays[0].point - transform.position + offset,
			rays[1].point - transform.position + offset,
			rays[3].point - transform.position + offset,
			rays[4].point - transform.position + offset,
		};

		mesh.uv = new Vector2[]
		{
			new Vector2(0f, 0f), 
			new Vector2(0f, 1f), 
			new Vector2(1f, 1f), 
			new Vector2(1f, 0f), 

		};

		mesh.triangles = new int[] 
		{
			0,1,2,
			1,3,2
		};
		mesh.RecalculateNormals();
		return mesh;
	}
}
