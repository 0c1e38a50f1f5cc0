/*
 * Gives one renderer its own shader values without editing its shared material. OnEnable looks up
 * a library preset by the renderer's shared material and the stored id, then ApplyPropertyBlock
 * merges that preset with this component's own textures and hands the result to the renderer. The
 * cached preset is shared state: the material getter, ClearPropertyBlock and ClonePropertyBlock
 * all replace it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MaterialPropertyBlockChanger : MonoBehaviour 
{
	[System.NonSerialized]
	private MaterialPropertyBlockPreset m_propertyBlockPreset;
	[SerializeField, HideInInspector]
	public long m_presetId = 0L;
	
	[HideInInspector, SerializeField]
	public TextureMaterialPropertyBlock m_texturePropertyBlock = new TextureMaterialPropertyBlock();
	
	private Material m_currentMaterial;
	private Renderer m_renderer;
	
	private void OnChange()
	{
		ApplyPropertyBlock();
	}
	
	private void OnEnable()
	{    
		TryToGetPresetFromLibrary();
		ApplyPropertyBlock();
	}
	
	[HideInInspector]
	public MaterialPropertyBlockPreset CustomPropertyBlock
	{
		get
		{
			// Only a positive id triggers a lookup, and only while nothing is cached; with id 0
			// the getter returns whatever Clear or Clone left.
			if(m_propertyBlockPreset == null && m_presetId > 0L) TryToGetPresetFromLibrary();
			return m_propertyBlockPreset;
		}
	}
	
	public void TryToGetPresetFromLibrary()
	{
		// The argument `this.material` is evaluated first and may replace the cache with an empty
		// preset; the library result, possibly null, then overwrites it.
		m_propertyBlockPreset = MaterialPropertyBlockLibrary.Instance.GetPreset(this.material, m_presetId);
	}
	
	public Material material
	{
		get
		{
			if(m_renderer == null) m_renderer = this.GetComponent<Renderer>();
			// When the renderer now uses a different shared material, the old preset is dropped
			// for an empty one.
			if(m_currentMaterial == null || m_currentMaterial != m_renderer.sharedMaterial)
			{
				m_currentMaterial = m_renderer.sharedMaterial;
				m_propertyBlockPreset = new MaterialPropertyBlockPreset();
			}
			return m_currentMaterial;
		}
	}
	
	public void ApplyPropertyBlock()
	{
		if(m_renderer == null) m_renderer = this.GetComponent<Renderer>();
		// The block starts as null so that ApplyTexturesToPropertyBlock creates it when there is
		// no preset. This component's textures are set last, so they win over preset textures with
		// the same name.
		MaterialPropertyBlock propertyBlock = null;
		if(this.CustomPropertyBlock != null)
		{
			propertyBlock = CustomPropertyBlock.GetMaterialPropertyBlock();         
		}
		m_texturePropertyBlock.ApplyTexturesToPropertyBlock(ref propertyBlock);
		m_renderer.SetPropertyBlock(propertyBlock);
	}
	
	public void ClearPropertyBlock()
	{
		m_presetId = 0L;
		m_propertyBlockPreset = new MaterialPropertyBlockPreset();
	}
	
	public void ClonePropertyBlock()
	{
		m_presetId = 0L;
		// Turns the shared library preset into a private copy that is no longer linked by id, or
		// into an empty one when there is no preset.
		m_propertyBlockPreset = m_propertyBlockPreset == null ? new MaterialPropertyBlockPreset() : m_propertyBlockPreset.Clone();
	}
}
