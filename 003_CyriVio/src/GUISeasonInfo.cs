/*
 * A GUIPanel subclass that adds no behaviour of its own.
 */
using UnityEngine;

public class GUISeasonInfo : GUIPanel
{

}
