/*
 * Declares a panel with no members, relying entirely on GUIPanelSingleton.
 */
using UnityEngine;

public class GUIBulletTime : GUIPanelSingleton<GUIBulletTime>
{
}
