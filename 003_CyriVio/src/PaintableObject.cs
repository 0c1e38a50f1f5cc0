/*
 * Applies the paint selected in a CCC_Paint container to a list of PaintableMesh parts. Target
 * resolves either to a named remote container (Flangers, Rims or RimsExtra) on a
 * SusspensionRootEditor, or to the serialized target. OnEnable subscribes ChangePaint to the
 * target's OnChange, applies its current paint and registers scene GUI anchors, and OnDisable
 * undoes this through the target stored at enable time. With no target, meshes get the original
 * material through PoorPaintableMesh, and in edit mode Update repeats that check every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[HierarchyWindowExtension.Icon("Assets/Editor Extensions/Hierarchy Window Extensions/Icons/paintable_object.psd", typeof(PaintableObject), 0)]
public class PaintableObject : MonoBehaviour, ISceneGuiAnchorsOwner
{
	/// <summary>
	/// When set, Target looks for a SusspensionRootEditor container named by remoteContainerName
	/// before using target.
	/// </summary>
	public bool searchRemoteContainer;
	public string remoteContainerName;

	[HideInInspector]
	public bool editAnchorsMode;
	public List<SceneGuiAnchor> sceneGuiAnchors;

	public Material orginalMaterial;
	public bool markAskFixedRefactoryzation;
	[NonSerialized][HideInInspector]
	public Paint orginalPaint;
	public Texture2D mainTexture;

	public CCC_Paint target;
	/// <summary>
	/// Resolved Target, cached in play mode only.
	/// </summary>
	CCC_Paint m_Target;
	/// <summary>
	/// The target OnEnable subscribed to, kept so OnDisable can unsubscribe from the same one.
	/// </summary>
	CCC_Paint m_enabledTarget;

	public List<MeshRenderer> paintableGfxs;

	public List<PaintableMesh> paintableMeshes = new List<PaintableMesh>();

	public CCC_Paint Target
	{
		get
		{
			// In edit mode the cache is cleared, so every read resolves again.
			if (!Application.isPlaying)
			{
				m_Target = null;
			}

			if (m_Target == null)
			{
				if (searchRemoteContainer && m_Target == null)
				{
					SusspensionRootEditor susspensionRoot = AiTransformUtilities.HasParent<SusspensionRootEditor>(transform);

					// Falls back to any SusspensionRootEditor in the scene when none is a parent.
					if (susspensionRoot == null)
						susspensionRoot = FindObjectOfType<SusspensionRootEditor>();

					if (susspensionRoot != null)
					{
						// Any other name leaves the remote result null, so the serialized target
						// is used.
						if (remoteContainerName == "Flangers")
						{
							m_Target = susspensionRoot.Flangers;
						}
						else if (remoteContainerName == "Rims")
						{
							m_Target = susspensionRoot.Rims;
						}
						else if (remoteContainerName == "RimsExtra")
						{
							m_Target = susspensionRoot.RimsExtra;
						}
					}
				}

				if (m_Target == null)
				{
					m_Target = target;
				}
			}

			return m_Target;
		}
	}

	public List<MeshRenderer> allMeshRenderers
	{
		get
		{
			List<MeshRenderer> allMeshRenderers = new List<MeshRenderer>();
			foreach (PaintableMesh item in paintableMeshes)
			{
				// Builds a new list on each read, with one GetComponent call per mesh.
				allMeshRenderers.Add(item.GetComponent<MeshRenderer>());
			}

			return allMeshRenderers;
		}
	}

	public void ForceRepaint()
	{
		OnEnable();
	}

	/// <summary>
	/// Colors the paintable mesh. If <see cref="Target"/> is null, the original material is used.
	/// </summary>
	/// <param name="paintableMesh">Paintable mesh.</param>
	public void PaintPaintableMesh(PaintableMesh paintableMesh)
	{
		paintableMesh.material = GetMaterial(paintableMesh.texture);
	}

	public Material GetMaterial(Texture2D texture = null)
	{
		// Without a target, the serialized original material is used, textured through
		// PoorPaintableMesh.
		if (Target == null)
			return PoorPaintableMesh.GetMaterial(orginalMaterial, texture);

		// With a target, orginalPaint comes from the last ChangePaint; meshes that have a texture
		// get that paint's textured variant.
		if (texture != null)
			return orginalPaint.GetTexturedMaterial(texture);
		else
			return orginalPaint.orginalMaterial;
	}

	void ChangePaint(Paint paint)
	{
		// Stored before the null checks, so a null paint leaves orginalPaint null.
		orginalPaint = paint;

		if (paint == null)
		{
			Debug.LogError("paint == null");
			return;
		}

		// Assigned before its null check, so a paint without a material still clears
		// orginalMaterial.
		orginalMaterial = paint.orginalMaterial;
		if (paint.orginalMaterial == null)
		{
			Debug.LogError("material == null");
			return;
		}

		if (paintableMeshes != null)
		{
			foreach (PaintableMesh item in paintableMeshes)
			{
				PaintPaintableMesh(item);
			}
		}

		// The ReflectionController, if present, is reset after every repaint.
		ReflectionController rc = GetComponent<ReflectionController>();
		if (rc != null)
		{
			rc.Reset();
		}
	}

	#region ISceneGuiAnchorsOwner

	public void AddAnchor(SceneGuiAnchor anchor)
	{
		if (sceneGuiAnchors == null)
			sceneGuiAnchors = new List<SceneGuiAnchor>();

		sceneGuiAnchors.Add(anchor);

		// Registered with the target right away only while active; otherwise OnEnable registers
		// the whole list later.
		if (gameObject.activeSelf && Target != null)
			Target.AnchorRegistr(anchor, this);
	}

	public void RemoveAnchor(SceneGuiAnchor anchor)
	{
		if (sceneGuiAnchors != null && sceneGuiAnchors.Contains(anchor))
		{
			sceneGuiAnchors.Remove(anchor);
			if (gameObject.activeSelf && Target != null)
				Target.AnchorUnregistr(anchor, this);
		}
	}

	public GameObject ownerGameObject
	{
		get
		{
			return gameObject;
		}
	}

	#endregion

	void OnEnable()
	{
		if (Target != null)
		{
			m_enabledTarget = Target;
			Target.OnChange += ChangePaint;
			ChangePaint(Target.actual);
			// Null anchors are skipped; the list itself must be assigned when a target exists.
			foreach (SceneGuiAnchor item in sceneGuiAnchors)
			{
				if (item != null)
					Target.AnchorRegistr(item, this);
			}
		}
		else
		{
			SetupOnNoTarget();
		}
	}

	void OnValidate()
	{
		// Skipped for inactive objects, so edit-mode repainting stops while hidden.
		if (!gameObject.activeInHierarchy)
			return;

		if (Target == null)
		{
			SetupOnNoTarget();
		}
	}

	void SetupOnNoTarget()
	{
		if (paintableMeshes != null)
		{
			foreach (PaintableMesh item in paintableMeshes)
			{
				PaintPaintableMesh(item);
			}
		}
	}

	void OnDisable()
	{
		// Unsubscribes from the target OnEnable subscribed to, even if Target resolves to another
		// one by now (in edit mode).
		if (m_enabledTarget != null)
		{
			m_enabledTarget.OnChange -= ChangePaint;

			if (m_enabledTarget != null)
			{
				foreach (SceneGuiAnchor item in sceneGuiAnchors)
				{
					m_enabledTarget.AnchorUnregistr(item, this);
				}
			}
			m_enabledTarget = null;
		}
	}

	void Update()
	{
		// Repeats the no-target repaint every frame in edit mode.
		if (!UnityEngine.Application.isPlaying)
			OnValidate();
	}
}
