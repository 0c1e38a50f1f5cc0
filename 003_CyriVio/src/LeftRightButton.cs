/*
 * A press pad that lights its child Indicator and, while held, sets the steering controller's left
 * value to -1 or its right value to 1, restoring 0 on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LeftRightButton:MixedPad
{
    public bool left;
    Indicator indicator;
    
    void Awake()
    {
        indicator=transform.GetComponentInChildren<Indicator>();
    }

    protected override void OnUse()
    {
        base.OnUse();
        indicator.press=true;
        if (left)
        {
            // Left and right use separate fields, so holding both keeps each value instead of one
            // overwriting the other.
            Singleton<StearingControler>.Instance.preasedLeftButtonValue = -1;
        }
        else
        {
            Singleton<StearingControler>.Instance.preasedRightButtonValue = 1;
        }   
    }
    protected override void OnDisuse()
    {
        base.OnDisuse();
        indicator.press = false;
        if (left)
        {
            Singleton<StearingControler>.Instance.preasedLeftButtonValue = 0;
        }
        else
        {
            Singleton<StearingControler>.Instance.preasedRightButtonValue = 0;
        }
    }
}
