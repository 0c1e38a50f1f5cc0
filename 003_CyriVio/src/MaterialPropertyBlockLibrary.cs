/*
 * Stores presets in two levels, first by material and then by numeric id, and serves them from one
 * instance loaded from Resources. Adding creates a material's bucket on demand. Removing deletes a
 * bucket once it is empty. Both operations then call Save.
 */
using UnityEngine;
using System;

public class MaterialPropertyBlockLibrary : MonoBehaviour 
{
	[Serializable]
	public class MaterialPropertyBlockPresetDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<long, MaterialPropertyBlockPreset> { }
	
	[Serializable]
	public class LibraryMaterialPropertyBlockDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<Material, MaterialPropertyBlockPresetDictionary> { }
	
	private static MaterialPropertyBlockLibrary m_instance;
	public static MaterialPropertyBlockLibrary Instance
	{
		get
		{
			if(m_instance == null)
			{
				// An empty path searches every Resources folder and the first match is taken. If
				// none is found the result is null and the search runs again on the next access.
				MaterialPropertyBlockLibrary[] blocks = Resources.LoadAll<MaterialPropertyBlockLibrary>(string.Empty);
				if(blocks.Length > 0)m_instance = blocks[0];
			}
			return m_instance;
		}
	}
	
	[SerializeField]
	//we serialize our dictionary 
	public LibraryMaterialPropertyBlockDictionary m_library = new LibraryMaterialPropertyBlockDictionary();
	
	public long CreateUniqueId()
	{
		// The id comes from the current UTC time in binary form, so two calls within the same
		// clock tick return equal ids.
		return DateTime.UtcNow.ToBinary();
	}

	public MaterialPropertyBlockPresetDictionary GetPropertyBlocksForMaterial(Material id)
	{
		if(m_library.ContainsKey(id)) 
		{
			return m_library[id];
		}
		return null;
	}

	public MaterialPropertyBlockPreset GetPreset(Material id, long presetId)
	{
		// Both levels are checked, so a missing material or id gives null instead of a thrown
		// KeyNotFoundException.
		if(m_library.ContainsKey(id) && m_library[id].ContainsKey(presetId)) 
		{
			return m_library[id][presetId];
		}
		
		return null;
	}
	
	public void AddOrUpdatePropertyBlockForMaterial(Material id, long presetId, MaterialPropertyBlockPreset propertyBlock)
	{
		if(!m_library.ContainsKey(id))
		{
			m_library.Add(id, new MaterialPropertyBlockPresetDictionary());
		}
		MaterialPropertyBlockPresetDictionary materialDictionary = m_library[id];
		
		if(!materialDictionary.ContainsKey(presetId))
		{
			materialDictionary.Add(presetId, propertyBlock);
		}
		else
		{
			materialDictionary[presetId] = propertyBlock;
		}
		Save();
	}
	
	public void RemoveElement(Material id, long presetId)
	{
		if(m_library.ContainsKey(id) && m_library[id].ContainsKey(presetId))
		{
			m_library[id].Remove(presetId);
			// Empty buckets are removed, so GetPropertyBlocksForMaterial returns null rather than
			// an empty dictionary for that material.
			if(m_library[id].Count == 0)
			{
				m_library.Remove(id);
			}
			Save();
		}
	}

	private void Save()
	{
	}
	
	public static int GetObjectUniqueId(UnityEngine.Object obj)
	{
		return obj.GetHashCode();
	}	
}
