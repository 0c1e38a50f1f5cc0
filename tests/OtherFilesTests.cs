/*
 * Checks game subsystems against the live player loop. It covers graphics quality reaching every
 * performance controller, stored anti-aliasing, debug commands, message banners, material presets,
 * mesh and texture regeneration, scroll snapping and screen capture. Each test builds its objects,
 * then advances frames with PlayerLoop.RunFrame or runs script commands through Run. The
 * assertions read the resulting components, UI texts or Unity settings. Some tests change global
 * state such as GFXSettings.quality or the screen resolution, and the capture test restores the
 * resolution in a finally block.
 */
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
        // Starting at ULTRA gives a baseline where all 40 children are visible, so later drops in
        // the count come only from the quality changes.
        GFXSettings.quality = GFXSettings.Quality.ULTRA;
        var scenery = new GameObject("scenery");
        for (int i = 0; i < 40; i++)
            new GameObject("tree" + i).transform.SetParent(scenery.transform);
        // ProxyPopulation goes on the parent only; the test then counts how many of its 40 direct
        // children stay active at each quality level.
        scenery.AddComponent<ProxyPopulation>();
        var camera = new GameObject("camera", typeof(Camera), typeof(FlareLayer));
        camera.AddComponent<OverlayScreenEffectPerformaceController>();
        // The ground is built between BeginLoad and EndLoad so it is created as part of a load,
        // the same way a race scene builds it.
        PlayerLoop.BeginLoad();
        var ground = Player.RaceScenes.BuildGround();
        PlayerLoop.EndLoad();
        // Both lookups pass true so they still find the marks renderer and dust emitter while
        // their objects are inactive.
        var marks = ground.GetComponentInChildren<VehiclePhysics.GroundMarksRenderer>(true);
        var dust = ground.GetComponentInChildren<VehiclePhysics.GroundParticleEmitter>(true);
        // Counts only direct children with activeSelf set, so a child's own state is what matters,
        // not its parent's.
        System.Func<int> shown = () => scenery.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        PlayerLoop.RunFrame();
        Assert.Equal(40, shown());

        GFXSettings.quality = GFXSettings.Quality.LOW;
        // One frame is enough for the new quality to reach every controller before the assertions
        // run.
        PlayerLoop.RunFrame();
        // LOW leaves between one and five of the 40 trees, turns off the camera's FlareLayer and
        // deactivates both ground effects.
        Assert.InRange(shown(), 1, 5);
        Assert.False(camera.GetComponent<FlareLayer>().enabled);
        Assert.False(marks.gameObject.activeSelf);
        Assert.False(dust.gameObject.activeSelf);

        GFXSettings.quality = GFXSettings.Quality.MID;
        PlayerLoop.RunFrame();
        int mid = shown();
        // MID keeps a middle share of 10 to 30 trees, turns the flares and marks back on and sets
        // marks and dust to fixed MID values.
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
        // The stored setting is written and the game restarted before the controller exists, so
        // only the stored value can turn anti-aliasing on.
        GFXSettings.AntyAliasing = true;
        Restart();
        QualitySettings.antiAliasing = 0;
        new GameObject("application").AddComponent<GlobalPerformaceController>();
        // Anti-aliasing had been reset to 0, so reading 2 shows the controller applied the stored
        // true value when it was added.
        Assert.Equal(2, QualitySettings.antiAliasing);
    }
}

public class DebugCommandTests : PlayerTest
{
    [Fact]
    public void TheDebugCommandCallsSROptionsByName()
    {
        // "debug X" calls the SROptions member named X, so this runs the AdCash option and the
        // cash text shows the result.
        Run("debug AdCash");
        Assert.Equal("100100", Find("GUI/Panel Main Bar/textCash").GetComponent<Text>().text);
        // An argument after the option name is passed into that option, so Count becomes 5.
        Run("debug Count 5");
        Assert.Equal(5, SROptions.Current.Count);
        // Execute returns true even when no option has the given name.
        Assert.True(Player.Program.Execute("debug NoSuchOption"));
    }

