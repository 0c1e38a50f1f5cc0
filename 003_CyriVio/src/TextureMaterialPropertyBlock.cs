/*
 * Keeps a serializable map from shader texture property names to textures and writes them into a
 * MaterialPropertyBlock. It serves as the base of MaterialPropertyBlockPreset and as the
 * per-renderer texture set of MaterialPropertyBlockChanger.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TextureMaterialPropertyBlock
{
	[System.Serializable]
	protected class TextureDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<string, Texture> { }
	[SerializeField]
	protected TextureDictionary m_textureDictionary = new TextureDictionary();

	public bool Exists(string name)
	{
		return m_textureDictionary.ContainsKey(name);
	}

	public void Remove(string name)
	{
		// Removing a name that is not present does nothing.
		if(!Exists(name))
			return;

		m_textureDictionary.Remove(name);
	}

	public void SetTexture(string name, Texture texture)
	{
		if(m_textureDictionary.ContainsKey(name))
		{
			m_textureDictionary[name] = texture;
		}
		else
		{
			m_textureDictionary.Add(name, texture);
		}
	}

	public Texture GetTexture(string name)
	{
		if(m_textureDictionary.ContainsKey(name))
		{
			return m_textureDictionary[name];
		}
		return null;
	}

	/// <summary>
	/// The ref parameter lets a null block be replaced by a new one the caller then receives. An
	/// existing block keeps its other values, and only textures with matching names are
	/// overwritten.
	/// </summary>
	public void ApplyTexturesToPropertyBlock(ref MaterialPropertyBlock propertyBlock)
	{
		if(propertyBlock == null) propertyBlock = new MaterialPropertyBlock();
		
		Dictionary<string, Texture>.Enumerator enumerator = m_textureDictionary.GetEnumerator();
		while (enumerator.MoveNext()) 
		{
			propertyBlock.SetTexture(enumerator.Current.Key, enumerator.Current.Value);
		}
	}
}
