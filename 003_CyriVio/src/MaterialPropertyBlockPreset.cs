/*
 * Extends the texture set with float, color and vector values keyed by shader property name. The
 * Type enum picks the dictionary to use. Float and Range share one dictionary, TexEnv uses the
 * inherited textures, and Vector and any other value use the vector dictionary.
 * GetMaterialPropertyBlock and Clone walk every type in enum order and copy each entry through the
 * matching setter. Getters return nullable values, so a missing entry is distinct from a zero or
 * black value.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class MaterialPropertyBlockPreset : TextureMaterialPropertyBlock
{
	/// <summary>
	/// Count is not a property kind: it is the loop bound, so the loops visit values 0 to 4.
	/// </summary>
	public enum Type
	{
		Color = 0,
		Vector = 1,
		Float = 2,
		Range = 3,
		TexEnv = 4,
		Count = 5,
	}
	
	[SerializeField]
	private FloatDictionary m_floatDictionary = new FloatDictionary();
	[SerializeField]
	private ColorDictionary m_colorDictionary = new ColorDictionary();
	[SerializeField]
	private VectorDictionary m_vectorDictionary = new VectorDictionary();
	
	[SerializeField]
	private string m_name = String.Empty;
	public string Name { get { return m_name; } }
	
	[System.Serializable]
	private class FloatDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<string, float> { }
	[System.Serializable]
	private class ColorDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<string, Color> { }
	[System.Serializable]
	private class VectorDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<string, Vector4> { }
	
	/// <summary>
	/// Count and Vector both fall to the default case and return the vector dictionary.
	/// </summary>
	private System.Collections.IDictionary GetDictionary(Type type)
	{   
		switch(type)
		{
		case Type.Color: return m_colorDictionary;
		case Type.Float: return m_floatDictionary;
		case Type.Range: return m_floatDictionary;
		case Type.TexEnv: return m_textureDictionary;
		default: return m_vectorDictionary;
		}     
	}

	public bool Exists(string name, Type type)
	{   
		System.Collections.IDictionary dictionary = GetDictionary(type);
		// An empty dictionary returns false before Contains is called. Contains is the non-generic
		// IDictionary lookup using the string key.
		if(dictionary.Count == 0) return false;
		return dictionary.Contains(name);
	}

	public void Remove(string name, Type type)
	{
		System.Collections.IDictionary dictionary = GetDictionary(type);
		if(dictionary.Count == 0) return;
		if(dictionary.Contains(name)) dictionary.Remove(name);
	}

	public MaterialPropertyBlock GetMaterialPropertyBlock()
	{       
		MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
		// Float and Range map to the same dictionary, so floats are written twice with equal
		// values. For example, one float x=0.5 is set on pass 2 and again on pass 3, and the block
		// ends with x=0.5.
		for(int i = 0, imax = (int)Type.Count; i < imax; i++)
		{               
			Type type = (Type)i;
			System.Collections.IDictionary dictionary = GetDictionary(type);
			if(dictionary.Count == 0) continue;
			System.Collections.IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
			while (enumerator.MoveNext()) 
			{                   
				switch(type)
				{
				case Type.Color: propertyBlock.SetColor((string)enumerator.Key, (Color)enumerator.Value); break;
				case Type.Float: propertyBlock.SetFloat((string)enumerator.Key, (float)enumerator.Value); break;
				case Type.Range: propertyBlock.SetFloat((string)enumerator.Key, (float)enumerator.Value); break;
				// The textures come from the inherited m_textureDictionary, so the preset's own
				// textures are included in the block.
				case Type.TexEnv: propertyBlock.SetTexture((string)enumerator.Key, (Texture)enumerator.Value); break;
				case Type.Vector: propertyBlock.SetVector((string)enumerator.Key, (Vector4)enumerator.Value); break;
				}                   
			}
		}       
		return propertyBlock;
	}
	
	/// <summary>
	/// Entries are copied through the setters, so the copy gets its own dictionaries but refers to
	/// the same Texture objects. m_name is not copied, so the copy's Name is an empty string.
	/// </summary>
	public MaterialPropertyBlockPreset Clone()
	{
		MaterialPropertyBlockPreset newPreset = new MaterialPropertyBlockPreset();
		for(int i = 0, imax = (int)Type.Count; i < imax; i++)
		{               
			Type type = (Type)i;
			System.Collections.IDictionary dictionary = GetDictionary(type);
			if(dictionary.Count == 0) continue;
			System.Collections.IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
			while (enumerator.MoveNext()) 
			{                   
				switch(type)
				{
				case Type.Color: newPreset.SetColor((string)enumerator.Key, (Color)enumerator.Value); break;
				case Type.Float: newPreset.SetFloat((string)enumerator.Key, (float)enumerator.Value); break;
				case Type.Range: newPreset.SetFloat((string)enumerator.Key, (float)enumerator.Value); break;
				case Type.TexEnv: newPreset.SetTexture((string)enumerator.Key, (Texture)enumerator.Value); break;
				case Type.Vector: newPreset.SetVector((string)enumerator.Key, (Vector4)enumerator.Value); break;
				}                   
			}
		}       
		return newPreset;   
	}
	
	/// <summary>
	/// Each Set method inserts a new name or overwrites an existing one, so setting the same name
	/// twice keeps only the last value.
	/// </summary>
	public void SetColor(string name, Color color)
	{
		if(m_colorDictionary.ContainsKey(name))
		{
			m_colorDictionary[name] = color;
		}
		else
		{
			m_colorDictionary.Add(name, color);
		}
	}
	
	/// <summary>
	/// Returns null when the name is absent, so callers can tell "not set" apart from a default
	/// color.
	/// </summary>
	public Color? GetColor(string name)
	{
		if(m_colorDictionary.ContainsKey(name))
		{
			return m_colorDictionary[name];
		}
		return null;
	}
	
	public void SetFloat(string name, float value)
	{
		if(m_floatDictionary.ContainsKey(name))
		{
			m_floatDictionary[name] = value;
		}
		else
		{
			m_floatDictionary.Add(name, value);
		}
	}
	
	public float? GetFloat(string name)
	{
		if(m_floatDictionary.ContainsKey(name))
		{
			return m_floatDictionary[name];
		}
		return null;
	}
	
	public void SetVector(string name, Vector4 vector)
	{
		if(m_vectorDictionary.ContainsKey(name))
		{
			m_vectorDictionary[name] = vector;
		}
		else
		{
			m_vectorDictionary.Add(name, vector);
		}
	}
	
	public Vector4? GetVector(string name)
	{
		if(m_vectorDictionary.ContainsKey(name))
		{
			return m_vectorDictionary[name];
		}
		return null;
	}
}
