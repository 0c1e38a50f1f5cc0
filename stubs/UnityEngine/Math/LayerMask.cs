// Stand-in for UnityEngine's LayerMask: a bit mask of layers, with Unity's built-in layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Unity's built-in layers; the other slots of the 32 are unnamed.
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_names.Length) return "";
			return s_names[layer] ?? "";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_names.Length; i++)
				if (s_names[i] != null && s_names[i] == layerName) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
