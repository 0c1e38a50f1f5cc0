/*
 * Builds the garage's objects in code: hidden plate and rim prefabs, placeholder materials and
 * icons on GlobalAssets, the cameras and dollies, the three customizable cars, and the garage
 * screen under the given garage object. The steps share static state, so their order matters.
 * BuildPrefabs makes the prefabs root and the plate container that each car's plate controller and
 * RimsContainer use, and it clears the cached rims so each build makes its own. The first car
 * builds the rims container and the other cars reuse it. BuildScreen runs after BuildCameras
 * because it reads the dollies back through CameraDollyController.instance.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using GamePlay;
using GamePlay.Customization.Containers;
using GamePlay.Customization.Controllers;
using GamePlay.Items;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using VehiclePhysics.InternalTypes;

namespace Player
{
    /// <summary>
    /// The garage's content: the cars with their parts, paints, suspension and plate, the garage
    /// cameras, and the garage screen's controls. Three cars, in menu order: "Street" (free, the new
    /// player's), "Rally" (1500 cash) and "Drift King" (3000); each has rims (prefabs copied onto the
    /// four wheels), a spoiler (three items in the scene), a body paint (five paints), a suspension
    /// geometry and a licence plate.
    /// </summary>
    public static class GarageScene
    {
        /// <summary>The rotator's options, in the order GUIGarage gives them (CustomizationType).</summary>
        public const int Slots = 5;

        /// <summary>
        /// The hidden, inactive root made by BuildPrefabs. The plate prefabs, and through
        /// RimsContainer the rim prefabs, are parented here, so nothing under it renders and no
        /// component under it gets Awake while it stays inactive.
        /// </summary>
        static Transform prefabs;
        /// <summary>
        /// The one plate container from BuildPrefabs. The same instance goes to
        /// GlobalAssets.licensePlates and to every car's CCC_LicensePlate, so a car built before
        /// BuildPrefabs would get null or the previous build's plates.
        /// </summary>
        static C_LicensePlate plates;
        /// <summary>
        /// Null until RimsContainer builds it for the first car of a build.
        /// </summary>
        static C_MonoPlayerItem rimsContainer;

        /// <summary>
        /// roots must already hold the GlobalAssets and CameraDollyController objects, which the
        /// steps below look up with Find. Every new root made here is appended to roots.
        /// </summary>
        public static void Build(List<GameObject> roots, GameObject gui, GameObject garage)
        {
            // Runs first because it sets the prefabs and plates fields that the cars read.
            BuildPrefabs(roots);
            BuildAssets(roots);
            BuildCameras(roots);
            roots.Add(BuildCars());
            // Also needs a GUIGarage on garage, which it fills with return and reset buttons.
            BuildScreen(garage);
        }

        /// <summary>
        /// The "Cars" root with the three cars, their DriveCustomizationRoot (which loads the player's
        /// choices in Awake) and the prefabs and plates they use; the race scene holds them too, and
        /// CarCacheManager copies the chosen car from them. roots must hold the scene's GlobalAssets.
        /// </summary>
        public static GameObject BuildCars(List<GameObject> roots)
        {
            // Follows the same order as Build, prefabs and plates first and then the cars that
            // point at them; no cameras or screen are built here.
            BuildPrefabs(roots);
            var cars = BuildCars();
            roots.Add(cars);
            return cars;
        }

        // ---- assets: plates, icons, paint sample ----

        static void BuildPrefabs(List<GameObject> roots)
        {
            rimsContainer = null;
            prefabs = new GameObject("Garage Prefabs").transform;
            // The root is deactivated before any child is added, so the prefabs never become
            // active in the hierarchy.
            prefabs.gameObject.SetActive(false);
            roots.Add(prefabs.gameObject);
            // When no root carries GlobalAssets, Find returns null and this line throws
            // NullReferenceException.
            var assets = roots.Find(r => r.GetComponent<GlobalAssets>() != null).GetComponent<GlobalAssets>();
            plates = ScriptableObject.CreateInstance<C_LicensePlate>();
            plates.name = "License Plates";
            plates.material = new Material((Shader)null) { name = "plate" };
            plates.textures = new[] { new Texture2D(256, 256) { name = "plates" } };
            plates.items = new List<MonoPlayerItem>();
            // One plate cell is a quarter of the atlas wide and high: column i shifts the offset by 0.25 * i.
            var mesh = new Mesh { name = "plate", uv = new[] { new Vector2(0, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0, 1), new Vector2(0.25f, 1) } };
            string[] names = { "Plate_Standard", "Plate_Euro", "Plate_Japan" };
            for (int i = 0; i < names.Length; i++)
            {
                var go = Child(prefabs, names[i]);
                // All three plates share this one mesh; only the column set below tells them
                // apart.
                go.AddComponent<MeshFilter>().sharedMesh = mesh;
                go.AddComponent<MeshRenderer>();
                var plate = go.AddComponent<LicensePlate>();
                plate.column = i;
                // The prices come to 0, 150 and 300 cash for Standard, Euro and Japan.
                plate.Price = new CashRequirement(i == 0 ? 0 : 150 * i);
                plate.isFreeItem = i == 0;
                FillLists(plate);
                plates.items.Add(plate);
            }
            // The same container is published on GlobalAssets; the cars' plate controllers take it
            // from the plates field instead.
            assets.licensePlates = plates;
        }

        static void BuildAssets(List<GameObject> roots)
        {
            // Needs the same GlobalAssets root as BuildPrefabs and throws the same way without it.
            var assets = roots.Find(r => r.GetComponent<GlobalAssets>() != null).GetComponent<GlobalAssets>();
            assets.ghostMaterial = new Material((Shader)null) { name = "ghost" };
            assets.itemIcon = Icon("item");
            assets.paintIcon = Icon("paint");
            assets.lockedIcon = Icon("locked");
            // m_defaultUICarpaintSample is non-public, so it is set by reflection. If no field of
            // that name exists, GetField returns null and SetValue throws.
            typeof(GlobalAssets).GetField("m_defaultUICarpaintSample", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(assets, new Material((Shader)null) { name = "ui carpaint sample" });
        }

        static Sprite Icon(string name)
        {
            // Each icon is a blank 64 by 64 texture with the whole rect and a centred pivot; only
            // the name tells the icons apart.
            var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // ---- cameras ----

        static void BuildCameras(List<GameObject> roots)
        {
            var main = new GameObject("Main Camera", typeof(Camera), typeof(CameraFlowController));
            // The MainCamera tag is what Camera.main looks up. The camera starts at (4, 1.5, -5),
            // the same spot as the GarageCamera dolly.
            main.tag = "MainCamera";
            main.transform.position = new Vector3(4, 1.5f, -5);
            roots.Add(main);

            var menuCamera = new GameObject("MenuCamera", typeof(MenuCameraControler));
            // The menu controller gets its world-UI camera from a child made here, not from the
            // main camera.
            menuCamera.GetComponent<MenuCameraControler>().worldUiCamera = Child(menuCamera.transform, "World UI Camera").AddComponent<Camera>();
            roots.Add(menuCamera);

            // Throws NullReferenceException when no root in roots has a CameraDollyController.
            var dollies = roots.Find(r => r.GetComponent<CameraDollyController>() != null).GetComponent<CameraDollyController>();
            dollies.GarageCamera = Dolly(dollies.transform, "GarageCamera", new Vector3(4, 1.5f, -5), new Vector3(0, 0.5f, 0));
            // The on-car dolly sits at z -3.5, closer in than the garage dolly, and aims at height
            // 0.7 instead of 0.5.
            dollies.OnCarCamera = Dolly(dollies.transform, "OnCarCamera", new Vector3(0, 1.5f, -3.5f), new Vector3(0, 0.7f, 0));
        }

        static CameraDolly Dolly(Transform parent, string name, Vector3 position, Vector3 target)
        {
            var dolly = Child(parent, name).AddComponent<CameraDolly>();
            dolly.transform.position = position;
            dolly.cameraDollProperties.target = target;
            // lookRotation is read only after position and target are assigned, so any rotation it
            // derives from them uses the values just set.
            dolly.transform.rotation = dolly.lookRotation;
            return dolly;
        }

        // ---- cars ----

        static GameObject BuildCars()
        {
            var root = new GameObject("Cars");
            var chooser = root.AddComponent<CCC_CustomizableCar>();
            chooser.autoContainer = new List<CustomizableCar>();
            chooser.anchors = new List<Transform>();
            chooser.sceneGuiAnchors = new List<SceneGuiAnchor>();
            // The chooser's own container stays empty; the cars go into autoContainer below.
            chooser.container = ScriptableObject.CreateInstance<C_MonoPlayerItem>();
            chooser.container.items = new List<MonoPlayerItem>();
            // The chooser steps in menu order (orderInMenu), which is not the order of the list.
            chooser.useReordering = true;
            // The list order is Street, Drift King, Rally, with menu orders 0, 2 and 1. The menu
            // therefore shows Street, Rally and Drift King at 0, 1500 and 3000 cash, with torque
            // 300, 380 and 450.
            chooser.autoContainer.Add(Car(root.transform, "Street", 0, 300, 0, new[] { Color.red, Color.white, Color.black, Color.blue, Color.yellow }));
            chooser.autoContainer.Add(Car(root.transform, "Drift King", 3000, 450, 2, new[] { Color.black, Color.green, Color.magenta, Color.cyan, Color.gray }));
            chooser.autoContainer.Add(Car(root.transform, "Rally", 1500, 380, 1, new[] { Color.blue, Color.white, Color.red, Color.yellow, Color.green }));
            // The root controller is pointed at the chooser only after all three cars exist.
            root.AddComponent<DriveCustomizationRoot>().customizationController = chooser;
            return root;
        }

        /// <summary>
        /// price is in cash, torque goes to peekRpmTorque and order goes to customedOrderInMenu;
        /// colors become this car's five body paints.
        /// </summary>
        static CustomizableCar Car(Transform parent, string name, int price, int torque, int order, Color[] colors)
        {
            var go = Child(parent, name);
            var car = go.AddComponent<CustomizableCar>();
            car.Price = new CashRequirement(price);
            car.customedOrderInMenu = order;
            car.peekRpmTorque = torque;
            go.AddComponent<EditItemRoot>();
            // What the race copies (InstantiatePoorCar): the vehicle of each ride mode with its
            // input and two axles of wheel colliders, and the shadows; kept out of the frames.
            var physics = Child(go.transform, "Physics");
            // The Physics child is made inactive before the vehicles are added, so their Rigidbody
            // and controllers do not simulate or wake in the garage.
            physics.SetActive(false);
            car.vehicleController = Vehicle(physics.transform, "vehicleController");
            car.vehicleControllerArcade = Vehicle(physics.transform, "vehicleControllerArcade");
            // shadowGroup is an empty child; the car only keeps a reference to it.
            car.shadowGroup = Child(physics.transform, "shadowGroup");

            var susspension = Child(go.transform, "Susspension");
            var body = Child(susspension.transform, "Body");
            // Each car gets its own empty mesh named after it, for example "Street body".
            body.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name + " body" };
            body.AddComponent<MeshRenderer>();
            var bodyMesh = body.AddComponent<PaintableMesh>();
            // The AO texture belongs to this paintable mesh, which the PaintableObject below
            // lists.
            bodyMesh.texture = new Texture2D(512, 512) { name = name + " AO" };

            // Rims: a prefab copied onto the four wheels' rim anchors.
            var rimsGo = Child(susspension.transform, "[ccc_i] Rims");
            var rims = rimsGo.AddComponent<CCC_MonoPlayerItem>();
            // With useAutoContainer false, the rims come from the shared container and not from
            // items under this object. rimsController is set only on this controller among the
            // car's parts.
            rims.useAutoContainer = false;
            rims.rimsController = true;
            rims.container = RimsContainer();
            rims.autoContainer = new List<MonoPlayerItem>();
            rims.anchors = new List<Transform>();
            // An anchor offset of (-0.9, 0.35, 1.35) gives a camera at (-0.9, 1.35, -1.15) that
            // looks at the offset itself.
            rims.sceneGuiAnchors = new List<SceneGuiAnchor> { Anchor(rimsGo.transform, new Vector3(-0.9f, 0.35f, 1.35f)) };
            var wheels = new List<WheelController>();
            foreach (var wheel in new[] { "Wheel_FrontLeft", "Wheel_FrontRight", "Wheel_RearLeft", "Wheel_RearRight" })
            {
                var w = Child(rimsGo.transform, wheel).AddComponent<WheelController>();
                // The flags come from the names: "Wheel_RearRight" gives left false and rear true.
                // The loop order FL, FR, RL, RR is what wheels[0] to wheels[3] rely on below.
                w.left = wheel.EndsWith("Left");
                w.rear = wheel.Contains("Rear");
                w.tire = Child(w.transform, "Tire").AddComponent<Tire>();
                w.rimAnchor = Child(w.transform, "Rim_Anchor").transform;
                // rims.anchors ends up holding the four rim anchors in the same wheel order.
                rims.anchors.Add(w.rimAnchor);
                wheels.Add(w);
            }

            var geometry = Child(go.transform, "Geometry").AddComponent<CC_SusspensionGeometry>();
            // gfxSuspension is the rims object, not the Susspension parent; body is the mesh child
            // inside Susspension.
            geometry.gfxSuspension = rimsGo.transform;
            geometry.body = body.transform;
            geometry.wheelController_frontLeft = wheels[0];
            geometry.wheelController_frontRight = wheels[1];
            geometry.wheelController_rearLeft = wheels[2];
            geometry.wheelController_rearRight = wheels[3];
            // Each wheel points back to the geometry, so the link runs both ways.
            foreach (var w in wheels)
                w.susspensionGeometry = geometry;
            car.susspensionGeometry = geometry;

            // Spoiler: three items in the scene, one shown at a time; the first is free.
            var spoilerGo = Child(go.transform, "[ccc_i] Spoiler");
            spoilerGo.transform.localPosition = new Vector3(0, 1f, -2f);
            var spoiler = spoilerGo.AddComponent<CCC_MonoPlayerItem>();
            // Unlike rims and plate, useAutoContainer is left at its default and the items go into
            // autoContainer; the container is created empty.
            spoiler.autoContainer = new List<MonoPlayerItem>();
            spoiler.anchors = new List<Transform>();
            spoiler.container = ScriptableObject.CreateInstance<C_MonoPlayerItem>();
            spoiler.container.items = new List<MonoPlayerItem>();
            spoiler.sceneGuiAnchors = new List<SceneGuiAnchor> { Anchor(spoilerGo.transform, new Vector3(0, 0.2f, 0)) };
            string[] spoilers = { "Spoiler_None", "Spoiler_Duckbill", "Spoiler_GT_Wing" };
            for (int i = 0; i < spoilers.Length; i++)
            {
                var item = Child(spoilerGo.transform, spoilers[i]).AddComponent<BodyKit>();
                // The spoiler prices are None 0, Duckbill 400 and GT_Wing 900.
                item.Price = new CashRequirement(new[] { 0, 400, 900 }[i]);
                item.isFreeItem = i == 0;
                spoiler.autoContainer.Add(item);
            }

            // Paint: the body's paintable mesh takes the chosen paint of this car's container.
            var paintGo = Child(go.transform, "[ccc_p] Body");
            var paint = paintGo.AddComponent<CCC_Paint>();
            // Each car gets its own paint container, for example "Street Body", holding the five
            // colors passed in.
            paint.container = PaintContainer(name + " Body", colors);
            paint.sceneGuiAnchors = new List<SceneGuiAnchor> { Anchor(paintGo.transform, new Vector3(0.9f, 0.8f, 0)) };
            var paintable = body.AddComponent<PaintableObject>();
            // The body's PaintableObject targets this paint controller, which ties the car's paint
            // choice to its body mesh.
            paintable.target = paint;
            paintable.paintableMeshes = new List<PaintableMesh> { bodyMesh };
            paintable.paintableGfxs = new List<MeshRenderer>();
            paintable.sceneGuiAnchors = new List<SceneGuiAnchor>();

            // Plate: a copy of the chosen plate of GlobalAssets' container on the plate anchor.
            var plateGo = Child(go.transform, "[ccc_i] Plate");
            var plate = plateGo.AddComponent<CCC_LicensePlate>();
            plate.useAutoContainer = false;
            // The plates field from BuildPrefabs; every car shares this one container.
            plate.container = plates;
            plate.autoContainer = new List<LicensePlate>();
            var plateAnchor = Child(go.transform, "PlateAnchor").transform;
            plateAnchor.localPosition = new Vector3(0, 0.45f, -2.2f);
            plate.anchors = new List<Transform> { plateAnchor };
            // With a zero offset, the camera sits 1 up and 2.5 back from the plate anchor and
            // looks at the anchor.
            plate.sceneGuiAnchors = new List<SceneGuiAnchor> { Anchor(plateAnchor, Vector3.zero) };

            // This runs last so each item's lists see every controller now built below it; passing
            // true also visits items under inactive children.
            foreach (var item in go.GetComponentsInChildren<MonoPlayerItem>(true))
                FillLists(item);
            return car;
        }

        static VPVehicleController Vehicle(Transform parent, string name)
        {
            var go = Child(parent, name);
            // The Rigidbody is added before the controller, so it already exists when the
            // controller is attached.
            go.AddComponent<Rigidbody>();
            var vehicle = go.AddComponent<VPVehicleController>();
            go.AddComponent<VPStandartInput_DFII>();
            // Axles go front then rear. The four colliders sit directly under the vehicle object,
            // with names like WheelCollider_FrontLeft.
            vehicle.axles = new[] { Axle(go.transform, "Front"), Axle(go.transform, "Rear") };
            return vehicle;
        }

        static VPAxle Axle(Transform vehicle, string name)
        {
            return new VPAxle
            {
                leftWheel = Child(vehicle, "WheelCollider_" + name + "Left").AddComponent<VPWheelCollider>(),
                rightWheel = Child(vehicle, "WheelCollider_" + name + "Right").AddComponent<VPWheelCollider>()
            };
        }

        static C_MonoPlayerItem RimsContainer()
        {
            // After the first car this returns the cached container, so all cars of one build
            // share the same three rim prefabs.
            if (rimsContainer != null)
                return rimsContainer;
            rimsContainer = ScriptableObject.CreateInstance<C_MonoPlayerItem>();
            rimsContainer.name = "Rims";
            rimsContainer.items = new List<MonoPlayerItem>();
            string[] names = { "Rim_Stock", "Rim_Mesh", "Rim_Deep_Dish" };
            for (int i = 0; i < names.Length; i++)
            {
                // The rim prefabs go under the inactive prefabs root, so BuildPrefabs must already
                // have run in this build.
                var rim = Child(prefabs, names[i]);
                rim.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = names[i] };
                rim.AddComponent<MeshRenderer>();
                var item = rim.AddComponent<MonoPlayerItem>();
                // The prices are 0, 300 and 600 cash for Stock, Mesh and Deep_Dish; only Stock is
                // free.
                item.Price = new CashRequirement(i * 300);
                item.isFreeItem = i == 0;
                FillLists(item);
                rimsContainer.items.Add(item);
            }
            return rimsContainer;
        }

        static C_Paint PaintContainer(string name, Color[] colors)
        {
            var container = ScriptableObject.CreateInstance<C_Paint>();
            container.name = name;
            container.containerName = name;
            container.items = new List<Paint>();
            foreach (var color in colors)
            {
                // Unity's loader makes serialized classes without running a constructor.
                var paint = (Paint)RuntimeHelpers.GetUninitializedObject(typeof(Paint));
                // The name ends with the color's ToString text, which makes each material's name
                // unique per car and color.
                var material = new Material((Shader)null) { name = name + " " + color };
                material.SetColor("_Ambient", color);
                // Each color is lerped toward white: for red, the candy color is (1, 0.2, 0.2) and
                // the reflection color is (1, 0.5, 0.5).
                material.SetColor("_CandyColor", Color.Lerp(color, Color.white, 0.2f));
                material.SetColor("_Refl", Color.Lerp(color, Color.white, 0.5f));
                paint.orginalMaterial = material;
                container.items.Add(paint);
            }
            return container;
        }

        static SceneGuiAnchor Anchor(Transform space, Vector3 position)
        {
            // The camera is placed 1 up and 2.5 back along z from position and aims at position
            // itself.
            return new SceneGuiAnchor { transform = space, position = position, cameraPosition = position + new Vector3(0, 1, -2.5f), cameraTarget = position };
        }

        /// <summary>What the editor kept up to date on every item: the controllers right below it.</summary>
        static void FillLists(MonoPlayerItem item)
        {
            // The four lists are replaced rather than merged, so this must run after the item's
            // children exist.
            item.customizationControllers = HierarchyUtilities.FindFirstChildrens<CustomizationController>(item.transform);
            item.controlContainers = HierarchyUtilities.FindFirstChildrens<CCC_MonoPlayerItem>(item.transform);
            item.paintContainers = HierarchyUtilities.FindFirstChildrens<CCC_Paint>(item.transform);
            item.carsContainers = HierarchyUtilities.FindFirstChildrens<CCC_CustomizableCar>(item.transform);
        }

        // ---- the garage screen ----

        static void BuildScreen(GameObject garage)
        {
            // garage must carry a GUIGarage; its resetButtons and returnButtons are filled below.
            var screen = garage.GetComponent<GUIGarage>();
            var returns = new List<Button>();

            // The rotator: a wheel of five slots turning about its pivot; slot i holds option i. The
            // wheel sits right of the line past which GUI_Rotator hides slots, so all five stay shown.
            var rotatorPanel = Scenes.Ui(garage, "panelRotator", "GUIPanel");
            var rotatorGo = Scenes.Ui(rotatorPanel, "rotator", "GUI_Rotator");
            var rotator = rotatorGo.GetComponent<GUI_Rotator>();
            var rotatorRect = rotatorGo.GetComponent<RectTransform>();
            rotatorRect.anchoredPosition = new Vector2(300, 0);
            rotator.root = rotatorRect;
            rotator.parent = rotatorPanel.GetComponent<RectTransform>();
            rotator.content = Scenes.Ui(rotatorGo, "content").GetComponent<RectTransform>();
            rotator.center = Scenes.Ui(rotatorPanel, "center").GetComponent<RectTransform>();
            rotator.offset = Scenes.Ui(rotatorPanel, "offset").GetComponent<RectTransform>();
            rotator.scale = Scenes.Ui(rotatorPanel, "scale").GetComponent<RectTransform>();
            rotator.zero = Scenes.Ui(rotatorPanel, "zero").GetComponent<RectTransform>();
            for (int i = 0; i < Slots; i++)
            {
                var slot = Scenes.Ui(rotator.content.gameObject, "Slot" + i, "Image");
                // Slot i sits at -72 times i degrees on a radius of 100. Slot 0 lands at (100, 0)
                // and slot 1 at about (30.9, -95.1), so the slots run clockwise.
                float angle = -i * 360f / Slots * Mathf.Deg2Rad;
                slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(100 * Mathf.Cos(angle), 100 * Mathf.Sin(angle));
                var holder = Scenes.Ui(slot, "Holder");
                var button = Scenes.Ui(holder, "Button", "Text", "GUI_RotatorButton").GetComponent<GUI_RotatorButton>();
                // order and currBtn both start at i, which ties slot i to option i.
                button.order = i;
                button.currBtn = i;
                button.rotator = rotator;
            }

            // Item navigation: previous/next of the picked part, its price and the buy button.
            var navigation = Scenes.Ui(garage, "panelItemNavigation", "GUIPanel");
            Scenes.Ui(navigation, "ButtonItemPrevious", "Button");
            Scenes.Ui(navigation, "ButtonItemNext", "Button");
            Scenes.Ui(navigation, "panelOnPossesion", "GUIPanel");
            // The price text and buy button exist only under the no-possession panel.
            var noPossession = Scenes.Ui(navigation, "panelOnNoPoseession", "GUIPanel");
            Scenes.Ui(noPossession, "TextItemPrice", "Text");
            Scenes.Ui(noPossession, "ButtonItemBuy", "Button");
            returns.Add(Scenes.Ui(navigation, "ButtonReturn", "Button").GetComponent<Button>());
            // There is only one reset button. The return buttons are collected first and set once
            // the other panels have added theirs.
            screen.resetButtons = new[] { Scenes.Ui(navigation, "ButtonReset", "Button").GetComponent<Button>() };

            Scenes.Ui(garage, "panelPerformace", "GUIPanel");
            Scenes.Ui(garage, "panelStanceWorks", "GUIStanceWorks");
            returns.Add(BuildPaint(garage));
            // Each sub-screen hands back its own return button, so returns ends up holding three.
            returns.Add(BuildCarChooser(garage));

            // Members this version's layout does not use (the chooser steps the cars): kept hidden.
            var unused = Scenes.Ui(garage, "unused");
            unused.SetActive(false);
            foreach (var name in new[] { "ButtonCarPrevious", "ButtonCarNext", "ButtonItemDefault", "ButtonItemRandom" })
                Scenes.Ui(unused, name, "Button");
            foreach (var name in new[] { "TextItemName", "TextCarName", "TextCarPrice" })
                Scenes.Ui(unused, name, "Text");
            screen.returnButtons = returns.ToArray();

            BuildOnCar(garage);
            // FindObjectOfType only sees active objects; when no touch system is found, nothing is
            // set.
            var touch = Object.FindObjectOfType<GUITouchSystem>();
            if (touch != null)
                touch.touchCamera = CameraDollyController.instance.GarageCamera;
        }

        /// <summary>The paint screen: the grid of paints, the colour sliders and the reset button.</summary>
        static Button BuildPaint(GameObject garage)
        {
            var panel = Scenes.Ui(garage, "panelCustomPaint", "GUICustomPaint");
            var grid = Scenes.Ui(panel, "Grid", "CarpaintsGrid").GetComponent<CarpaintsGrid>();
            // The grid gets six paint buttons, independent of the five paints each car has.
            for (int i = 0; i < 6; i++)
                Scenes.Ui(grid.gameObject, "Paint" + i, "Image", "Button");
            // The grid's icon, selection indicator and reset button are non-public fields, so
            // Private sets them by reflection.
            Private(grid, "m_mainIcon", Scenes.Ui(panel, "MainIcon", "Image").GetComponent<Image>());
            Private(grid, "m_selectionIndicatior", Scenes.Ui(panel, "Selection").GetComponent<RectTransform>());
            Private(grid, "m_buttonReset", Scenes.Ui(panel, "ButtonResetPaint", "Button").GetComponent<Button>());

            var hsv = Scenes.Ui(panel, "HSVController", "HSVController").GetComponent<HSVController>();
            var custom = panel.GetComponent<GUICustomPaint>();
            // The chained assignment makes the paint screen and the HSV controller hold the very
            // same slider.
            custom.SliderHUE = hsv.sliderHue = Scenes.Ui(hsv.gameObject, "sliderHue", "Slider").GetComponent<Slider>();
            custom.SliderSaturation = hsv.sliderSaturation = Scenes.Ui(hsv.gameObject, "sliderSaturation", "Slider").GetComponent<Slider>();
            custom.SliderBrightness = hsv.sliderLightness = Scenes.Ui(hsv.gameObject, "sliderLightness", "Slider").GetComponent<Slider>();
            custom.TextHUE = Scenes.Ui(hsv.gameObject, "TextHUE", "Text").GetComponent<Text>();
            custom.TextSaturation = Scenes.Ui(hsv.gameObject, "TextSaturation", "Text").GetComponent<Text>();
            custom.TextBrightness = Scenes.Ui(hsv.gameObject, "TextBrightness", "Text").GetComponent<Text>();
            // All three readouts start at "0.00".
            custom.TextHUE.text = custom.TextSaturation.text = custom.TextBrightness.text = "0.00";
            return Scenes.Ui(panel, "ButtonReturn", "Button").GetComponent<Button>();
        }

        /// <summary>The car chooser: arrows, the car's stats, the lock with its price, and the deal buttons.</summary>
        static Button BuildCarChooser(GameObject garage)
        {
            var chooser = Scenes.Ui(garage, "panelCarChooser", "GUICarChooser");
            var navigation = Scenes.Ui(chooser, "navigationPanel", "GUIPanel");
            Scenes.Ui(navigation, "buttonPreviousCar", "Button");
            Scenes.Ui(navigation, "buttonNextCar", "Button");
            var stats = Scenes.Ui(chooser, "carStatsInfo", "GUIPanel");
            Scenes.Ui(stats, "hoursePowerValue", "Text");
            Scenes.Ui(Scenes.Ui(stats, "reputationObject"), "reputationItemValue", "Text");
            Scenes.Ui(Scenes.Ui(chooser, "locker", "GUIPanel"), "priceValue", "Text");
            var bottom = Scenes.Ui(chooser, "bottomPanel", "GUIPanel");
            // The deal buttons are only created here; no listener is added to them.
            foreach (var name in new[] { "buttonBuyCar", "buttonAddCash", "tryCustomizationButton", "buttonCustomizeCar", "buttonTakePhoto" })
                Scenes.Ui(bottom, name, "Button");
            return Scenes.Ui(bottom, "ButtonReturn", "Button").GetComponent<Button>();
        }

        /// <summary>The buttons over the car, one per part or paint anchor, with the ground circle.</summary>
        static void BuildOnCar(GameObject garage)
        {
            var panel = Scenes.Ui(garage, "Panel On Car", "GUIOnCar");
            var onCar = panel.GetComponent<GUIOnCar>();
            onCar.itemOrderIndicator = Scenes.Ui(panel, "itemOrderIndicator", "CanvasRenderer").transform;
            // This is a plain GameObject, so it has a Transform rather than a RectTransform. It is
            // parented without keeping its world position.
            var circle = new GameObject("circleRenderer", typeof(MeshRenderer));
            circle.transform.SetParent(panel.transform, false);
            circle.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "circle" };
            onCar.circleRenderer = circle.GetComponent<MeshRenderer>();
            // Needs CameraDollyController.instance to hold the on-car dolly already.
            onCar.OnCarDolly = CameraDollyController.instance.OnCarCamera;
            onCar.allButtons = new List<GUI_OnCarButton>();
            // Six on-car buttons are made, all visible at start, each with its gear image and gear
            // transform.
            for (int i = 0; i < 6; i++)
            {
                var go = Scenes.Ui(panel, "OnCarButton" + i, "Image", "Button", "GUI_OnCarButton");
                var gear = Scenes.Ui(go, "Gear", "Image");
                var button = go.GetComponent<GUI_OnCarButton>();
                button.IsVisible = true;
                button.Button = go.GetComponent<Button>();
                button.GearImage = gear.GetComponent<Image>();
                button.GearTransform = gear.GetComponent<RectTransform>();
                onCar.allButtons.Add(button);
            }
        }

        static void Private(object target, string field, object value)
        {
            // GetField on the runtime type with NonPublic finds private fields declared on that
            // type but not private ones of a base class. A missing name makes GetField return
            // null, and SetValue then throws NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            // Passing false leaves the child's local position, rotation and scale at their
            // defaults relative to the parent instead of keeping its world placement.
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
