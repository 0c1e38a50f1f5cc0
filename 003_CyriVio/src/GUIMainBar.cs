/*
 * Shows the player's cash and a time-shift meter, toggles anti-aliasing and configures two
 * rewarded-video panels. Awake wires the buttons, creates the cash callback and fills each earn
 * panel's delegates, so Unity's Awake-before-OnEnable order guarantees the callback exists before
 * OnEnable subscribes it. OnEnable and OnDisable add and remove the same three handlers. Start and
 * OnEnable push current values, so the bar is correct before any change event fires. Activate and
 * Deactivate forward to both earn panels.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class GUIMainBar : GUIPanelSingleton<GUIMainBar>
{
	[Space(2)]
	public Button buttonAliasing;
	public Button buttonMessages;

	[Header("Resources")]
	public Text textCash;
	public ProgressBar bulletTimeProgressBar;

	[Header("Resources Buttons")]
	public Button buttonCash;
	public GUIFold reputationFold;
	public GUIFold timeShiftFold;

	[Header("Resources extra info")]
	public GUIPanel infoReputation;
	public GUIPanel infoBulletTime;

	[Header("Earn panels")]
	public GUIEarnVideoPanel earnCoinsPanel;
	public GUIEarnVideoPanel earnTimeshiftPanel;
	
	[Header("Messages")]
	public GUIMessage messagePanel;

	[Space(10)]
	public SpriteSwap antyaliasingIcon;
	[HideInInspector]
	public bool aliasing = false;
	/// <summary>
	/// Kept in a field so OnDisable removes the same delegate instance that OnEnable added.
	/// </summary>
	public Action OnChangedCash;
	public Action OnChangedReputation;
	public Action OnChangedBulletTime;

	public override void Awake()
	{
		base.Awake();

		if (buttonAliasing)
			buttonAliasing.SetupOnPress(ToogleAntiAliasing);

		if (buttonCash)
			buttonCash.SetupOnPress(() => { });

		OnChangedCash = () => { UpdateCashText(GamePlay.PlayerResources.cash.value); };

		// Any non-zero multisample count counts as on.
		aliasing = QualitySettings.antiAliasing > 0;

		SetupEarnCoins();
		SetupEarnTimeshift();
	}

	private void SetupEarnTimeshift()
	{
		earnTimeshiftPanel.preSetup = () => { };
		// True only while the respawn wait is above 60 seconds; for example, 45 seconds gives
		// false.
		earnTimeshiftPanel.loadCondition = () => GamePlay.PlayerResources.timeShift.timeToRespanInSec > 60f;
		earnTimeshiftPanel.setupLayout = () => { };
		earnTimeshiftPanel.onSuccess = () => { GamePlay.PlayerResources.timeShift.SetMaxTimeShift(); };
		earnTimeshiftPanel.Price = null;
		earnTimeshiftPanel.waitForAdvert = true;
	}

	private void SetupEarnCoins()
	{
		// Picks an amount now so currentCoinsValueToEarn is set before any delegate reads it;
		// preSetup picks a fresh one each time.
		EarnVideoRewards.NextCoinsValue();
		earnCoinsPanel.preSetup = () => { EarnVideoRewards.NextCoinsValue(); };
		earnCoinsPanel.loadCondition = () => EarnVideoRewards.currentCoinsValueToEarn > 0;
		// Writes the amount into the first label, so labels must hold at least one entry.
		earnCoinsPanel.setupLayout = () => { earnCoinsPanel.labels[0].text = EarnVideoRewards.currentCoinsValueToEarn.ToString(); };
		earnCoinsPanel.onSuccess = () => { EarnVideoRewards.EarnCoins(); SocialManager.CompleteWatchVideo(); };
		earnCoinsPanel.Price = null;
		earnCoinsPanel.waitForAdvert = true;
	}

	public override void Start()
	{
		base.Start();
		UpdateCashText(GamePlay.PlayerResources.cash.value);
		UpdateAntyaliasingIcon();
	}

	private void UpdateTimeShiftBar()
	{
		bulletTimeProgressBar.value = GamePlay.PlayerResources.timeShift.uniformValue;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		GamePlay.PlayerResources.cash.OnChanged += OnChangedCash;
		Settings.GFXSettings.onAntyaliasingChanged += UpdateAntyaliasingIcon;
		GamePlay.PlayerResources.timeShift.OnChanged += UpdateTimeShiftBar;
		// Pushed now so the bar shows the current value before the first change event.
		UpdateTimeShiftBar();
	}

	private void OnDisable()
	{
		GamePlay.PlayerResources.cash.OnChanged -= OnChangedCash;
		Settings.GFXSettings.onAntyaliasingChanged -= UpdateAntyaliasingIcon;
		GamePlay.PlayerResources.timeShift.OnChanged -= UpdateTimeShiftBar;
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		earnCoinsPanel.Activate();
		earnTimeshiftPanel.Activate();
		// Activate and Deactivate make the same GroupFoldIn(1) call, passing instant through.
		GUIFold.GroupFoldIn(1, instant);
	}

	public override void Deactivate(bool instant = false)
	{
		base.Deactivate(instant);
		earnCoinsPanel.Deactivate();
		earnTimeshiftPanel.Deactivate();
		GUIFold.GroupFoldIn(1, instant);
	}

	public void UpdateCashText(int cash)
	{
		UpdateCashText(cash.ToString());
	}

	public void UpdateCashText(string cash)
	{
		textCash.text = cash;
	}

	private void UpdateAntyaliasingIcon()
	{
		// Sprite 1 marks anti-aliasing on, sprite 0 off.
		antyaliasingIcon.SpriteId = Settings.GFXSettings.AntyAliasing ? 1 : 0;
	}

	public void ToogleAntiAliasing()
	{
		// Flips the setting, opens the info pop-up, then updates the icon itself.
		Settings.GFXSettings.AntyAliasing = !Settings.GFXSettings.AntyAliasing;
		GUIPopUpManager.instance.OpenAntyaliasingInfo();
		UpdateAntyaliasingIcon();
	}
}
