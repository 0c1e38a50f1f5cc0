// Stand-in for UnityEngine's Gradient: colour and alpha keys blended linearly over time 0..1.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The key setters copy the arrays and sort them by time, and Evaluate blends the neighbouring
	/// colour keys and, separately, the alpha keys.
	/// </summary>
	[Serializable]
	public class Gradient
	{
		// A new gradient is opaque white throughout, as Unity's is.
		GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_colorKeys.Clone(); }
			set
			{
				// Takes any number of keys, while Unity's gradients hold at most eight of each.
				m_colorKeys = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone();
				Array.Sort(m_colorKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_alphaKeys.Clone(); }
			set
			{
				m_alphaKeys = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone();
				Array.Sort(m_alphaKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_colorKeys.Length;
			if (n > 0)
			{
				int i = 0;
				while (i < n && m_colorKeys[i].time < time) i++;
				if (i == 0) c = m_colorKeys[0].color;
				else if (i == n) c = m_colorKeys[n - 1].color;
				else
				{
					GradientColorKey k0 = m_colorKeys[i - 1], k1 = m_colorKeys[i];
					float t = k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f;
					c = Color.Lerp(k0.color, k1.color, t);
				}
			}
			c.a = 1f;
			int m = m_alphaKeys.Length;
			if (m > 0)
			{
				int i = 0;
				while (i < m && m_alphaKeys[i].time < time) i++;
				if (i == 0) c.a = m_alphaKeys[0].alpha;
				else if (i == m) c.a = m_alphaKeys[m - 1].alpha;
				else
				{
					GradientAlphaKey k0 = m_alphaKeys[i - 1], k1 = m_alphaKeys[i];
					float t = k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f;
					c.a = Mathf.Lerp(k0.alpha, k1.alpha, t);
				}
			}
			return c;
		}
	}
}
