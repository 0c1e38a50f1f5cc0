/*
 * Holds the pop-up panel references that the pop-up manager opens by field, plus an integer field
 * named main.
 */
using UnityEngine;

public class GUIPopUpPanelsContainer : GUIPanelsContainer
{
    public int main = 0;
    [Space(10)]

    public GUIPanel panelCarDeal;
    public GUIPanel panelNoCash;
    public GUIPanel panelLeaderboards;
    public GUIPanel panelAntyaliasing;
    public GUIPanel panelConnectionFaild;
}
