using System.Collections.Generic;
using GamePlay;

/// <summary>
/// A named group of levels in play order. A disabled season is not listed on the ride screen.
/// </summary>
[System.Serializable]
public class Season
{
	public string seasonName;
	public bool enabled = true;
	public List<Level> pureLevels = new List<Level>();
}
