/*
 * Runs a panel that offers the player an ad to watch, either a rewarded video or an interstitial.
 * Activate resets the panel to HIDDEN and then calls TryLoad, either at once or after a delay.
 * TryLoad runs the setup callbacks, checks loadCondition and whether an ad is available, and moves
 * the state to READY or to a failure state. Every write to state calls OnStateChanged, which shows
 * the matching main panel and can schedule a timed return to HIDDEN. Pressing the button in READY
 * shows the ad, and the ad's callback sets SUCCESS or CONNECTION_FAIL. The pollChain counter
 * cancels delayed polls whenever the panel opens or closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIEarnVideoPanel : GUIPanel {

    public GUIPanel parentLayout;

    [MainPanel]
    [Header("main panels")]
    public GUIPanel panelOnBeginVisible;
    [MainPanel]
    public GUIPanel panelLoading;
    [MainPanel]
    public GUIPanel panelOnConnectionFaild;
    [MainPanel]
    public GUIPanel panelOnVideoInterrupted;
    [MainPanel]
    public GUIPanel panelOnSuccess;
    [MainPanel]
    public GUIPanel panelOnNoAds;
    [MainPanel]
    public GUIPanel panelOnNoCoins;

    public Button button;
    [SerializeField]
    public Text[] labels;

    /// <summary>
    /// A value of -1 leaves the success panel up until something else changes the state. Any other
    /// value is the number of unscaled seconds before the panel returns to HIDDEN.
    /// </summary>
    public float hideTimeOnSuccess = -1;

    /// <summary>
    /// Delay in unscaled seconds before a poll when waitForAdvert is set. It applies both on
    /// Activate and after every failed TryLoad.
    /// </summary>
    public float initialWaitInterwal = 2;
    /// <summary>
    /// In earnLoop mode, the next poll after a success is scheduled at a random delay between this
    /// minimum and the maximum below.
    /// </summary>
    public float waitAfterChangedStateInterwal_Min = 0.5f;
    public float waitAfterChangedStateInterwal_Max = 2;

    public Action onSuccess;

    /// <summary>
    /// Static, so all instances share it. It is set to Time.realtimeSinceStartup whenever any panel
    /// enters SUCCESS.
    /// </summary>
    public static float lastTimeWatchedSomeVideo = 0;

    public Action preSetup;

    /// <summary>
    /// When this is null, load counts as true.
    /// </summary>
    public Func<bool> loadCondition;

    public Action setupLayout;

    /// <summary>
    /// Lets advertReady fall back to the other ad type when the configured one is not available.
    /// </summary>
    public bool allowSwitchToAnotherTypeOnNotRedy = true;
    public bool popConectionFailOnLoadFailure;
    public bool earnLoop;

    public bool waitForAdvert;

    public bool IsInterstitial;

    [NonSerialized]
    private bool switchedType;

    /// <summary>
    /// The ad type that will actually be shown. For example, IsInterstitial is false, no reward
    /// video is ready and an interstitial is: advertReady sets switchedType, so this returns true
    /// and TryWatchVideo shows an interstitial.
    /// </summary>
    bool isInterstitial {
        get {
            return switchedType ? !IsInterstitial : IsInterstitial;
        }
    }

    /// <summary>
    /// Only whether this is null is read here. A non-null Price makes an interstitial load failure
    /// show NO_ADD instead of CONNECTION_FAIL.
    /// </summary>
    public int? Price { get; set; }

    public int? Reward { get; set; }

    public EarnVideoState _state = EarnVideoState.HIDDEN;

    [HideInInspector]
    public EarnVideoState editState;

    /// <summary>
    /// The setter calls OnStateChanged even when the new value equals the old one, so setting the
    /// same state again repeats its side effects.
    /// </summary>
    public EarnVideoState state {
        get {
            return _state;
        }
        set {
            _state = value;
            OnStateChanged();
        }
    }

    /// <summary>
    /// If parentLayout is set, it is deactivated for HIDDEN and activated for every other state;
    /// without it, HIDDEN deactivates the main panels. Each failure state with a panel shows that
    /// panel for one unscaled second and then returns to HIDDEN. Without a panel, the state goes to
    /// HIDDEN at once, which re-enters this method. NO_COIN has no timeout and stays until
    /// something else changes the state. NO_ADD is the only failure state that leaves the button
    /// interactable.
    /// </summary>
    void OnStateChanged()
    {
        if(parentLayout != null)
        {
            if(state == EarnVideoState.HIDDEN)
            {
                parentLayout.Deactivate();
            }
            else
            {
                parentLayout.Activate();
            }
        }
        else if (state == EarnVideoState.HIDDEN)
        {
            DeactivateAllMainPanels();
        }
        // HIDDEN has no case here because the layout handling above already covers it.
        switch (_state)
        {
            case EarnVideoState.READY:
                button.interactable = true;
                ActivateMainPanel(panelOnBeginVisible);
                break;
            case EarnVideoState.LOADING:
                button.interactable = false;
                ActivateMainPanel(panelLoading);
                break;
            case EarnVideoState.CONNECTION_FAIL:
                if (panelOnConnectionFaild != null)
                {
                    button.interactable = false;
                    ActivateMainPanel(panelOnConnectionFaild);
                    gameObject.InvokeUnscaled(() =>
                    {
                        state = EarnVideoState.HIDDEN;
                    }, 1);           
                }
                else
                {
                    state = EarnVideoState.HIDDEN;
                }
                break;
            case EarnVideoState.ITERRUPTED:
                if (panelOnVideoInterrupted != null)
                {
                    button.interactable = false;
                    ActivateMainPanel(panelOnVideoInterrupted);
                    gameObject.InvokeUnscaled(() =>
                    {
                        state = EarnVideoState.HIDDEN;
                    }, 1);
                }
                else
                {
                    state = EarnVideoState.HIDDEN;
                }
                break;
            case EarnVideoState.NO_ADD:
                if (panelOnNoAds!=null)
                {
                    button.interactable = true;
                    ActivateMainPanel(panelOnNoAds);
                    gameObject.InvokeUnscaled(() =>
                    {
                        state = EarnVideoState.HIDDEN;
                    }, 1);
                }
                else
                {
                    state = EarnVideoState.HIDDEN;
                }
                break;
            case EarnVideoState.NO_COIN:
                if (panelOnNoCoins != null)
                {
                    button.interactable = false;
                    ActivateMainPanel(panelOnNoCoins);
                }
                break;
            case EarnVideoState.SUCCESS:
                // The time is recorded before onSuccess runs, so the callback already sees the
                // updated value.
                lastTimeWatchedSomeVideo = Time.realtimeSinceStartup;
                if(onSuccess != null)
                {
                    onSuccess();
                }
                if (panelOnSuccess != null)
                {
                    button.interactable = false;
                    ActivateMainPanel(panelOnSuccess);
                    if (hideTimeOnSuccess != -1)
                    {
                        var hide = new Action(() =>
                        {
                            state = EarnVideoState.HIDDEN;
                            // In earnLoop mode, hiding after a success starts a new poll, so the
                            // offer can come back without a new Activate.
                            if (earnLoop)
                            {
                                SchedulePoll(UnityEngine.Random.Range(waitAfterChangedStateInterwal_Min, waitAfterChangedStateInterwal_Max));
                            }
                        });
                        this.InvokeUnscaled(hide, hideTimeOnSuccess);
                    }
                }
                else
                {
                    // Without a success panel, the whole panel closes, and Deactivate also
                    // increments pollChain.
                    Deactivate();
                }
                break;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Routes button presses to TryWatchVideo, which ignores them unless the state is READY.
        button.SetupOnPress(TryWatchVideo);
        DeactivateAllMainPanels(true);
    }

    public bool load
    {
        get
        {
            if(loadCondition != null)
            {
                return loadCondition();
            }
            return true;
        }
    }

    /// <summary>
    /// Reading this property has a side effect on switchedType. The configured type is checked
    /// first. If it is not ready and switching is allowed, the other type is checked, and
    /// switchedType is set if that one is ready. If neither type is ready, switchedType keeps its
    /// previous value.
    /// </summary>
    public bool advertReady
    {
        get
        {
            bool value = false;
            if (IsInterstitial)
            {
                value = AdsManager.instance.IsInterstitialAvailable();
            }
            else
            {
                value = AdsManager.instance.IsRewardVideoAvailable();
            }
            if (value)
            {
                switchedType = false;
            }

            if(!value && allowSwitchToAnotherTypeOnNotRedy)
            {
                if (IsInterstitial)
                {
                    value = AdsManager.instance.IsRewardVideoAvailable();
                }
                else
                {
                    value = AdsManager.instance.IsInterstitialAvailable();
                }
                if(value)
                {
                    switchedType = true;
                }
            }
            return value;
        }
    }

    /// <summary>
    /// The setup callbacks run first. If load holds and an ad is ready, the state becomes READY and
    /// the method returns, which ends polling. If load holds but no ad is ready, the state becomes
    /// HIDDEN or a failure state. If load is false, the state is left unchanged. In the failure and
    /// false-load cases, a new poll is scheduled when waitForAdvert is set.
    /// </summary>
    void TryLoad()
    {
        Setup();

        if (load)
        {
            if (advertReady)
            {
                state = EarnVideoState.READY;
                return;
            }
            else
            {
                // Right after Activate the state is HIDDEN, so a first failed load stays silent.
                // The failure states can only appear once the panel has already been shown.
                if (popConectionFailOnLoadFailure && state != EarnVideoState.HIDDEN)
                {
                    if (isInterstitial)
                    {
                        if (Price != null)
                        {
                            state = EarnVideoState.NO_ADD;
                        }
                        else
                        {
                            state = EarnVideoState.CONNECTION_FAIL;
                        }
                    }
                    else
                    {
                        state = EarnVideoState.CONNECTION_FAIL;
                    }
                }
                else
                {
                    state = EarnVideoState.HIDDEN;
                }
            }
        }
        if (waitForAdvert)
        {
            SchedulePoll(initialWaitInterwal);
        }
    }

    /// <summary>
    /// A poll runs only if the panel was not opened or closed since it was scheduled, so closing
    /// stops the polling and each opening starts one chain.
    /// </summary>
    [NonSerialized]
    int pollChain;
    /// <summary>
    /// Captures the current pollChain value. When the delay ends, TryLoad runs only if no Activate
    /// or Deactivate has incremented the counter since.
    /// </summary>
    void SchedulePoll(float delay)
    {
        int chain = pollChain;
        gameObject.InvokeUnscaled(() => { if (chain == pollChain) TryLoad(); }, delay);
    }

    /// <summary>
    /// preSetup always runs before setupLayout.
    /// </summary>
    void Setup()
    {
        if (preSetup != null)
        {
            preSetup();
        }
        if (setupLayout != null)
        {
            setupLayout();
        }
    }

    [NonSerialized]
    bool isActive;
    public override void Activate(bool instant = false)
    {
        // The base activation runs even when the panel is already active. The guard below skips
        // only the reset and the loading.
        base.Activate(instant);

        if (isActive)
        {
            return;
        }

        // Cancels any polls still pending from an earlier opening.
        pollChain++;

        DeactivateAllMainPanels(true);

        if (parentLayout != null)
        {
            // The parent is hidden instantly here. OnStateChanged activates it again once the
            // state leaves HIDDEN.
            parentLayout.Deactivate(true);
        }

        state = EarnVideoState.HIDDEN;

        if (waitForAdvert)
        {
            SchedulePoll(initialWaitInterwal);
        }
        else
        {
            TryLoad();
        }

        isActive = true;
    }

    public override void Deactivate(bool instant = false)
    {
        base.Deactivate(instant);

        // Skipping parentLayout when it is this panel avoids calling Deactivate on itself again.
        if(parentLayout != null && parentLayout != this)
        {
            parentLayout.Deactivate(instant);
        }

        pollChain++;
        isActive = false;
    }

    /// <summary>
    /// Checks advertReady again because ads may have become unavailable since READY was set. The
    /// check also refreshes switchedType before isInterstitial picks which ad to show. A failed
    /// show of either type leads to CONNECTION_FAIL.
    /// </summary>
    void TryWatchVideo()
    {
        if(state == EarnVideoState.READY)
        {
            if (!advertReady)
            {
                state = EarnVideoState.NO_ADD;
            }
            else
            {
                if (isInterstitial)
                {
                    AdsManager.instance.ShowInterstitial((success) =>
                    {
                        if (success)
                        {
                            state = EarnVideoState.SUCCESS;
                        }
                        else
                        {
                            state = EarnVideoState.CONNECTION_FAIL;
                        }
                    });
                }
                else
                {
                    AdsManager.instance.ShowRewardVideo((success, value) =>
                    {
                        if (success)
                        {
                            state = EarnVideoState.SUCCESS;
                        }
                        else
                        {
                            state = EarnVideoState.CONNECTION_FAIL;
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// In the editor only, and only outside play mode, an unset button is filled from a Button on
    /// the same GameObject.
    /// </summary>
    public override void OnValidate()
    {
        base.OnValidate();
        if (!Application.isPlaying && gameObject.activeInHierarchy)
        {
            button = button == null ? GetComponent<Button>() : button;
        }
    }
}
