/*
 * Empty GUIPanel subclass that adds no members to the base panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIMiscSettings : GUIPanel 
{
}
