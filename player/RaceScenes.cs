using System.Collections.Generic;
using GamePlay;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

namespace Player
{
    /// <summary>The loading scene and the race scene.</summary>
    public static class RaceScenes
    {
        /// <summary>
        /// The loading screen: the loader with its progress panel, the tap-to-continue message and
        /// the full-screen button ("tap Loading/button"). The scene blink lives across scenes; it is
        /// made here when none is alive.
        /// </summary>
        public static void BuildLoading(List<GameObject> roots)
        {
            if (Object.FindObjectOfType<GUIGlobalBlink>() == null)
            {
                GUIGlobalBlink.created = false;
                roots.Add(Scenes.Ui(null, "GUIGlobalBlink", "CanvasGroup", "GUIGlobalBlink"));
            }
            var loading = Scenes.Ui(null, "Loading", "Canvas", "AsyncSceneLoader");
            var bar = Scenes.Ui(Scenes.Ui(loading, "panelLoading", "GUIPanel"), "progress", "ProgressBar").GetComponent<ProgressBar>();
            bar.isSceneLoader = true;
            bar.percentText = Scenes.Ui(bar.gameObject, "percentText", "Text").GetComponent<Text>();
            Scenes.Ui(loading, "tapToContinueMessage", "GUIPanel");
            Scenes.Ui(loading, "button", "Button");
            roots.Add(loading);
        }

        /// <summary>
        /// The race: the race's singletons, the track, the garage's cars (their DriveCustomizationRoot
        /// loads the player's choices; CarCacheManager copies the chosen car, with its parts, paint
        /// and physics, into the race car "Car_psyhics") and the camera, the HUD with its pads,
        /// pause and summary panels, the bottom pop-ups, and last the scene controller, whose Awake
        /// starts the race once everything else exists.
        /// </summary>
        /// <summary>The track's ground: its skid marks, dust and sparks, sized by the graphics quality.</summary>
        public static GameObject BuildGround()
        {
            var ground = new GameObject("Ground", typeof(VehiclePhysics.VPGroundMaterialManager));
            var material = new VehiclePhysics.GroundMaterial
            {
                marksRenderer = new GameObject("Skid Marks", typeof(VehiclePhysics.GroundMarksRenderer)).GetComponent<VehiclePhysics.GroundMarksRenderer>(),
                particleEmitter = new GameObject("Dust", typeof(VehiclePhysics.GroundParticleEmitter)).GetComponent<VehiclePhysics.GroundParticleEmitter>()
            };
            material.marksRenderer.transform.SetParent(ground.transform, false);
            material.particleEmitter.transform.SetParent(ground.transform, false);
            ground.GetComponent<VehiclePhysics.VPGroundMaterialManager>().groundMaterials = new[] { material };
            var sparks = new GameObject("Sparks", typeof(ParticleSystem), typeof(SparkPatticleEmitter));
            sparks.transform.SetParent(ground.transform, false);
            ground.AddComponent<PerformaceControllers.GroundMaterialPerformaceController>().sparkPatticleEmitter = sparks.GetComponent<SparkPatticleEmitter>();
            return ground;
        }

        public static void BuildRace(List<GameObject> roots)
        {
            foreach (var type in new[] { typeof(ScenesController), Scenes.Resolve("UnirateManager"), typeof(AdsManager), typeof(GameplaySettings), typeof(GlobalOptions), typeof(PointsCollector), typeof(CheckPointView), typeof(GhostController) })
                roots.Add(new GameObject(type.Name, type));
            // The game server's binding, beside the GhostController that it hands the fetched ghosts to.
            roots[roots.Count - 1].AddComponent<PHPBinding>().ServerAddresses.Add(Services.GameServerUrl);
            var track = new GameObject("Track", typeof(TrackController), typeof(TrackManager));
            roots.Add(track);
            var assets = new GameObject("GlobalAssets", typeof(GlobalAssets));
            assets.GetComponent<GlobalAssets>().TracksContainer = track.GetComponent<TrackManager>();
            roots.Add(assets);
            GarageScene.BuildCars(roots);
            roots.Add(new GameObject("Camera", typeof(Camera), typeof(AutoCam), typeof(FlareLayer), typeof(PerformaceControllers.OverlayScreenEffectPerformaceController)));
            // The roadside props, shown by the graphics quality's share (ProxyPopulation).
            var scenery = new GameObject("Scenery");
            for (int i = 0; i < 20; i++)
                new GameObject("Prop " + i).transform.SetParent(scenery.transform, false);
            scenery.AddComponent<ProxyPopulation>();
            roots.Add(scenery);
            roots.Add(BuildGround());
            roots.Add(BuildHud());
            var popUps = Scenes.Ui(null, "BottomPopUps", "Canvas", "GUIGameplayBottomPopUp");
            popUps.GetComponent<GUIGameplayBottomPopUp>().warmUpPopUp = Scenes.Ui(popUps, "warmUpPopUp", "GUIBottomPopUp").GetComponent<GUIBottomPopUp>();
            roots.Add(popUps);
            var controller = new GameObject("GameplaySceneController", typeof(GameplaySceneController));
            LevelsManager.instance.Load();
            foreach (var season in LevelsManager.instance.zoneSeasonManager.seasons)
                Maker(controller, season.seasonName);
            foreach (var season in LevelsManager.instance.trackSeasonManager.seasons)
                Maker(controller, season.seasonName);
            roots.Add(controller);
        }