    [Fact]
    public void DownloadedCarsJoinTheCarChooser()
    {
        var chooser = GUIManager.instance.carChooser;
        int before = chooser.autoContainer.Count;
        Run("debug DownloadAssetBundles");
        // The two downloaded bundles must add exactly two cars to the chooser within 20 seconds of
        // loop time.
        Assert.True(PlayerLoop.RunUntil(() => chooser.autoContainer.Count == before + 2, 20f));

        // Next steps through every car once in menu order, the downloaded ones last, each with its price and power.
        Run("tap GUI/Panel Main Menu/buttonGarage");
        Run("tap GUI/Panel Garage/panelRotator/rotator/content/Slot0/Holder/Button");
        var seen = new System.Collections.Generic.List<string>();
        // before + 2 taps visit every car once, and the last tap wraps around, which the check on
        // Street below relies on.
        for (int i = 0; i < before + 2; i++)
        {
            var car = DriveCustomizationRoot.playerCustomization.currentCustomizableCar;
            seen.Add(car.name + " " + Find("GUI/Panel Garage/panelCarChooser/carStatsInfo/hoursePowerValue").GetComponent<Text>().text + " " + car.Price.value);
            Run("tap GUI/Panel Garage/panelCarChooser/navigationPanel/buttonNextCar");
        }
        // Cars created from the downloaded bundles are clones, so their names carry the "(Clone)"
        // suffix.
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
        // The indicator counts unread messages, and each added message puts one entry in the list
        // holder.
        Assert.Equal("2", Find(panel + "indicatorValue").GetComponent<Text>().text);
        Assert.Equal(2, Find(panel + "messagesHolder").transform.childCount);
        // Six seconds of loop time passes before the first banner is checked.
        Run("wait 6");
        Assert.Equal("Welcome back", Find(panel + "newestMessage").GetComponent<Text>().text);
        // The next banner follows once the first has faded out.
        Run("wait 6");
        Assert.Equal("Gift received", Find(panel + "newestMessage").GetComponent<Text>().text);

        // Opening the list through the fold button marks every message read, so the indicator
        // drops to 0.
        Run("tap " + panel + "guiFold/button");
        Assert.Equal("0", Find(panel + "indicatorValue").GetComponent<Text>().text);
        // Tapping the first clone's delete button removes one message, and clearMessages removes
        // the rest and shows the empty-list placeholder.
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
        // The library is registered under this name in Resources so the changer can find it when
        // it activates.
        Resources.Add("MaterialPropertyBlockLibrary", library);
        var preset = new MaterialPropertyBlockPreset();
        preset.SetColor("_Color", Color.red);
        preset.SetTexture("_MainTex", new Texture2D(2, 2) { name = "preset" });
        // The preset is stored for this material under id 7, the id each changer below selects.
        library.AddOrUpdatePropertyBlockForMaterial(material, 7, preset);

        var car = new GameObject("car");
        // The car stays inactive until the changer is fully set up, so the preset and override are
        // applied together when it turns on.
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
        // The changer's texture override replaces the preset's _MainTex, while the preset's colour
        // is kept.
        Assert.Same(decal, block.GetTexture("_MainTex"));

        // A changer without texture overrides applies the preset alone.
        var plain = new GameObject("plain");
        plain.SetActive(false);
        plain.AddComponent<MeshRenderer>().sharedMaterial = material;
        plain.AddComponent<MaterialPropertyBlockChanger>().m_presetId = 7;
        plain.SetActive(true);
        plain.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Equal(Color.red, block.GetColor("_Color"));
    }
}

public class MeshAndTextureTests : GameTest
{
    [Fact]
    public void CombinedMeshesKeepTheirColoursAndMayLackNormals()
    {
        var coloured = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, normals = new[] { Vector3.back, Vector3.back, Vector3.back },
            colors = new[] { Color.red, Color.green, Color.blue }, triangles = new[] { 0, 1, 2 } };
        var bare = new Mesh { vertices = new[] { Vector3.zero, Vector3.left, Vector3.down }, triangles = new[] { 0, 2, 1 } };
        var combined = MeshUtilities.Combine(coloured, bare);
        // Vertices from the mesh without colours are padded with default colours so the combined
        // array matches the vertex count.
        Assert.Equal(new[] { Color.red, Color.green, Color.blue, default, default, default }, combined.colors);
        // The bare mesh has no normals, so its three vertices get zero vectors.
        Assert.Equal(new[] { Vector3.back, Vector3.back, Vector3.back, Vector3.zero, Vector3.zero, Vector3.zero }, combined.normals);
        // The second mesh's indices are shifted by the first mesh's 3 vertices, so 0, 2, 1 becomes
        // 3, 5, 4 and its winding is kept.
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 4 }, combined.triangles);
    }

    [Fact]
    public void RegeneratedTexturesAndShadowMeshesReleaseTheOldOnes()
    {
        var flares = ScriptableObject.CreateInstance<JitterTextureFlares>();
        // With editMode set, each change of power rebuilds the flare texture immediately.
        flares.editMode = true;
        var mono = flares.texture;
        flares.power = 2f;
        var again = flares.texture;
        flares.monochromatic = false;
        flares.power = 3f;
        var colour = flares.texture;
        // Unity's == on a destroyed object is true against null, so this shows each earlier
        // texture was destroyed when the next one was made.
        Assert.True(mono == null && again == null);
        Assert.Same(colour, flares.texture);

        // Five hitter transforms give the shadow something to build from, and each frame rebuilds
        // its mesh.
        var shadow = new GameObject("shadow", typeof(MeshFilter)).AddComponent<CarShadow>();
        shadow.hitters = Enumerable.Range(0, 5).Select(i => new GameObject("hitter" + i).transform).ToArray();
        PlayerLoop.RunFrame();
        var first = shadow.mesh;
        PlayerLoop.RunFrame();
        // The mesh from the first frame is destroyed when the second frame replaces it, and the
        // filter shows the new one.
        Assert.True(first == null);
        Assert.Same(shadow.mesh, shadow.GetComponent<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void TheVertexColorTunerKeepsItsCopyWhenTheSourceIsCleared()
    {
        var tuner = new GameObject("tuner", typeof(MeshFilter)).AddComponent<VertexColorTuner>();
        tuner.orginalMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, colors = new[] { Color.red, Color.green, Color.blue }, triangles = new[] { 0, 1, 2 } };
        tuner.OnAwake();
        var shown = tuner.meshFilter.sharedMesh;
        // The tuner writes each source colour's grayscale into red, so vertex 1 (green) gets
        // Color.green.grayscale, checked to 4 decimals.
        Assert.Equal(Color.green.grayscale, shown.colors[1].r, 4);
        tuner.orginalMesh = null;
        // Running OnAwake again with no source keeps the copy it made earlier instead of clearing
        // the filter's mesh.
        tuner.OnAwake();
        Assert.Same(shown, tuner.meshFilter.sharedMesh);
    }

    [Fact]
    public void TheLineLinkQuadsCornersMatchTheirUVs()
    {
        new GameObject("assets").AddComponent<GlobalAssets>();
        var link = new GameObject("link", typeof(RectTransform), typeof(CanvasRenderer)).AddComponent<UILineLink>();
        var vertices = new System.Collections.Generic.List<UIVertex>();
        link.GetComponent<CanvasRenderer>().GetVertices(vertices);
        Assert.Equal(4, vertices.Count);
        // Each corner's position is its UV times 100 on x and y, so the four vertices form one
        // quad whose corners line up with their texture coordinates.
        Assert.All(vertices, v => Assert.Equal(new Vector3(v.uv0.x * 100f, v.uv0.y * 100f, 0f), v.position));
    }
}

