using System;

/// <summary>
/// Marks a GUIPanel field as one of the panel's main panels, of which ActivateMainPanel shows one.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MainPanelAttribute : Attribute
{
}
