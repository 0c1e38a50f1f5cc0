using System.Linq;
using PerformaceControllers;
using Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GraphicsQualityTests : GameTest
{
    [Fact]
    public void AQualityChangeReachesEveryPerformaceController()
    {
        GFXSettings.quality = GFXSettings.Quality.ULTRA;
        var scenery = new GameObject("scenery");
        for (int i = 0; i < 40; i++)
            new GameObject("tree" + i).transform.SetParent(scenery.transform);
        scenery.AddComponent<ProxyPopulation>();
        var camera = new GameObject("camera", typeof(Camera), typeof(FlareLayer));
        camera.AddComponent<OverlayScreenEffectPerformaceController>();
        PlayerLoop.BeginLoad();
        var ground = Player.RaceScenes.BuildGround();
        PlayerLoop.EndLoad();
        var marks = ground.GetComponentInChildren<VehiclePhysics.GroundMarksRenderer>(true);
        var dust = ground.GetComponentInChildren<VehiclePhysics.GroundParticleEmitter>(true);
        System.Func<int> shown = () => scenery.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        PlayerLoop.RunFrame();
        Assert.Equal(40, shown());

        GFXSettings.quality = GFXSettings.Quality.LOW;
        PlayerLoop.RunFrame();
        Assert.InRange(shown(), 1, 5);
        Assert.False(camera.GetComponent<FlareLayer>().enabled);
        Assert.False(marks.gameObject.activeSelf);
        Assert.False(dust.gameObject.activeSelf);

        GFXSettings.quality = GFXSettings.Quality.MID;
        PlayerLoop.RunFrame();
        int mid = shown();
        Assert.InRange(mid, 10, 30);
        Assert.True(camera.GetComponent<FlareLayer>().enabled);
        Assert.True(marks.gameObject.activeSelf);
        Assert.Equal(10, marks.maxMarks);
        Assert.Equal(15, dust.emissionRate);
        // AUTO keeps MID's share: the children hidden by the change are shown again.
        GFXSettings.quality = GFXSettings.Quality.AUTO;
        PlayerLoop.RunFrame();
        Assert.Equal(mid, shown());
    }

    [Fact]
    public void TheStoredAntiAliasingIsAppliedAtStart()
    {
        GFXSettings.AntyAliasing = true;
        Restart();
        QualitySettings.antiAliasing = 0;
        new GameObject("application").AddComponent<GlobalPerformaceController>();
        Assert.Equal(2, QualitySettings.antiAliasing);
    }
}

public class DebugCommandTests : PlayerTest
{
    [Fact]
    public void TheDebugCommandCallsSROptionsByName()
    {
        Run("debug AdCash");
        Assert.Equal("100100", Find("GUI/Panel Main Bar/textCash").GetComponent<Text>().text);
        Run("debug Count 5");
        Assert.Equal(5, SROptions.Current.Count);
        Assert.True(Player.Program.Execute("debug NoSuchOption"));
    }

    [Fact]
    public void DownloadedCarsJoinTheCarChooser()
    {
        var chooser = GUIManager.instance.carChooser;
        int before = chooser.autoContainer.Count;
        Run("debug DownloadAssetBundles");
        Assert.True(PlayerLoop.RunUntil(() => chooser.autoContainer.Count == before + 2, 20f));

        // Next steps through every car once in menu order, the downloaded ones last, each with its price and power.
        Run("tap GUI/Panel Main Menu/buttonGarage");
        Run("tap GUI/Panel Garage/panelRotator/rotator/content/Slot0/Holder/Button");
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < before + 2; i++)
        {
            var car = DriveCustomizationRoot.playerCustomization.currentCustomizableCar;
            seen.Add(car.name + " " + Find("GUI/Panel Garage/panelCarChooser/carStatsInfo/hoursePowerValue").GetComponent<Text>().text + " " + car.Price.value);
            Run("tap GUI/Panel Garage/panelCarChooser/navigationPanel/buttonNextCar");
        }
        Assert.Equal(new[] { "Street 211 50", "Rally 267 1500", "Drift King 316 3000", "Coupe(Clone) 281 2000", "Roadster(Clone) 365 4500" }, seen);
        Assert.Equal("Street", DriveCustomizationRoot.playerCustomization.currentCustomizableCar.name);
    }
}

public class MessageTests : PlayerTest
{
    [Fact]
    public void MessagesShowAsABannerAndStayUnreadUntilTheListOpens()
    {
        GUIMessage.AddMessage("Welcome back");
        GUIMessage.AddMessage("Gift received");
        var panel = "GUI/Panel Main Bar/messagePanel/";
        Assert.Equal("2", Find(panel + "indicatorValue").GetComponent<Text>().text);
        Assert.Equal(2, Find(panel + "messagesHolder").transform.childCount);
        Run("wait 6");
        Assert.Equal("Welcome back", Find(panel + "newestMessage").GetComponent<Text>().text);
        // The next banner follows once the first has faded out.
        Run("wait 6");
        Assert.Equal("Gift received", Find(panel + "newestMessage").GetComponent<Text>().text);

        Run("tap " + panel + "guiFold/button");
        Assert.Equal("0", Find(panel + "indicatorValue").GetComponent<Text>().text);
        Run("tap " + panel + "messagesHolder/Message(Clone)/deleteButton");
        Assert.Equal(1, Find(panel + "messagesHolder").transform.childCount);
        Run("tap " + panel + "clearMessages");
        Assert.Equal(0, Find(panel + "messagesHolder").transform.childCount);
        Assert.True(Shown(panel + "noMessages"));
    }
}

public class MaterialPresetTests : GameTest
{
    [Fact]
    public void TheChangerAppliesTheLibraryPresetAndItsTextureOverrides()
    {
        var material = new Material(Shader.Find("Standard"));
        var library = new GameObject("library").AddComponent<MaterialPropertyBlockLibrary>();
        Resources.Add("MaterialPropertyBlockLibrary", library);
        var preset = new MaterialPropertyBlockPreset();
        preset.SetColor("_Color", Color.red);
        preset.SetTexture("_MainTex", new Texture2D(2, 2) { name = "preset" });
        library.AddOrUpdatePropertyBlockForMaterial(material, 7, preset);

        var car = new GameObject("car");
        car.SetActive(false);
        car.AddComponent<MeshRenderer>().sharedMaterial = material;
        var changer = car.AddComponent<MaterialPropertyBlockChanger>();
        changer.m_presetId = 7;
        var decal = new Texture2D(2, 2) { name = "decal" };
        changer.m_texturePropertyBlock.SetTexture("_MainTex", decal);
        car.SetActive(true);

        var block = new MaterialPropertyBlock();
        car.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Equal(Color.red, block.GetColor("_Color"));
        Assert.Same(decal, block.GetTexture("_MainTex"));
    }
}
