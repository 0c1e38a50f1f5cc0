/*
 * Root of the pop-up panels: each Open method disables every pop-up except the one it names. The
 * calls that push also switch the GUI to the pop-up state and record a back action.
 */
using UnityEngine;

public class GUIPopUpManager : GUIRoot<GUIPopUpManager> {
    public GUIPopUpPanelsContainer popUpPanels;

    public override void Awake() {
        instance = this;
        base.Awake();
    }

    void Start() {
        // At startup all pop-ups are hidden instantly and none is excluded.
        DisableAll(true, false, null);
    }

    public override void OnValidate() {
        base.OnValidate();
        // Keeps a typed reference to the container for the Open methods; the cast throws if the
        // container is of another type.
        if (panels) popUpPanels = (GUIPopUpPanelsContainer)panels;
    }

    public override void DisableAll(bool instant = false, bool push = false, params GUIPanel[] excluded) {
        // A push stores a back action that repeats this call without push, so going back closes
        // the pop-ups without adding another entry.
        if (push) {
            SingletonBehaviour<GUIManager>.instance.ChangeState(GUIManager.GUIstate.PopUp);
            SingletonBehaviour<GUIManager>.instance.PushAction(() => DisableAll(instant, false, excluded));
        }
        base.DisableAll(instant, push, excluded);
    }

    public void OpenCarDeal() {
        DisableAll(false, true, popUpPanels.panelCarDeal);
    }

    public void OpenNoCash(IPrice itemWithPrice) {
        DisableAll(false, true, popUpPanels.panelNoCash);
    }
    /// <summary>
    /// The anti-aliasing and connection pop-ups open without push, so they change no GUI state and
    /// add no back action.
    /// </summary>
    public void OpenAntyaliasingInfo() {
        DisableAll(false, false, popUpPanels.panelAntyaliasing);
    }
    public void OpenConnectionFaild() {
        DisableAll(false, false, popUpPanels.panelConnectionFaild);
    }

    public void Back() {
        SingletonBehaviour<GUIManager>.instance.BackAction();
    }
}
