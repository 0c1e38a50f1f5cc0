using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar of cells, one per point of the zone's segment; each collected point fills its cell by its
/// accuracy, in its colour. The cells are Image children it makes.
/// </summary>
public class MultiBarUI : MonoBehaviour
{
	List<Image> cells = new List<Image>();

	public int Count { get; private set; }

	/// <summary>
	/// Starts a new bar of count empty cells.
	/// </summary>
	public void Set(int count)
	{
		SetCount(count);
	}

	public void SetCount(int count)
	{
		Count = count;
		while (cells.Count < count)
		{
			Image cell = new GameObject("Cell " + cells.Count).AddComponent<Image>();
			cell.transform.SetParent(transform, false);
			cells.Add(cell);
		}
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].gameObject.SetActive(i < count);
			cells[i].fillAmount = 0;
		}
	}

	public void SetCell(int index, float value, bool failed, Color color)
	{
		if (index < 0 || index >= Count)
			return;
		cells[index].fillAmount = failed ? 1 : Mathf.Clamp01(value);
		cells[index].color = color;
	}
}
