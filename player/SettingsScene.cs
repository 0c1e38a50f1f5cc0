/*
 * Builds the UI objects behind the main bar's resource widgets and the settings screens, and wires
 * each one into its component's fields. Build is the menu's entry point: it gives the music player
 * an AudioSource, fills the main bar, then builds the settings panel and hides its camera tab. The
 * race's pause screen calls BuildSettings on its own. Every object comes from Scenes.Ui with a
 * parent, a name and component names. Small helpers (Label, Message, NumberSlider, EnumSlider,
 * Digits, Fold, EarnPanel) make the repeated shapes, and fields are assigned right after each
 * child exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The main bar's resource controls (cash, time shift bar and info, reputation info, the earn
    /// panels, the debug option buttons) and the settings screens (audio, graphics, steering,
    /// language; the camera tab is the race's and hidden in the menu), with the music player's
    /// audio source.
    /// </summary>
    public static class SettingsScene
    {
        public static void Build(List<GameObject> roots, GameObject mainBar, GameObject settings)
        {
            // MusicPlayer is resolved by name, so the roots are searched by that runtime type
            // rather than a compile-time generic.
            var musicType = Scenes.Resolve("MusicPlayer");
            // Only the first root carrying a MusicPlayer is used; any later ones get no
            // AudioSource.
            var music = roots.FirstOrDefault(r => r.GetComponent(musicType) != null);
            // With no music root nothing is added, and the private m_audioSource field keeps
            // whatever it held.
            if (music != null)
                Set(music.GetComponent(musicType), "m_audioSource", music.AddComponent<AudioSource>());
            // mainBar must carry a GUIMainBar; with none, BuildMainBar fails at its first line on
            // a null bar.
            BuildMainBar(mainBar.GetComponent<GUIMainBar>());
            // The camera settings move the race camera: the tab is the race's pause screen's only.
            BuildSettings(settings).TCameraSettings.gameObject.SetActive(false);
        }

        static void BuildMainBar(GUIMainBar bar)
        {
            var go = bar.gameObject;
            // The three names put an Image and a SpriteSwap on one object, and the SpriteSwap is
            // stored.
            bar.antyaliasingIcon = Scenes.Ui(go, "antyaliasingIcon", "Image", "SpriteSwap").GetComponent<SpriteSwap>();

            // The folds show the reputation and time shift details.
            bar.reputationFold = Fold(go, "reputationFold", bar.infoReputation = Scenes.Ui(go, "infoReputation", "GUIPanel", "ReputationInfo").GetComponent<GUIPanel>());
            // The reputation panel is made inside Fold's argument, so Fold hides it as soon as it
            // is attached; its ReputationInfo then gets four labels for the level, item, daily and
            // overall reputation.
            var info = bar.infoReputation.GetComponent<ReputationInfo>();
            info.repFromLevelsText = Label(info.gameObject, "repFromLevels");
            info.repFromItems = Label(info.gameObject, "repFromItems");
            info.repFromDailyRepText = Label(info.gameObject, "repFromDaily");
            info.overlayRepText = Label(info.gameObject, "repOverall");

            // The same pattern as the reputation fold: the time shift panel is created, assigned
            // to infoBulletTime, handed to a fold and hidden.
            bar.timeShiftFold = Fold(go, "timeShiftFold", bar.infoBulletTime = Scenes.Ui(go, "infoBulletTime", "GUIPanel", "BulletTimeInfo").GetComponent<GUIPanel>());
            var bullet = bar.infoBulletTime.GetComponent<BulletTimeInfo>();
            bullet.secTenths = 1;
            // Eight slots for the refill time and four for the seconds left; Digits stores them
            // lowest first.
            bullet.fullTime = Digits(bullet.gameObject, "timeToRefill", 8);
            bullet.timeForUse = Digits(bullet.gameObject, "secondsLeft", 4);

            bar.earnCoinsPanel = EarnPanel(go, "earnCoins", "earnCoinsPanel", "Watch a video for coins");
            // EarnPanel leaves labels as an empty array; the coins panel replaces it with one Text
            // inside its offer message, while the time shift panel keeps none.
            bar.earnCoinsPanel.labels = new[] { Label(bar.earnCoinsPanel.panelOnBeginVisible.gameObject, "coins") };
            bar.earnTimeshiftPanel = EarnPanel(go, "earnTimeshift", "earnTimeshiftPanel", "Watch a video to fill the time shift");

            // debugOptions gets no component names and is only a container for the five option
            // buttons.
            var debug = Scenes.Ui(go, "debugOptions");
            // Each button's DebugOptionButton differs only in its type, which selects the resource
            // action.
            DebugButton(debug, "buttonResetResources", DebugOptionButton.DebugOptionButtonType.RESETRESOURCES);
            DebugButton(debug, "buttonFullTimeShift", DebugOptionButton.DebugOptionButtonType.FULLTIMESHIFT);
            DebugButton(debug, "buttonLowTimeShift", DebugOptionButton.DebugOptionButtonType.LOWTIMESHIFT);
            DebugButton(debug, "buttonAddCash", DebugOptionButton.DebugOptionButtonType.ADDCASH);
            DebugButton(debug, "buttonZeroCash", DebugOptionButton.DebugOptionButtonType.ZEROCASH);
        }

        static GUIFold Fold(GameObject parent, string name, GUIPanel panel)
        {
            var fold = Scenes.Ui(parent, name, "GUIFold").GetComponent<GUIFold>();
            fold.group = 1;
            fold.button = Scenes.Ui(fold.gameObject, "button", "Button").GetComponent<Button>();
            fold.panel = panel;
            // The panel starts inactive whatever state it was made in, and the fold keeps a
            // reference to it.
            panel.gameObject.SetActive(false);
            return fold;
        }

        /// <summary>
        /// A time display: one Text a digit or separator, the lowest first in textDigits; the
        /// children are made highest first, so that they read left to right.
        /// </summary>
        static NumberDigitPanel Digits(GameObject parent, string name, int count)
        {
            var panel = Scenes.Ui(parent, name, "NumberDigitPanel").GetComponent<NumberDigitPanel>();
            panel.isTime = true;
            panel.lightColor = Color.white;
            panel.darkColor = Color.grey;
            var digits = new Text[count];
            // Counting down creates the children highest first while storing them lowest first;
            // with count 4 the siblings are digit3, digit2, digit1, digit0, yet textDigits[0] is
            // digit0.
            for (int i = count - 1; i >= 0; i--)
                digits[i] = Label(panel.gameObject, "digit" + i);
            panel.textDigits = digits;
            // A floor value Text is made for the panel but starts inactive.
            panel.floorValueText = Label(panel.gameObject, "floorValue");
            panel.floorValueText.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// An earn-by-video panel (its Button on its own object, as its OnValidate expects) inside
        /// its parent layout, which hides while there is nothing to offer; each outcome panel says
        /// its state. A success shows for 2 s, then the next offer is looked for.
        /// </summary>
        static GUIEarnVideoPanel EarnPanel(GameObject parent, string layoutName, string name, string offer)
        {
            var layout = Scenes.Ui(parent, layoutName, "GUIPanel");
            // The Button and the GUIEarnVideoPanel share one object inside the layout, so
            // panel.button points at the panel's own Button.
            var panel = Scenes.Ui(layout, name, "Button", "GUIEarnVideoPanel").GetComponent<GUIEarnVideoPanel>();
            panel.parentLayout = layout.GetComponent<GUIPanel>();
            panel.button = panel.GetComponent<Button>();
            // Each outcome is a Text with a GUIPanel child carrying a fixed English message; the
            // offer text is the only one the caller chooses.
            panel.panelOnBeginVisible = Message(panel.gameObject, "panelOnBeginVisible", offer);
            panel.panelLoading = Message(panel.gameObject, "panelLoading", "Loading the video");
            panel.panelOnConnectionFaild = Message(panel.gameObject, "panelOnConnectionFaild", "Connection failed");
            panel.panelOnVideoInterrupted = Message(panel.gameObject, "panelOnVideoInterrupted", "Video interrupted");
            panel.panelOnSuccess = Message(panel.gameObject, "panelOnSuccess", "Reward collected");
            panel.panelOnNoAds = Message(panel.gameObject, "panelOnNoAds", "No advert available");
            panel.panelOnNoCoins = Message(panel.gameObject, "panelOnNoCoins", "Not enough coins");
            // An empty array rather than null, so callers may add labels or leave none.
            panel.labels = new Text[0];
            panel.hideTimeOnSuccess = 2;
            panel.earnLoop = true;
            panel.popConectionFailOnLoadFailure = true;
            return panel;
        }

        static GUIPanel Message(GameObject parent, string name, string text)
        {
            var go = Scenes.Ui(parent, name, "Text", "GUIPanel");
            go.GetComponent<Text>().text = text;
            return go.GetComponent<GUIPanel>();
        }

        static void DebugButton(GameObject parent, string name, DebugOptionButton.DebugOptionButtonType type)
        {
            Scenes.Ui(parent, name, "Button", "DebugOptionButton").GetComponent<DebugOptionButton>().type = type;
        }

        /// <summary>The settings panel with its tabs' panels, as the menu's settings screen and the race's pause screen hold it.</summary>
        public static GUISettingsInGame BuildSettings(GameObject settings)
        {
            // The settings panel is a child of the given object, and each tab's panel and toggle
            // sit under it.
            var inGame = Scenes.Ui(settings, "settingsPanel", "GUISettingsInGame").GetComponent<GUISettingsInGame>();
            var go = inGame.gameObject;

            var camera = Scenes.Ui(go, "cameraSettingsPanel", "GUICameraSettings").GetComponent<GUICameraSettings>();
            inGame.cameraSettingsPanel = camera;
            // Whole-number sliders with a maximum of 10 give eleven steps from the Slider's
            // default minimum of 0.
            camera.cameraTilt = NumberSlider(camera.gameObject, "cameraTilt", 10);
            camera.cameraHeight = NumberSlider(camera.gameObject, "cameraHeight", 10);
            camera.cameraZoom = NumberSlider(camera.gameObject, "cameraZoom", 10);
            // Build hides this toggle in the menu, so only the race's copy shows the camera tab.
            inGame.TCameraSettings = Scenes.Ui(go, "TCameraSettings", "GToggle").GetComponent<GToggle>();

            var audio = Scenes.Ui(go, "audioSettingsPanel", "GUIAudioSettings").GetComponent<GUIAudioSettings>();
            inGame.audioSettingsPanel = audio;
            audio.audioVolume = NumberSlider(audio.gameObject, "audioVolume", 10);
            audio.musicVolume = NumberSlider(audio.gameObject, "musicVolume", 10);

            var gfx = Scenes.Ui(go, "gfxSettingsPanel", "GUIGFXSettings").GetComponent<GUIGFXSettings>();
            inGame.gfxSettingsPanel = gfx;
            // The options are laid out as Texts under Background in the order given here.
            gfx.gfxSlider = EnumSlider(gfx.gameObject, "gfxSlider", "Quality", "Auto", "Low", "Mid", "High", "Ultra");

            var steering = Scenes.Ui(go, "stearingSettingsPanel", "GUISteeringSettings").GetComponent<GUISteeringSettings>();
            inGame.stearingSettingsPanel = steering;
            steering.stearingSlider = EnumSlider(steering.gameObject, "stearingSlider", "Steering", "Joystick", "Tilt");
            steering.useExtraTiltSlider = EnumSlider(steering.gameObject, "useExtraTiltSlider", "Extra tilt", "On", "Off");
            steering.gearboxSlider = EnumSlider(steering.gameObject, "gearboxSlider", "Gearbox", "Automatic", "Manual");
            // The extra name passes through params, so these sliders also carry a GUIPanel; their
            // maximum is 20.
            steering.joySensitivitySlider = NumberSlider(steering.gameObject, "joySensitivitySlider", 20, "GUIPanel");
            steering.accelerationSensitivitySlider = NumberSlider(steering.gameObject, "accelerationSensitivitySlider", 20, "GUIPanel");

            inGame.languageSettingsPanel = Scenes.Ui(go, "languageSettingsPanel", "LanguageSettings").GetComponent<GUIPanel>();
            return inGame;
        }

        static Slider NumberSlider(GameObject parent, string name, float max, params string[] more)
        {
            // "Slider" is always first, followed by any extra names; NumberSlider(x, "a", 20,
            // "GUIPanel") asks for Slider then GUIPanel.
            var slider = Scenes.Ui(parent, name, new[] { "Slider" }.Concat(more).ToArray()).GetComponent<Slider>();
            slider.maxValue = max;
            slider.wholeNumbers = true;
            return slider;
        }

        /// <summary>
        /// An EnumSlider as its Awake reads it: a Slider and a GUIPanel on one object, a
        /// "Background" row with one Text an option, a "Label" Text, and a handle with a Text.
        /// </summary>
        static EnumSlider EnumSlider(GameObject parent, string name, string label, params string[] options)
        {
            // The Slider, GUIPanel and EnumSlider share one object, and the children below are the
            // ones EnumSlider's Awake reads.
            var go = Scenes.Ui(parent, name, "Slider", "GUIPanel", "EnumSlider");
            var background = Scenes.Ui(go, "Background", "HorizontalLayoutGroup");
            foreach (var option in options)
                Label(background, option).text = option;
            Label(go, "Label").text = label;
            var area = Scenes.Ui(go, "Handle Slide Area");
            var handle = Scenes.Ui(area, "Handle", "Image");
            Label(handle, "Text");
            var slider = go.GetComponent<Slider>();
            slider.wholeNumbers = true;
            // The handle must exist before this assignment, since handleRect takes the handle's
            // RectTransform.
            slider.handleRect = handle.GetComponent<RectTransform>();
            return go.GetComponent<EnumSlider>();
        }

        static Text Label(GameObject parent, string name)
        {
            return Scenes.Ui(parent, name, "Text").GetComponent<Text>();
        }

        static void Set(object target, string field, object value)
        {
            // The field is looked up by name on the runtime type, public or not; a name GetField
            // cannot find gives null, and SetValue then throws.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }
    }
}
