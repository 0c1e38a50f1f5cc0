/*
 * Radio-style toggles: a GToggle keeps a boolean state that plays its inherited tween forward or
 * back, and when it turns on it notifies its owner group, whose Select turns the other toggles off
 * and reports the selected toggle's enumIndex through onSelect. A group is either a GToggleGroup
 * component, which attaches its serialized list in Awake, or a plain AutoGToggleGroup that
 * AutoGToogleGroupSetup.Setup wires by reflection from attributes on a target's fields.
 * EnumIndexer.OverdriveAllEnumIndexers uses attributes in the same way to assign indexes to public
 * IEnumIndex fields. Clicking or hovering a toggle turns it on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AttributeUsage(AttributeTargets.All)]
public class EnumIndexer : System.Attribute
{
    public int enumIndexer;
    public EnumIndexer(int enumValue)
{
        enumIndexer = enumValue;

    }

    /// <summary>
    /// Scans only the public instance fields declared on the target's own type. A field qualifies
    /// when its declared type's interface list contains IEnumIndex, so a field declared as a class
    /// that implements it matches.
    /// </summary>
    public static void OverdriveAllEnumIndexers(object target)
    {

        var fs= target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
        foreach (var f in fs)
        {
            List<Type> types=new List<Type>();
            types.AddRange(f.FieldType.GetInterfaces());
            if (types.Contains(typeof (IEnumIndex)))
            {
                var indexers= f.GetCustomAttributes(typeof(EnumIndexer), true);
                foreach (var indexer in indexers)
                {
                    ((IEnumIndex) f.GetValue(target)).enumIndex = ((EnumIndexer) indexer).enumIndexer;
                    // Only the first EnumIndexer attribute on a field is applied.
                    break;
                }

            }
            
        }


    }




}

[AttributeUsage(AttributeTargets.All)]
public class AutoGToogleIndexerAttribute : System.Attribute
{
    public int enumIndexer;
    public string owner;
    public AutoGToogleIndexerAttribute(string owner, int enumValue)
    {
        this.enumIndexer = enumValue;
        this.owner = owner;

    }
    
    /// <summary>
    /// The enum value is unboxed straight to int, which succeeds only for enums whose underlying
    /// type is int.
    /// </summary>
    public AutoGToogleIndexerAttribute(string owner, System.Enum enumValue)
    {
        this.enumIndexer = (int)(object)enumValue;
        this.owner = owner;

    }

}

[AttributeUsage(AttributeTargets.All)]
public class AutoGToogleGroupSetup : System.Attribute
{
    public string name;
    public AutoGToogleGroupSetup(string name)
{
        this.name = name;

    }

    /// <summary>
    /// Works in two passes over the target's declared instance fields, public and private. The
    /// first maps each tagged AutoGToggleGroup field's setup name to its value; the second attaches
    /// each tagged GToggle field to the group its owner names and copies the index. A duplicate
    /// group name makes Dictionary.Add throw, and an unknown owner name throws on lookup. Null
    /// toggle fields are skipped.
    /// </summary>
    public static void Setup(object target)
    {
        var fs = target.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
        Dictionary<string, AutoGToggleGroup> owners = new Dictionary<string, AutoGToggleGroup>();
        foreach (var f in fs)
        {
            if (f.FieldType == typeof(AutoGToggleGroup))
            {
                var attr = f.GetCustomAttributes(typeof(AutoGToogleGroupSetup), true);
                if (attr.Length > 0)
                {
                    owners.Add(((AutoGToogleGroupSetup)attr[0]).name, (AutoGToggleGroup)f.GetValue(target));
                }
            }

        }
        foreach (var f in fs)
        {
            if (f.FieldType == typeof(GToggle))
            {
                var indexers = f.GetCustomAttributes(typeof(AutoGToogleIndexerAttribute), true);
                if (indexers.Length > 0)
                {
                    var indexer = (AutoGToogleIndexerAttribute)indexers[0];
                    AutoGToggleGroup group = owners[indexer.owner];
                    GToggle toggle=(GToggle)f.GetValue(target);
                    if (toggle == null)
                        continue;
                    toggle.AttachToToggleGroup(group);
                    toggle.enumIndex = indexer.enumIndexer;
                }
            }
        }

    }
}


/// <summary>
/// Plain-object group whose toggles list is filled by GToggle.AttachToToggleGroup, so attaching one
/// toggle twice lists it twice.
/// </summary>
public class AutoGToggleGroup
{
    public List<GToggle> toggles = new List<GToggle>();

    /// <summary>
    /// -1 means no indexed toggle is selected.
    /// </summary>
    int _currentEnumValue = -1;
    public System.Action<int> onSelect;
    public int currentEnumValue
    {
        get { return _currentEnumValue; }
        set
        {
            _currentEnumValue = value;
        }
    }

    /// <summary>
    /// Write-only; it sets the flag on every current member, which makes their state changes snap
    /// to the end instead of animating.
    /// </summary>
    public bool instant { set
    {
        foreach (var t in toggles)
            t.instant = value;
    } }

    /// <summary>
    /// Turning the toggle on goes through its state setter, which calls Select and turns the others
    /// off.
    /// </summary>
    public void Setup(GToggle toggledToggle)
{
        toggledToggle.state = true;
}

    /// <summary>
    /// A toggle's state setter calls this after it turns on, and the else branch then turns every
    /// other toggle off. Passing a toggle that is off sets its state, which re-enters Select and
    /// does the deselecting and reporting there; one that stays off reports nothing.
    /// </summary>
    public void Select(GToggle toggle)
    {
        if (!toggle.state)
{
            toggle.state = true;
            return;
}
        else
        {
            foreach (var t in toggles)
{
                if (t != toggle)
                {
                    // Setting false on a toggle that is already off returns early in the setter,
                    // so only the previously selected toggle animates back.
                    t.state = false; 
                }

            }
        }
        // Both branches amount to copying enumIndex, because the else branch runs only when it is
        // -1.
        if (toggle.enumIndex != -1)
            currentEnumValue = toggle.enumIndex;
        else
            currentEnumValue = -1;
        if (onSelect != null)
            onSelect(currentEnumValue);
    }

    /// <summary>
    /// Turns on each non-null toggle whose index matches. If several share the index, each one
    /// deselects the previous, so the last match stays on; if none match, the selection is
    /// unchanged.
    /// </summary>
    public void Select(int enumValue)
    {
        foreach (var t in toggles)
        {
            if (t != null)
                if (t.enumIndex == enumValue)
                { 
                    t.state = true;
                }
        }
    }
}

/// <summary>
/// Component version of the group, with a serialized list. Awake only stores this group as each
/// toggle's owner and does not add to the list.
/// </summary>
public class GToggleGroup : MonoBehaviour
{
    public bool autoFill;
    public List<GToggle> toggles=new List<GToggle>();
    int _currentEnumValue = -1;
    public System.Action<int> onSelect;
    public int currentEnumValue
    {
        get { return _currentEnumValue; }
        set
        {
            _currentEnumValue = value;
        }
    }


	void Awake () {
	    foreach (var t in toggles)
	    {
	        t.AttachToToggleGroup(this);
	    }
	}

    public void Setup(GToggle toggledToggle)
    {
        toggledToggle.state = true;
    }

    public void Select(GToggle toggle)
    {
        if (!toggle.state)
        {
            toggle.state = true;
            return;
        }
        else
        {
            foreach (var t in toggles)
            {
                if (t != toggle)
                {
                    t.state = false;
                }
                
            }
        }
        if (toggle.enumIndex!=-1)
            currentEnumValue = toggle.enumIndex;
        else
            currentEnumValue = -1;
        if (onSelect != null)
            onSelect(currentEnumValue);
    }

    /// <summary>
    /// Follows the same matching rule as AutoGToggleGroup.Select(int).
    /// </summary>
    public void Select(int enumValue)
    {
        foreach (var t in toggles)
        {

            if (t.enumIndex == enumValue)
            {
                t.state = true;
            }
        }
}

    /// <summary>
    /// While the object is active and autoFill is on, the list is rebuilt from the GToggles on this
    /// object and its active children, replacing any entries edited by hand.
    /// </summary>
    void OnValidate()
    {
        if (this.gameObject.activeInHierarchy && autoFill)
        {
            toggles = new List<GToggle>();
            toggles.AddRange(transform.GetComponentsInChildren<GToggle>());

        }
    }

}

/// <summary>
/// Tweened toggle whose state can never be true while it is inaccessible.
/// </summary>
public class GToggle : GTweenController, IPointerClickHandler, IPointerEnterHandler, IEnumIndex
{
    bool _state;
    [NonSerialized]
    GToggleGroup owner;
    [NonSerialized]
    AutoGToggleGroup autoGToggleOwner;
    public GUIPanel onInaccesiblePanel;
    public GUIPanel onAccesiblePanel;

    public bool debugState;

    bool _inaccesible;

    /// <summary>
    /// -1 marks a toggle with no assigned index.
    /// </summary>
    int _enumIndex = -1;
    public int enumIndex { get { return _enumIndex; } set { _enumIndex = value; } }

    public bool state
    {
        get { return _state; }
        set
        {
            // Assigning the current value returns early, except assigning true to an inaccessible
            // toggle. Example: with inaccesible true and _state true, state = true stores false,
            // runs the off transition and notifies no group.
            if (_state == value)
            {
                if (value == true)
                {
                    if (!inaccesible)
                    {
                        return;
                    }

                }
                else
                    return;
            }
            _state = value && !inaccesible;
            OnStateChanged();
            // Only turning on notifies owners, and both are notified if both are set. Their Select
            // sees this toggle already on, so they only switch the others off.
            if (state)
            {
                if (owner != null)
                {
                    owner.Select(this);
                }
                if (autoGToggleOwner!=null)
                    autoGToggleOwner.Select(this);

            }
        }
    }

    /// <summary>
    /// The panels are refreshed on every assignment, even when the value is unchanged. Making a
    /// toggle inaccessible does not by itself turn it off.
    /// </summary>
    public bool inaccesible
    {
        get { return _inaccesible; }
        set
        {
            if (_inaccesible != value)
            {
                _inaccesible = value;
            }
            AccesiblePanelsSetup();
        }
    }

    /// <summary>
    /// Shows onAccesiblePanel while accessible and onInaccesiblePanel while not, hiding the other;
    /// either panel may be null.
    /// </summary>
    void AccesiblePanelsSetup(bool instant = false)
    {
        if (onAccesiblePanel != null)
        {
            if (!_inaccesible)
            {
                onAccesiblePanel.Activate(instant);
            }
            else
                onAccesiblePanel.Deactivate(instant);

        }
        if (onInaccesiblePanel != null)
        {
            if (_inaccesible)
                onInaccesiblePanel.Activate(instant);
            else
                onInaccesiblePanel.Deactivate(instant);

        }
    }

    protected override bool changeScriptEnabling{get { return false;} }

    /// <summary>
    /// Snaps the tween to the end matching the starting state and sets the access panels without
    /// animation.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (!state)
            ResetToBeginning();
        else
            ResetToEnd();
        AccesiblePanelsSetup(true);
    }

    public void AttachToToggleGroup(GToggleGroup owner)
    {
        this.owner = owner;
    }
    /// <summary>
    /// Unlike the GToggleGroup overload, this one also adds the toggle to the group's list.
    /// </summary>
    public void AttachToToggleGroup(AutoGToggleGroup owner)
    {
        this.autoGToggleOwner = owner;
        owner.toggles.Add(this);
    }

    public bool instant;

    /// <summary>
    /// With instant, tweenEnabled is set true, the tween jumps to its end or start, and then
    /// tweenEnabled is set false again; otherwise the tween plays toward that end. OnSelected or
    /// OnUnselected fires in both cases, after the tween has been started.
    /// </summary>
    void OnStateChanged()
    {
        if (state)
    {
            tweenEnabled = true;
            if (instant)
            {
                ResetToEnd();
                tweenEnabled = false;
            }
            else
                PlayForward();

            if (OnSelected != null)
                OnSelected();

    }
    else
        {
            tweenEnabled = true;
            if (instant)
            {
                ResetToBeginning();
                tweenEnabled = false;
            }
            else
                PlayBackwards();

            if (OnUnselected != null)
                OnUnselected();

        }
}

    public System.Action OnSelected;
    public System.Action OnUnselected;
    public void OnPointerClick(PointerEventData eventData)
    {
        state = true;
    }
    
    /// <summary>
    /// Hovering selects the toggle just as a click does.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        state = true;
    }


}