        static void Maker(GameObject controller, string season)
        {
            var maker = new GameObject(season, typeof(LevelsMaker));
            maker.GetComponent<LevelsMaker>().seasonName = season;
            maker.transform.SetParent(controller.transform, false);
        }

        /// <summary>
        /// The HUD: GamePanel with the pads ("press HUD/GamePanel/Gas", Left, Right, Handbrake,
        /// TimeShift), PausePanel (main and the settings, as the menu's with the camera tab), SummaryPanel
        /// (score and time-shift offer); the rest of its parts are filled by the inspector.
        /// </summary>
        static GameObject BuildHud()
        {
            var hud = Scenes.Ui(null, "HUD", "Canvas", "HUDView");
            var view = hud.GetComponent<HUDView>();
            var game = Scenes.Ui(hud, "GamePanel", "GUIPanel");
            view.GamePanel = game.GetComponent<GUIPanel>();
            Scenes.Ui(game, "Gas", "MixedPad").GetComponent<MixedPad>().gas = 1;
            foreach (var left in new[] { true, false })
            {
                var button = Scenes.Ui(game, left ? "Left" : "Right", "LeftRightButton");
                button.GetComponent<LeftRightButton>().left = left;
                Scenes.Ui(button, "Indicator", "Indicator");
            }
            Scenes.Ui(game, "Handbrake", "BoolInputButton").GetComponent<BoolInputButton>().type = BoolInputButtonType.HANDBRAKE;
            Scenes.Ui(game, "TimeShift", "BoolInputButton").GetComponent<BoolInputButton>().type = BoolInputButtonType.TIMESHIFT;

            var pause = Scenes.Ui(hud, "PausePanel", "GUIPause");
            view.PausePanel = pause.GetComponent<GUIPause>();
            SettingsScene.BuildSettings(pause);

            var summary = Scenes.Ui(hud, "SummaryPanel", "GUISummary");
            view.SummaryPanel = summary.GetComponent<GUISummary>();
            ScoreBar(Scenes.Ui(summary, "panelScore", "GUIScore"));
            Scenes.Ui(summary, "panelTimeShift", "GUISummaryTimeShift");

            var bars = Scenes.Ui(hud, "hudBars", "HUDBars");
            Scenes.Ui(bars, "lifeBarPanel", "HUDLifeBar");

            // The clock: hundredths of a second in eight slots, the highest first ("01:23.45").
            var clock = Scenes.Ui(hud, "_timeDigitPanel", "NumberDigitPanel").GetComponent<NumberDigitPanel>();
            clock.isTime = true;
            clock.secTenths = 2;
            var digits = new Text[8];
            for (int i = digits.Length - 1; i >= 0; i--)
                digits[i] = Scenes.Ui(clock.gameObject, "digit" + i, "Text").GetComponent<Text>();
            clock.textDigits = digits;
            return hud;
        }

        /// <summary>
        /// A ScoreBar under owner: the main bar, and the first star (cloned for the others) placed on
        /// it, narrow so that its fill shows 100% once the main bar has reached it.
        /// </summary>
        public static void ScoreBar(GameObject owner)
        {
            var scoreBar = Scenes.Ui(owner, "scoreBar", "ScoreBar").GetComponent<global::ScoreBar>();
            scoreBar.mainBar = Scenes.Ui(scoreBar.gameObject, "mainBar", "ProgressBar").GetComponent<ProgressBar>();
            scoreBar.star1 = Scenes.Ui(scoreBar.gameObject, "star", "ProgressedStar").GetComponent<ProgressedStar>();
            scoreBar.star1.mainProgressBar = scoreBar.mainBar;
            scoreBar.star1.recTransform.sizeDelta = new Vector2(0.01f, 1);
        }
    }
}