public class ScrollRectSnapTests : GameTest
{
    // A snap rect at the origin whose options sit 200 apart from x = 100; only the first `active` are shown.
    static ScrollRectSnap Build(int active)
    {
        var snap = new GameObject("snap", typeof(RectTransform)).AddComponent<ScrollRectSnap>();
        snap.content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
        snap.content.SetParent(snap.transform, false);
        snap.movementType = ScrollRect.MovementType.Unrestricted;
        for (int i = 0; i < 3; i++)
        {
            var option = new GameObject("option" + i, typeof(RectTransform));
            option.transform.SetParent(snap.content, false);
            ((RectTransform)option.transform).anchoredPosition = new Vector2(100f + 200f * i, 0f);
            option.AddComponent<ScrollRectSnapElement>().parent = snap;
            option.SetActive(i < active);
        }
        PlayerLoop.RunFrame();
        return snap;
    }

    [Fact]
    public void DraggingAnOptionScrollsAndSnapsToTheNearestOne()
    {
        var snap = Build(3);
        // Dragging by -250 moves the content to x = -250; option 1 is the nearest, and snapping
        // sets the content to -200 so option 1 lands at 100, where option 0 began.
        UnityEngine.EventSystems.PointerInput.Drag(snap.content.GetChild(1).gameObject, new Vector2(-250f, 0f));
        Assert.Equal(1, snap.CurrOption);
        Assert.True(PlayerLoop.RunUntil(() => snap.content.anchoredPosition.x == -200f, 5f));

        // A lone option snaps back to where it started.
        snap = Build(1);
        UnityEngine.EventSystems.PointerInput.Drag(snap.content.GetChild(0).gameObject, new Vector2(-250f, 0f));
        // With only option 0 active, the content returns to x = 0.
        Assert.True(PlayerLoop.RunUntil(() => snap.content.anchoredPosition.x == 0f, 5f));
    }
}

public class CaptureScreenTests : PlayerTest
{
    [Fact]
    public void ACaptureAfterTheScreenShrankReadsTheWholeNewScreen()
    {
        var capture = new GameObject("capture", typeof(Camera)).AddComponent<CaptureScreenCamera>();
        PlayerLoop.RunFrame();
        int width = Screen.width, height = Screen.height;
        try
        {
            // The resolution is halved after the camera's first frame, so the capture must notice
            // the smaller screen instead of reusing the earlier size.
            Screen.SetResolution(width / 2, height / 2, true);
            Texture2D taken = null;
            capture.InitScreenCapture(t => taken = t);
            PlayerLoop.RunFrame();
            var target = capture.GetComponent<Camera>().targetTexture;
            Assert.Equal(new[] { width / 2, height / 2 }, new[] { taken.width, taken.height });
            // The camera's target texture is remade at the captured size, so the two sizes match.
            Assert.Equal(new[] { taken.width, taken.height }, new[] { target.width, target.height });
        }
        finally
        {
            // Restoring the resolution in finally keeps later tests on the full screen even when
            // an assertion fails.
            Screen.SetResolution(width, height, true);
        }
    }
}
