/*
 * Holds the menu panel references that GUIManager reads through its cast; the Space attributes
 * only add gaps in the inspector.
 */
using UnityEngine;

public class GUIManagerPanelsContainer : GUIPanelsContainer
{
	[Space(10)]
	public GUIPanel panelGarage;
	public GUIPanel panelMainMenu;
	public GUIPanel panelMainBar;
	public GUIPanel panelPopUp;
	public GUIPanel panelRide;
	public GUIPanel panelShop;
	public GUIPanel panelSettings;
	public GUIPanel panelFriends;
	public GUIPanel panelLeadderboard;
	public GUIPanel panelQuit;
	public GUIPanelBack panelBack;
	[Space(5)]
	public GUIPanel panelTouch;
}
