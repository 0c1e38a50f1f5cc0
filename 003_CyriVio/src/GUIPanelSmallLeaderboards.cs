using UnityEngine;

/// <summary>
/// The small leaderboard panel of the level info. It has no behaviour of its own; all comes from
/// GUIPanel.
/// </summary>
public class GUIPanelSmallLeaderboards : GUIPanel
{
}
