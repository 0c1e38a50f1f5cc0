/*
 * Shows one cell of a license-plate texture atlas on this object's mesh. On Awake, the UV layout
 * of the shared mesh is looked up in a static cache, or measured once and added to it. The texture
 * offset is then column and row times the UV bounding box, and the renderer receives its own copy
 * of the global plate material with that offset and the texture picked by textureId. Refresh
 * reruns the whole setup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GamePlay.Items
{
	[ExecuteInEditMode]
	public class LicensePlate : MonoPlayerItem
	{
		MeshFilter m_meshFilter;
		MeshFilter meshFilter
		{
			get {
				return m_meshFilter==null ? m_meshFilter = GetComponent<MeshFilter>() : m_meshFilter;
			}
		}

		MeshRenderer m_meshRenderer;
		MeshRenderer meshRenderer
		{
			get {
				return m_meshRenderer==null ? m_meshRenderer = GetComponent<MeshRenderer>() : m_meshRenderer;
			}
		}

		Mesh mesh {
			get {
				return meshFilter.sharedMesh;
			}
		}

		/// <summary>
		/// Grid cell of the atlas; multiplied by the mesh's UV bounding box to form the texture
		/// offset.
		/// </summary>
		public int column, row;
		/// <summary>
		/// Index into the global license-plate texture array.
		/// </summary>
		public int textureId;
		public bool mystery;
		/// <summary>
		/// Static cache shared by every plate, one entry per distinct mesh.
		/// </summary>
		protected static List<LPMeshInfo> lpMeshInfos = new List<LPMeshInfo>();
		Vector2 offset;
		Material orginalMaterial {
			get {
				return GlobalAssets.instance.licensePlates.material;
			}
		}
		Texture2D texture {
			get {
				return GlobalAssets.instance.licensePlates.textures[textureId];
			}
		}

		Material actualMaterial;
		void SetMaterial()
		{
			// A material of its own keeps this plate's offset and texture from changing other
			// plates that use the original. The previous one is released.
			if (actualMaterial != null)
				DestroyImmediate (actualMaterial);
			actualMaterial = new Material (orginalMaterial);
			meshRenderer.sharedMaterial = actualMaterial;
			actualMaterial.SetTextureOffset ("_MainTex", offset);
			actualMaterial.SetTexture ("_MainTex", texture);
		}
				
		void Awake()
		{
			if (lpMeshInfos == null)
				lpMeshInfos = new List<LPMeshInfo> ();

			// Matched by mesh reference, so plates sharing a mesh reuse one measurement.
			LPMeshInfo lpMeshInfo = lpMeshInfos.Find(x => x.mesh == mesh);

			if (lpMeshInfo == null) {
				lpMeshInfo = new LPMeshInfo (mesh);
				lpMeshInfos.Add (lpMeshInfo);
			}

			// Y is negated so rows step downward; e.g. bounding box (0.35, 0.35), column 2, row 1
			// gives offset (0.7, -0.35).
			offset = new Vector2 (lpMeshInfo.UV_BoundingBox.x * (column), -lpMeshInfo.UV_BoundingBox.y * (row));

			SetMaterial ();
		}

		public void Refresh()
		{
			// Rebuilds the offset and material; SetMaterial destroys this plate's previous
			// material copy.
			Awake ();
		}

		void OnDestroy()
		{
			// Releases the material copy this plate owns.
			if (actualMaterial != null)
				DestroyImmediate (actualMaterial);
		}

		protected override void Update()
		{
			base.Update ();
		}

		protected class LPMeshInfo
		{
			public Mesh mesh;
			public Vector2 UV_Space { get; private set; }
			public Vector2 UV_Size { get; private set; }
			public Vector2 UV_BoundingBox { get; private set; }
			/// <summary>
			/// Rounds 1 / (size.x + 2 * space.x) to nearest; e.g. size 0.3, space 0.05 gives 1 /
			/// 0.4 = 2.5, plus 0.5 = 3.0, so 3.
			/// </summary>
			public int numberOfColumns { get { return (int)(0.5f + 1f / (UV_Size.x + 2 * UV_Space.x)); } }
			bool spacesComputed = false;

			/// <summary>
			/// Creates new info for the mesh and collects additional data about it,
			/// like UV spaces and size
			/// </summary>
			/// <param name="mesh">Mesh for attaching new info</param>
			public LPMeshInfo(Mesh mesh)
			{
				this.mesh = mesh;
				CollectSpaces ();
			}

			private void CollectSpaces()
			{
				// Guard against measuring twice; the constructor is the only caller.
				if (spacesComputed)
					return;

				// Corners start at opposite extremes so the first UV point replaces them; with no
				// UVs, Space ends as (1, 1), Size as (0, 0) and the bounding box as (1, 1).
				Vector2 minXmaxY = new Vector2 (1, 0);
				Vector2 maxXminY = new Vector2 (0, 1);

				Vector2[] uvCorners = mesh.uv;
				for (int i = 0; i < uvCorners.Length; i++) {
					Vector2 point = uvCorners [i];
					{
						// Tracks the smallest x and largest y seen.
						minXmaxY.x = minXmaxY.x > point.x ? point.x : minXmaxY.x;
						minXmaxY.y = minXmaxY.y < point.y ? point.y : minXmaxY.y;
					}{ 
						// Tracks the largest x and smallest y seen.
						maxXminY.x = maxXminY.x < point.x ? point.x : maxXminY.x;
						maxXminY.y = maxXminY.y > point.y ? point.y : maxXminY.y;
					}
				}

				// Example: UVs spanning x 0.05..0.3 and y 0.7..0.95 give Space (0.05, 0.05), Size
				// (0.3, 0.3) and a bounding box of (0.35, 0.35).
				UV_Space = new Vector2 (minXmaxY.x, 1f - minXmaxY.y);
				UV_Size = new Vector2 (maxXminY.x, 1f - maxXminY.y);
				UV_BoundingBox = (UV_Size + UV_Space);
				spacesComputed = true;
			}
		}
	}
}
