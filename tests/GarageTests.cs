/*
 * Drives the garage with Run commands (tap, set, drag, press, release, key, wait and debug). The
 * tests check the car chooser, purchases, the part, plate and paint controllers, the stance
 * sliders, the camera and the mode rotator, and that choices survive RestartProgram. Cash starts
 * at 100, so after the debug cash command purchases are checked against 100100. GarageRuleTests
 * checks the HSV conversion and ScalableParametr clamping without the scene.
 */
using System.Linq;
using GamePlay;
using GamePlay.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GarageTests : PlayerTest
{
    /// <summary>
    /// G, Chooser and Nav are path prefixes for the garage panel, its car chooser and its item
    /// navigation panel.
    /// </summary>
    const string G = "GUI/Panel Garage/";
    const string Chooser = G + "panelCarChooser/";
    const string Nav = G + "panelItemNavigation/";
    // The part buttons over the car, in the order the controllers register: rims, spoiler, plate
    // (body parts) or the body paint (paintwork).
    const string Rims = G + "Panel On Car/OnCarButton0", Spoiler = G + "Panel On Car/OnCarButton1", Plate = G + "Panel On Car/OnCarButton2";

    /// <summary>
    /// The car the garage is showing, which during a preview is a locked car rather than the owned
    /// one.
    /// </summary>
    static CustomizableCar Car { get { return DriveCustomizationRoot.playerCustomization.currentCustomizableCar; } }
    static int Cash { get { return PlayerResources.cash.value; } }
    /// <summary>The debug console's cash: 100000 more.</summary>
    const string AddCash = "debug AdCash";

    /// <summary>
    /// Taps the rotator slot numbered by the mode's enum value, so slot order must follow the enum.
    /// Fails unless the garage switched to that mode.
    /// </summary>
    static void Rotator(GUIGarage.CustomizationType option)
    {
        Run("tap " + G + "panelRotator/rotator/content/Slot" + (int)option + "/Holder/Button");
        Assert.Equal(option, GUIGarage.instance.customizationType);
    }

    /// <summary>
    /// The garage opens in body parts mode, so the rotator is only tapped for any other mode.
    /// </summary>
    static void OpenGarage(GUIGarage.CustomizationType option = GUIGarage.CustomizationType.BODY_PARTS)
    {
        Run("tap GUI/Panel Main Menu/buttonGarage");
        if (option != GUIGarage.CustomizationType.BODY_PARTS)
            Rotator(option);
    }


    [Fact]
    public void TheChooserStepsTheCarsInMenuOrderWithLockPriceReputationAndPower()
    {
        // Street is the starting owned car: 211 horsepower, no lock and no reputation line.
        OpenGarage(GUIGarage.CustomizationType.SELECTING_CAR);
        Assert.True(Shown(Chooser + "carStatsInfo"));
        Assert.False(Shown(G + "panelRotator"));
        Assert.Equal("Street", Car.name);
        Assert.Equal("211", Text(Chooser + "carStatsInfo/hoursePowerValue"));
        Assert.False(Shown(Chooser + "locker"));
        Assert.False(Shown(Chooser + "carStatsInfo/reputationObject"));

        // The list holds Street, Drift King, Rally; their menu order is Street, Rally, Drift King.
        var expected = new[] { ("Rally", "1500", "267", "+1"), ("Drift King", "3000", "316", "+3") };
        // Each next step previews a locked car. Its model is shown, the lock carries its price,
        // and buying, not customizing, is offered.
        foreach (var (name, price, power, reputation) in expected)
        {
            Run("tap " + Chooser + "navigationPanel/buttonNextCar");
            Assert.Equal(name, Car.name);
            Assert.True(Shown("Cars/" + name));
            Assert.True(Shown(Chooser + "locker"));
            Assert.Equal(price, Text(Chooser + "locker/priceValue"));
            Assert.Equal(power, Text(Chooser + "carStatsInfo/hoursePowerValue"));
            Assert.Equal(reputation, Text(Chooser + "carStatsInfo/reputationObject/reputationItemValue"));
            Assert.True(Shown(Chooser + "bottomPanel/buttonBuyCar"));
            Assert.False(Shown(Chooser + "bottomPanel/buttonCustomizeCar"));
        }
        // A third step wraps round to the owned Street, which offers customizing. Stepping back
        // from it wraps to the last car, Drift King.
        Run("tap " + Chooser + "navigationPanel/buttonNextCar");
        Assert.Equal("Street", Car.name);
        Assert.True(Shown(Chooser + "bottomPanel/buttonCustomizeCar"));
        Run("tap " + Chooser + "navigationPanel/buttonPreviousCar");
        Assert.Equal("Drift King", Car.name);

        // A locked car is only previewed: leaving the garage brings back the player's car.
        Run("tap GUI/Panel Back/button");
        Assert.Equal("Street", Car.name);
        Assert.False(Shown("Cars/Drift King"));
    }

    [Fact]
    public void BuyingACarTakesItsPriceOrOpensNoCashWhichLeadsToTheShop()
    {
        // Rally costs 1500 against 100 cash, so the No Cash popup opens and neither cash nor
        // ownership changes. Its shop button leaves the garage for the shop.
        OpenGarage(GUIGarage.CustomizationType.SELECTING_CAR);
        Run("tap " + Chooser + "navigationPanel/buttonNextCar");
        Run("tap " + Chooser + "bottomPanel/buttonBuyCar");
        Assert.True(Shown("GUI/Panel Pop Up/Panel No Cash"));
        Assert.False(Car.possession);
        Assert.Equal(100, Cash);
        Run("tap GUI/Panel Pop Up/Panel No Cash/shopButton");
        Assert.Equal(GUIManager.GUIstate.Shop, GUIManager.instance.State);
        Assert.True(Shown("GUI/Panel Shop"));
        Assert.False(Shown("GUI/Panel Garage"));

        // The debug cash is added in the shop. Escape returns to the garage, which is switched
        // back to the chooser before Rally is bought.
        Run(AddCash);
        int reputation = PlayerResources.Reputation.FromItems.value;
        Run("key Escape");
        Assert.True(Shown("GUI/Panel Garage"));
        Rotator(GUIGarage.CustomizationType.SELECTING_CAR);
        Run("tap " + Chooser + "navigationPanel/buttonNextCar");
        Run("tap " + Chooser + "bottomPanel/buttonBuyCar");
        Assert.Equal("Rally", Car.name);
        Assert.True(Car.possession);
        // 100 + 100000 − 1500 = 98600, both in the player's cash and on the main bar. Rally's +1
        // reputation is added to the reputation from items.
        Assert.Equal(100100 - 1500, Cash);
        Assert.Equal("98600", Text("GUI/Panel Main Bar/textCash"));
        Assert.Equal(reputation + 1, PlayerResources.Reputation.FromItems.value);
        Assert.False(Shown(Chooser + "locker"));
        Assert.False(Shown(Chooser + "bottomPanel/buttonBuyCar"));

        // The chosen owned car is kept, in the garage and after a restart.
        Run("tap " + Chooser + "bottomPanel/buttonCustomizeCar");
        Assert.Equal(GUIGarage.CustomizationType.BODY_PARTS, GUIGarage.instance.customizationType);
        Run("tap GUI/Panel Back/button");
        RestartProgram();
        Assert.Equal("Rally", Car.name);
        Assert.True(Car.possession);
        Assert.Equal(100100 - 1500, Cash);
    }

    [Fact]
    public void PartButtonsPickAControllerWhoseItemsStepAndAreBoughtForCash()
    {
        OpenGarage();
        // The spoiler button hides the rotator and opens the item navigation on the owned default
        // spoiler, with the spoiler controller as the one being edited.
        Assert.True(Shown(G + "panelRotator"));
        Run("tap " + Spoiler);
        Assert.True(Shown(Nav + "panelOnPossesion"));
        Assert.False(Shown(G + "panelRotator"));
        Assert.Equal("[ccc_i] Spoiler", GUIGarage.instance.carEditRoot.currentEdited_MPI.name);

        // One step shows the Duckbill in place of the None spoiler, as an unowned item priced at
        // 400. Buying it takes the 400 and adds one reputation.
        Run("tap " + Nav + "ButtonItemNext");
        Assert.True(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_Duckbill"));
        Assert.False(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_None"));
        Assert.True(Shown(Nav + "panelOnNoPoseession"));
        Assert.Equal(" – $400", Text(Nav + "panelOnNoPoseession/TextItemPrice"));
        Run(AddCash);
        int reputation = PlayerResources.Reputation.FromItems.value;
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        Assert.Equal(100100 - 400, Cash);
        Assert.True(Shown(Nav + "panelOnPossesion"));
        Assert.Equal(reputation + 1, PlayerResources.Reputation.FromItems.value);

        // Rims are prefabs: each step puts a copy of the next one on all four wheels.
        Run("tap " + Nav + "ButtonReturn");
        Run("tap " + Rims);
        // Stepping back from the current rim lands on the Deep Dish. Each wheel's anchor then
        // holds exactly one child named Rim_Deep_Dish, so the previous copy is gone and the new
        // one keeps the prefab's name; its price reads 600.
        Run("tap " + Nav + "ButtonItemPrevious");
        foreach (var wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
            Assert.Equal(new[] { "Rim_Deep_Dish" }, Find("Cars/Street/Susspension/[ccc_i] Rims/Wheel_" + wheel + "/Rim_Anchor").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(" – $600", Text(Nav + "panelOnNoPoseession/TextItemPrice"));
    }

    [Fact]
    public void ThePaintGridPicksAPaintAndTheSlidersShiftItsColourOnTheBody()
    {
        // In paintwork mode the first car button is the body paint. The grid shows Paint4 but no
        // Paint5, and the body starts red.
        OpenGarage(GUIGarage.CustomizationType.PAINTWORK);
        Run("tap " + Rims);
        Assert.True(Shown(G + "panelCustomPaint/Grid/Paint4"));
        Assert.False(Shown(G + "panelCustomPaint/Grid/Paint5"));
        var body = Find("Cars/Street/Susspension/Body").GetComponent<MeshRenderer>();
        Assert.Equal(Color.red, body.sharedMaterial.GetColor("_Ambient"));

        // Paint3 sets the paint id to 3 and turns the body blue.
        Run("tap " + G + "panelCustomPaint/Grid/Paint3");
        Assert.Equal(3, GUIGarage.instance.carEditRoot.currentEdited_MPP.preffId);
        Assert.Equal(Color.blue, body.sharedMaterial.GetColor("_Ambient"));
        // Half a turn of hue makes blue yellow, on the body and in the paint's offsets.
        Run("set " + G + "panelCustomPaint/HSVController/sliderHue 0.5");
        // Blue sits at a hue of 240 degrees, and the slider's 0.5 is 180 degrees, shown as 180.00.
        // 240 + 180 wraps to 60, which is yellow, (1, 1, 0).
        var yellow = body.sharedMaterial.GetColor("_Ambient");
        Assert.Equal(1f, yellow.r, 3);
        Assert.Equal(1f, yellow.g, 3);
        Assert.Equal(0f, yellow.b, 3);
        Assert.Equal("180.00", Text(G + "panelCustomPaint/HSVController/TextHUE"));
        // A lightness offset of −0.25 takes the yellow's red channel from 1 to about 0.5.
        Run("set " + G + "panelCustomPaint/HSVController/sliderLightness -0.25");
        Assert.Equal(0.5f, body.sharedMaterial.GetColor("_Ambient").r, 2);

        // The reset brings back the paint's own blue and puts the hue slider at 0, and a restart
        // keeps that.
        Run("tap " + G + "panelCustomPaint/ButtonResetPaint");
        Assert.Equal(Color.blue, body.sharedMaterial.GetColor("_Ambient"));
        Assert.Equal(0f, Find(G + "panelCustomPaint/HSVController/sliderHue").GetComponent<Slider>().value);
        // The reset is kept.
        RestartProgram();
        OpenGarage(GUIGarage.CustomizationType.PAINTWORK);
        Assert.Equal(Color.blue, Find("Cars/Street/Susspension/Body").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Ambient"));
    }

    [Fact]
    public void StanceSlidersSetTyresRimsCamberAndHeightAndTheValuesAreKept()
    {
        // Each slider's effect is read from the suspension geometry. Full tyre width gives the
        // rear tyre a z scale of 0.4 × 1.1 = 0.44, full height lifts the body by 0.05, and a
        // larger rim diameter enlarges the rim anchor.
        OpenGarage(GUIGarage.CustomizationType.STANCE_WORK);
        var geometry = Find("Cars/Street/Geometry").GetComponent<CC_SusspensionGeometry>();
        var rearTire = geometry.wheelController_rearLeft.tire.transform;
        var frontLeft = geometry.wheelController_frontLeft.transform;
        float bodyY = geometry.body.localPosition.y, rimScale = geometry.wheelController_rearLeft.rimAnchor.localScale.x;

        Run("set " + G + "panelStanceWorks/sliderTireWidth 1");
        Assert.Equal(0.4f * 1.1f, rearTire.localScale.z, 4);
        Run("set " + G + "panelStanceWorks/sliderSusspensionHeight 1");
        Assert.Equal(bodyY + 0.05f, geometry.body.localPosition.y, 3);
        Run("set " + G + "panelStanceWorks/sliderRimDiemeter 2.5");
        Assert.True(geometry.wheelController_rearLeft.rimAnchor.localScale.x > rimScale);
        Run("set " + G + "panelStanceWorks/sliderNegativeCamber 0.5");
        Run("set " + G + "panelStanceWorks/sliderNegativeCamberBalance 1");
        // Balance 1 leaves the rear straight and gives the front the whole camber (half of 30 degrees).
        Assert.Equal(345f, frontLeft.localEulerAngles.z, 2);
        Assert.Equal(0f, geometry.wheelController_rearLeft.transform.localEulerAngles.z, 2);

        // The six uniform values must match exactly after leaving and a restart. The tyre width
        // slider and the tyre's scale must also follow the loaded value.
        var kept = Stance();
        Run("tap GUI/Panel Back/button");
        RestartProgram();
        OpenGarage(GUIGarage.CustomizationType.STANCE_WORK);
        Assert.Equal(kept, Stance());
        Assert.Equal(1f, Find(G + "panelStanceWorks/sliderTireWidth").GetComponent<Slider>().value);
        Assert.Equal(0.4f * 1.1f, Find("Cars/Street/Geometry").GetComponent<CC_SusspensionGeometry>().wheelController_rearLeft.tire.transform.localScale.z, 4);
    }

    /// <summary>
    /// Reads the six stance parameters in a fixed order, so two reads can be compared element by
    /// element.
    /// </summary>
    static float[] Stance()
    {
        var p = Find("Cars/Street/Geometry").GetComponent<CC_SusspensionGeometry>().parametrs;
        return new[] { p.tireWidth, p.tireDiemeter, p.rimDiemeter, p.negativeCamber, p.negativeCamberBalance, p.susspensionHeight }.Select(x => x.uniformValue).ToArray();
    }

    [Fact]
    public void ThePlateControllerPicksACellOfThePlateAtlas()
    {
        OpenGarage();
        // The plate button edits the controller named CCC_LP. Two steps reach Plate_Japan, which
        // replaces the plate under the anchor rather than joining it.
        Run("tap " + Plate);
        Assert.Equal("CCC_LP", ((CollectionCustomizationController)GUIGarage.instance.carEditRoot.currentEdited_MPI).controllerPreffName);
        Run("tap " + Nav + "ButtonItemNext");
        Run("tap " + Nav + "ButtonItemNext");
        var plate = Find("Cars/Street/PlateAnchor/Plate_Japan");
        Assert.Single(Find("Cars/Street/PlateAnchor").transform.Cast<Transform>());
        // Column 2 of an atlas whose cells are a quarter wide.
        Assert.Equal(new Vector2(0.5f, 0), plate.GetComponent<MeshRenderer>().sharedMaterial.GetTextureOffset("_MainTex"));
        // The plate costs 300, and once bought the plate object itself is marked as owned.
        Run(AddCash);
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        Assert.Equal(100100 - 300, Cash);
        Assert.True(plate.GetComponent<LicensePlate>().possession);
    }

    [Fact]
    public void SetAndGroupingSetByDefaultPickTheDefaultPartOnceAndAMissingAutoItemIsPassedOver()
    {
        OpenGarage();
        var spoiler = Find("Cars/Street/[ccc_i] Spoiler").GetComponent<CCC_MonoPlayerItem>();
        // Each block first moves away with an explicit id and resets the counter. Set() and
        // GroupingSet() without an id both return to id 0 and raise OnChange exactly once.
        int changes = 0;
        spoiler.OnChange += item => changes++;
        spoiler.Set(1);
        changes = 0;
        spoiler.Set();
        Assert.Equal((0, 1), (spoiler.preffId, changes));
        spoiler.GroupingSet(1);
        changes = 0;
        spoiler.GroupingSet();
        Assert.Equal((0, 1), (spoiler.preffId, changes));
        Assert.True(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_None"));

        // A missing entry before the chosen one: the chosen item is still the one shown.
        spoiler.autoContainer.Insert(0, null);
        // After the null goes in at the front, entry 2 is the Duckbill, which entry 1 held before.
        // The index therefore counts the null, and the GT wing, now entry 3, stays hidden.
        spoiler.Set(2);
        Assert.True(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_Duckbill"));
        Assert.False(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_GT_Wing"));
    }

    [Fact]
    public void SavePlayerWritesTheSetupAndTheFactoryLoadsTheGivenSource()
    {
        // SavePlayer writes the changed saturation offset of the car's paint, and the restart
        // reads it back.
        Car.editItemRoot.ccc_paintAllItemList.Single().actual.paintCustomization.ambientColor.Offset_S = -0.5f;
        LoadSaveController.SavePlayer();
        RestartProgram();
        Assert.Equal(-0.5f, Car.editItemRoot.ccc_paintAllItemList.Single().actual.paintCustomization.ambientColor.Offset_S);

        // The factory (a copy of the cars, with keys of its own) loads what a source holds.
        var factory = DriveCustomizationRoot.factory;
        var tire = factory.currentCustomizableCar.susspensionGeometry.parametrs.tireDiemeter;
        var source = new SourcePreff();
        // The tyre diameter is set to 0.75 and saved while the current process points at the
        // source, then the process is cleared. After the value is changed to 0.25, loading the
        // source into the factory is expected to bring 0.75 back.
        tire._uniform = 0.75f;
        LoadSaveController.currentProcess = new LoadSaveController.CurrentProcess { sourcePreffTarget = source };
        factory.customizationController.Save(string.Empty);
        LoadSaveController.currentProcess = null;
        tire._uniform = 0.25f;
        LoadSaveController.LoadToFactory(source);
        Assert.Equal(0.75f, tire.uniformValue);
    }

    [Fact]
    public void APaintControllerWithSamplesOfItsOwnKeepsTheirColoursApartFromTheSharedPaints()
    {
        // The copy loads under the key "copy", picks paint 2 and changes its saturation offset.
        // After a restart it gets both back, while the shared container's paint 2 keeps an offset
        // of 0, so the copy's colours are stored apart.
        var copy = PaintCopy();
        copy.Load("copy");
        copy.Set(2);
        copy.actual.paintCustomization.ambientColor.Offset_S = -0.5f;
        copy.Save(null);
        RestartProgram();
        copy = PaintCopy();
        copy.Load("copy");
        Assert.Equal(2, copy.preffId);
        Assert.Equal(-0.5f, copy.actual.paintCustomization.ambientColor.Offset_S);
        Assert.Equal(0f, copy.container.items[2].paintCustomization.ambientColor.Offset_S);
    }

    /// <summary>A second controller of the Street's body paints, with its own sample id.</summary>
    static CCC_Paint PaintCopy()
    {
        // The copy shares the car's paint container; only its samples id, "1", sets it apart.
        var copy = new GameObject("Paint copy").AddComponent<CCC_Paint>();
        copy.container = Car.editItemRoot.ccc_paintAllItemList.Single().container;
        copy.uniqueSamplesId = "1";
        return copy;
    }

    [Fact]
    public void SwitchingToNoVinylClearsTheVinylOnTheBody()
    {
        // Entry 0 is a vinyl with no pairs, and entry 1 pairs the body's own texture with a 64 ×
        // 64 stripes texture. Assigning 1 puts the stripes in the body's _VinylTex, and assigning
        // 0 empties it again.
        var container = Car.editItemRoot.ccc_paintAllItemList.Single().container;
        var body = Find("Cars/Street/Susspension/Body");
        var stripes = new Texture2D(64, 64) { name = "stripes" };
        var pair = new VinylPair { aoTex = body.GetComponent<PaintableMesh>().texture, vinylTex = stripes };
        container.vinyls.items = new System.Collections.Generic.List<Vinyl> { new Vinyl(), new Vinyl { pairs_tex_vinyl = { pair } } };
        container.AsignVinyl(1);
        Assert.Equal(stripes, body.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_VinylTex"));
        container.AsignVinyl(0);
        Assert.Null(body.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_VinylTex"));
    }

    [Fact]
    public void TheSetupIsKeptAfterARestartAndTryingARandomOneIsUndoneOnLeaving()
    {
        // With the debug cash, the Duckbill spoiler and the next plate, the Euro, are bought.
        // Paint 2 with saturation −0.5 and a tyre diameter of 0.75 are set, and AssertSetup checks
        // all of these after the restart.
        Run(AddCash);
        OpenGarage();
        Run("tap " + Spoiler);
        Run("tap " + Nav + "ButtonItemNext");
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        Run("tap " + Nav + "ButtonReturn");
        Run("tap " + Plate);
        Run("tap " + Nav + "ButtonItemNext");
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        Run("tap " + Nav + "ButtonReturn");
        Rotator(GUIGarage.CustomizationType.PAINTWORK);
        Run("tap " + Rims);
        Run("tap " + G + "panelCustomPaint/Grid/Paint2");
        Run("set " + G + "panelCustomPaint/HSVController/sliderSaturation -0.5");
        Run("tap " + G + "panelCustomPaint/ButtonReturn");
        Rotator(GUIGarage.CustomizationType.STANCE_WORK);
        Run("set " + G + "panelStanceWorks/sliderTireDiemeter 0.75");
        Run("tap GUI/Panel Back/button");

        RestartProgram();
        AssertSetup();

        // The try button gives a locked car a random setup; leaving brings back the player's own.
        OpenGarage(GUIGarage.CustomizationType.SELECTING_CAR);
        Run("tap " + Chooser + "navigationPanel/buttonNextCar");
        // A fixed seed makes the random setup repeatable. The check only asks that some Rally
        // controller, part or paint, left its default id 0.
        Random.InitState(5);
        Run("tap " + Chooser + "bottomPanel/tryCustomizationButton");
        var rally = Car.editItemRoot;
        Assert.NotEqual(0, rally.ccc_monoPlayerItemList.Sum(c => c.preffId) + rally.ccc_paintAllItemList.Sum(c => c.preffId));
        // Leaving must bring back the Street's own setup, and a further restart must not bring
        // back the random one.
        Run("tap GUI/Panel Back/button");
        AssertSetup();
        RestartProgram();
        AssertSetup();
    }

    /// <summary>
    /// The setup built earlier in the test: Street with the Duckbill spoiler, the Euro plate, paint
    /// 2 at saturation −0.5 and a tyre diameter of 0.75.
    /// </summary>
    static void AssertSetup()
    {
        Assert.Equal("Street", Car.name);
        Assert.True(Shown("Cars/Street/[ccc_i] Spoiler/Spoiler_Duckbill"));
        Assert.True(Shown("Cars/Street/PlateAnchor/Plate_Euro"));
        var paint = Car.editItemRoot.ccc_paintAllItemList.Single();
        Assert.Equal(2, paint.preffId);
        Assert.Equal(-0.5f, paint.actual.paintCustomization.ambientColor.Offset_S);
        Assert.Equal(0.75f, Find("Cars/Street/Geometry").GetComponent<CC_SusspensionGeometry>().parametrs.tireDiemeter.uniformValue);
    }

    [Fact]
    public void DraggingOrbitsAndPinchingZoomsTheGarageCameraAndTheRotatorSwitchesModes()
    {
        OpenGarage();
        // After a second and a half the main camera sits on the garage dolly.
        Run("wait 1.5");
        var dolly = CameraDollyController.instance.GarageCamera.transform;
        var target = CameraDollyController.instance.GarageCamera.cameraDollProperties.target;
        Assert.Equal(0f, (Camera.main.transform.position - dolly.position).magnitude, 3);
        Vector3 start = dolly.position;
        float distance = (start - target).magnitude;

        // A 60 pixel sideways drag on the touch panel orbits. The dolly moves more than 0.5 but
        // keeps its distance from the target, and the main camera follows it.
        Run("drag GUI/Panel Touch 60 0");
        Assert.True((dolly.position - start).magnitude > 0.5f);
        Assert.Equal(distance, (dolly.position - target).magnitude, 3);
        Assert.Equal(0f, (Camera.main.transform.position - dolly.position).magnitude, 3);

        var ts = GUITouchSystem.instance;
        // Two fingers 100 apart; the second moves to x, both are held half a second and lifted.
        void Pinch(float x)
        {
            var first = new PointerEventData(EventSystem.current) { pointerId = 0, position = new Vector2(100, 100) };
            var second = new PointerEventData(EventSystem.current) { pointerId = 1, position = new Vector2(200, 100) };
            ts.OnPointerDown(first);
            ts.OnPointerDown(second);
            second.position = new Vector2(x, 100);
            ts.OnDrag(second);
            PlayerLoop.Run(0.5f);
            ts.OnPointerUp(second);
            ts.OnPointerUp(first);
        }
        // Fingers held still after a small spread zoom by that spread only.
        Pinch(210);
        // Spreading the fingers from 100 to 110 pixels brings the dolly between 0.05 and 0.3
        // closer. A half second then passes before the next pinch.
        Assert.InRange(distance - (dolly.position - target).magnitude, 0.05f, 0.3f);
        PlayerLoop.Run(0.5f);

        // A spread to 200 pixels zooms further: at least 0.3 inside the starting distance, but no
        // closer than 0.1 below the touch system's minZoom.
        Pinch(300);
        float zoomed = (dolly.position - target).magnitude;
        Assert.InRange(zoomed, ts.minZoom - 0.1f, distance - 0.3f);

        // Performance mode shows its panel and hides the on-car buttons.
        Rotator(GUIGarage.CustomizationType.PERFORMACE);
        Assert.True(Shown(G + "panelPerformace"));
        Assert.False(Shown(G + "Panel On Car"));
        // A stance panel without a tyre width slider still sets the others.
        GUIStanceWorks.instance.sliderTireWidth = null;
        Rotator(GUIGarage.CustomizationType.STANCE_WORK);
        Assert.True(Shown(G + "panelStanceWorks"));
        var geometry = Find("Cars/Street/Geometry").GetComponent<CC_SusspensionGeometry>();
        Assert.NotEqual(0f, geometry.parametrs.tireDiemeter.uniformValue);
        Assert.Equal(geometry.parametrs.tireDiemeter.uniformValue, GUIStanceWorks.instance.sliderTireDiemeter.value);
        Assert.False(Shown(G + "panelPerformace"));
        // Body parts mode shows the plate button. Paintwork shows the first button, the body
        // paint, but not the spoiler's.
        Rotator(GUIGarage.CustomizationType.BODY_PARTS);
        Assert.True(Shown(Plate));
        Assert.False(Shown(G + "panelStanceWorks"));
        Rotator(GUIGarage.CustomizationType.PAINTWORK);
        Assert.True(Shown(Rims));
        Assert.False(Shown(Spoiler));

        // A tap on the current option, then a turn of the wheel by one slot, switches the mode.
        Rotator(GUIGarage.CustomizationType.PAINTWORK);
        string slot = G + "panelRotator/rotator/content/Slot2/Holder/Button";
        // The press, drag and release all go to the Slot2 button, and afterwards performance mode
        // is chosen and its panel shown.
        Run("press " + slot);
        Run("drag " + slot + " -69.1 95.1");
        Run("release " + slot);
        Assert.Equal(GUIGarage.CustomizationType.PERFORMACE, GUIGarage.instance.customizationType);
        Assert.True(Shown(G + "panelPerformace"));
    }

    [Fact]
    public void CarButtonsOutsideTheChooserStepTheCarAndTheChooserShowsItsLock()
    {
        OpenGarage(GUIGarage.CustomizationType.PERFORMACE);
        // The next-car button is invoked directly in performance mode, and Rally comes up.
        // activeSelf checks only the unowned panel's own flag, whatever its parents show, and the
        // chooser then shows Rally's lock, price 1500 and buy button.
        GUIGarage.instance.ButtonCarNext.onClick.Invoke();
        Assert.Equal("Rally", Car.name);
        Assert.True(Find(Nav + "panelOnNoPoseession").activeSelf);
        Rotator(GUIGarage.CustomizationType.SELECTING_CAR);
        Assert.True(Shown(Chooser + "locker"));
        Assert.Equal("1500", Text(Chooser + "locker/priceValue"));
        Assert.True(Shown(Chooser + "bottomPanel/buttonBuyCar"));
    }

    [Fact]
    public void APaintMarkerAfterALockedPartIsPlainAndShowsItsGearWhenPicked()
    {
        OpenGarage();
        // A locked rim is chosen first, then the garage switches to paintwork without the rotator
        // tap. After a second, tapping the same marker shows its gear and selects it.
        Run("tap " + Rims);
        Run("tap " + Nav + "ButtonItemPrevious");
        var marker = Find(Rims).GetComponent<GUI_OnCarButton>();
        GUIGarage.instance.SetCustomizationAndRotator(GUIGarage.CustomizationType.PAINTWORK);
        Run("wait 1");
        Run("tap " + Rims);
        Assert.True(marker.GearImage.enabled);
        Assert.True(marker.IsSelected);
    }

    [Fact]
    public void RotatorSlotsWithoutAShownButtonAreLeftOut()
    {
        OpenGarage();
        var rotator = GUIGarage.instance.rotator;
        // A slot whose holder and label carry no button, and a copy of a slot with its holder hidden.
        var noButton = new GameObject("NoButton", typeof(RectTransform)).transform;
        noButton.SetParent(rotator.content, false);
        var holder = new GameObject("Holder", typeof(RectTransform)).transform;
        holder.SetParent(noButton, false);
        new GameObject("Label", typeof(RectTransform)).transform.SetParent(holder, false);
        noButton.SetSiblingIndex(1);
        var hidden = Object.Instantiate(Find(G + "panelRotator/rotator/content/Slot4"), rotator.content);
        hidden.transform.GetChild(0).gameObject.SetActive(false);
        hidden.transform.SetSiblingIndex(2);

        // Rebuilt from the same terms, the rotator keeps five buttons, so both added slots are
        // left out. The last button is the original Slot4's, not the copy's.
        rotator.Inicialize(rotator.terms);
        Assert.Equal(5, rotator.rotatorButtons.Length);
        Assert.Equal(Find(G + "panelRotator/rotator/content/Slot4/Holder/Button").GetComponent<GUI_RotatorButton>(), rotator.rotatorButtons[4]);
        // After resetting to slot 1, tapping Slot3's button chooses performance mode.
        rotator.Reset(1);
        Run("tap " + G + "panelRotator/rotator/content/Slot3/Holder/Button");
        Assert.Equal(GUIGarage.CustomizationType.PERFORMACE, GUIGarage.instance.customizationType);
    }

    [Fact]
    public void OnlyOwnedChoicesAreSavedAndSavesDuringALoadAreDropped()
    {
        OpenGarage();
        Run("tap " + Spoiler);
        var spoiler = (CollectionCustomizationController)GUIGarage.instance.carEditRoot.currentEdited_MPI;
        // The spoiler's choice is stored under this key, and its items' ownership under the key
        // plus a dot and the item name.
        string key = spoiler.lastUsedFullPath;
        // Stepping to the unowned Duckbill changes the id to 1 but saves neither the id nor
        // ownership; buying saves both.
        Run("tap " + Nav + "ButtonItemNext");
        Assert.Equal(1, spoiler.preffId);
        Assert.NotEqual(1, LoadSaveController.GetInt(key, -1));
        Assert.False(LoadSaveController.GetPossesion(key + ".Spoiler_Duckbill", false));
        Run(AddCash);
        Run("tap " + Nav + "panelOnNoPoseession/ButtonItemBuy");
        Assert.Equal(1, LoadSaveController.GetInt(key, -1));
        Assert.True(LoadSaveController.GetPossesion(key + ".Spoiler_Duckbill", false));

        // An item saves its controllers only while owned.
        var drift = Find("Cars").GetComponent<GamePlay.Customization.Controllers.CCC_CustomizableCar>().autoContainer[1];
        drift.possession = false;
        drift.Save(".X");
        Assert.False(PlayerPrefs.HasKey(".X.Drift King.CSGeometry.tireWidth"));
        Assert.True(PlayerPrefs.HasKey(".X.Drift King"));
        drift.possession = true;
        drift.Save(".X");
        Assert.True(PlayerPrefs.HasKey(".X.Drift King.CSGeometry.tireWidth"));

        // While the controller is loading, a save of id 2 is dropped and the stored 1 stays. Once
        // loaded, the same save stores 2.
        spoiler.loadState = LoadState.LOADING;
        spoiler.preffId = 2;
        spoiler.Save(null);
        Assert.Equal(1, LoadSaveController.GetInt(key, -1));
        spoiler.loadState = LoadState.LOADED;
        spoiler.Save(null);
        Assert.Equal(2, LoadSaveController.GetInt(key, -1));
    }
}

public class GarageRuleTests : GameTest
{
    [Fact]
    public void HsvRoundTripsAndAWholeTurnOfHueKeepsTheColour()
    {
        // Each colour goes to HSV and back within two decimals, including grey and black, whose
        // hue is undefined.
        foreach (var color in new[] { Color.red, new Color(0.2f, 0.6f, 0.3f), new Color(0.9f, 0.8f, 0.1f), new Color(0.5f, 0.5f, 0.5f), Color.black })
        {
            var back = HSV.Convert(HSV.Convert(color));
            Assert.Equal(color.r, back.r, 2);
            Assert.Equal(color.g, back.g, 2);
            Assert.Equal(color.b, back.b, 2);
        }
        var property = new HSVOffsetProperty(new Color(0.2f, 0.6f, 0.3f));
        // An offset of one whole turn leaves the green at 0.6. A saturation offset of −2 is
        // clamped to 0 and marks the property dirty.
        property.Offset_H = 1;
        Assert.Equal(0.6f, property.currentColor.g, 2);
        property.Offset_S = -2;
        Assert.Equal(0f, property.hsv.s);
        Assert.True(property.dirty);
    }

    [Fact]
    public void ScalableParametrClampsItsUniformValueToZeroOne()
    {
        // A range of 10 to 20 with a start of 1.5, which is clamped to a uniform value of 1.
        var p = new ScalableParametr("p", 10, 20, 1.5f);
        Assert.Equal(1f, p.uniformValue);
        // A uniform value of 0.25 gives 10 + 0.25 × (20 − 10) = 12.5, and −3 is clamped to 0,
        // giving 10.
        p.uniformValue = 0.25f;
        Assert.Equal(12.5f, p.value);
        p.uniformValue = -3;
        Assert.Equal(10f, p.value);
        // ChangeValue(4) gives a uniform value of 0.4, and ChangeValue(100) is clamped to 1. That
        // last value is what the key ".p" ends up holding.
        p.ChangeValue(4);
        Assert.Equal(0.4f, p.uniformValue, 4);
        p.ChangeValue(100);
        Assert.Equal(1f, p.uniformValue);
        Assert.Equal(1f, PlayerPrefs.GetFloat(".p", 0));
    }
}
