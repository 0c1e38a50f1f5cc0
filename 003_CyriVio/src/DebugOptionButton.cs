/*
 * Binds the UI Button on the same object to one debug action, chosen in Awake by the serialized
 * type. The actions reset cash, time shift and daily reputation, fill or empty the time shift, add
 * 5000 cash, or set cash to zero. The chosen closure is built once and handed to
 * GExtensions.SetupOnPress.
 */
using System;
using GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class DebugOptionButton : MonoBehaviour
{
    public enum DebugOptionButtonType
    {
        RESETRESOURCES,
        FULLTIMESHIFT,
        ADDCASH,
        ZEROCASH,
        LOWTIMESHIFT
    }
    public DebugOptionButtonType type;

	void Awake () 
    {
        // The type is read only here, so changing it after Awake does not rebind the button.
        Action action = null;
	    switch (type)
        {
            case DebugOptionButtonType.RESETRESOURCES:
	            action = () =>
	            {
	                // Cash goes back to its default value rather than to zero; ZEROCASH is the
	                // case that sets zero.
	                PlayerResources.cash.value = PlayerResources.cash.defaultValue;
                    PlayerResources.timeShift.ResetMaxTimeInSecToDefault();
	                PlayerResources.Reputation.DailyReputation.FullReset();
	            };
	            break;

            case DebugOptionButtonType.FULLTIMESHIFT:
                action = () =>
                {
                    PlayerResources.timeShift.SetMaxTimeShift();
                };
                break;

            case DebugOptionButtonType.ADDCASH:
                action = () =>
                {
                    PlayerResources.cash.ModifyValue(5000);
                };
                break;

            case DebugOptionButtonType.ZEROCASH:
                action = () =>
                {
                    PlayerResources.cash.SetValue(0);
                };
                break;

            case DebugOptionButtonType.LOWTIMESHIFT:
                action = () =>
                {
                    PlayerResources.timeShift.SetMinTimeShift();
                };
                break;
        }
        
        GExtensions.SetupOnPress(GetComponent<Button>(), action, false);
	}

}
