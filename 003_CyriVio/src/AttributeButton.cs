using System;

/// <summary>
/// Shows a method as a button in the inspector, labelled with the method's name or the given text.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class AttributeButton : Attribute
{
    public string label;

    public AttributeButton()
    {
    }

    public AttributeButton(string label)
    {
        this.label = label;
    }
}
