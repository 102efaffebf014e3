/*
 * Lays out, in code, the first scene and the prefabs the game instantiates, setting fields as the
 * inspector would. Start resets the engine, registers Build as the builder of scene 0, builds it
 * and runs two frames. Build makes the ground and the NetworkCare object, then registers the
 * prefabs with Resources, then makes the lobby, customiser, menus and world. Small helpers (Make,
 * Box, Outlined, Loose, Viewed, Door) create an object and attach the usual components, and Set
 * writes private serialized fields by reflection. Three layer numbers keep ground, snap points and
 * the player apart in raycast masks.
 */
using System.Collections.Generic;
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xamin;

/// <summary>
/// Does the engine's part: lays out scene 0 and the prefabs in code, with the fields wired as the
/// inspector would. The player spawns at the origin facing north (+z).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Used both as object layers and as bit masks: 1 &lt;&lt; GroundLayer is 64 for ground
    /// raycasts, and 1 &lt;&lt; SnapLayer is 128 for snap points.
    /// </summary>
    public const int GroundLayer = 6, SnapLayer = 7, PlayerLayer = 8;
    /// <summary>
    /// Mask 1 covers only layer 0, so raycasts using it hit objects left on the default layer and
    /// miss the ground (6), snap points (7) and the player (8).
    /// </summary>
    const int DefaultMask = 1;

    /// <summary>A fresh start: builds scene 0, registers it for LoadScene(0) and runs two frames.</summary>
    public static void Start(string dataPath = null)
    {
        Engine.Reset();
        // The data path is changed only when a value is given.
        if (dataPath != null) Application.dataPath = dataPath;
        SceneManager.Register(0, Build);
        Build();
        Engine.Step(2);
    }

    /// <summary>
    /// Positions are local to the parent; a null parent makes a root object, whose local position
    /// is its world position.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    /// <summary>
    /// Size is the full extent, and centerY lifts the box: the car body is 1.5 high with centerY
    /// 0.75, so it spans from the object's origin up to 1.5.
    /// </summary>
    static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger = false, float centerY = 0)
    {
        var box = Add<BoxCollider>(go);
        box.size = new Vector3(x, y, z);
        box.center = new Vector3(0, centerY, 0);
        box.isTrigger = trigger;
        return box;
    }

    static Outline Outlined(GameObject go)
    {
        var outline = Add<Outline>(go);
        // The highlight starts switched off.
        outline.enabled = false;
        return outline;
    }

    /// <summary>A networked loose thing: PhotonView, body, box, transform sync and highlight. Its drag
    /// stands for the ground's friction, so that what is thrown comes to a stop.</summary>
    static GameObject Loose(string name, string tag, float x, float y, float z, Vector3 size, GameObject parent = null)
    {
        var go = Make(name, parent, x, y, z);
        go.tag = tag;
        Add<PhotonView>(go);
        // A drag of 3 slows a thrown object down until it rests.
        Add<Rigidbody>(go).drag = 3;
        Box(go, size.x, size.y, size.z);
        Add<PhotonTransformView>(go);
        Outlined(go);
        return go;
    }

    static GameObject Viewed(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = Make(name, parent, x, y, z);
        Add<PhotonView>(go);
        return go;
    }

    /// <summary>Sets a private [SerializeField] field.</summary>
    static void Set(object target, string field, object value)
    {
        // A misspelt name makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Prefab(GameObject go)
    {
        // Returns the same object, so calls can be nested, as in pieces.Add(Prefab(piece)).
        Resources.Register(go);
        return go;
    }

    public static void Build()
    {
        var ground = Make("Ground", null, 0, -0.5f, 0);
        // A 200×1×200 box centred at y -0.5 puts the top face at y 0, where objects are set to
        // rest.
        Box(ground, 200, 1, 200);
        ground.layer = GroundLayer;

        Add<NetworkCare>(Viewed("NetworkCare", null));
        Prefabs();
        Lobby();
        Customiser();
        Menus();
        World();
    }

    static void Lobby()
    {
        var canvas = Make("Canvas");
        // Canvas and LobbyPanel start inactive; NetworkManager receives both, with the lobby
        // camera, below.
        canvas.SetActive(false);
        var panel = Make("LobbyPanel", canvas);
        panel.SetActive(false);
        var lobbyCam = Make("LobbyCamera", null, 0, 10, -10);
        Add<Camera>(lobbyCam);
        var manager = Add<NetworkManager>(Make("NetworkManager"));
        manager.playerName = Add<TMP_InputField>(Make("PlayerName", panel));
        manager.roomName = Add<TMP_InputField>(Make("RoomName", panel));
        manager.maxPlayer = Add<TMP_InputField>(Make("MaxPlayer", panel));
        manager.roomVisible = Add<Toggle>(Make("RoomVisible", panel));
        manager.roomVisible.isOn = true;
        manager.roomCanEnter = Add<Toggle>(Make("RoomCanEnter", panel));
        manager.roomCanEnter.isOn = true;
        // Make with no coordinates puts the only spawn point at the origin.
        manager.spawnPoints = new[] { Make("SpawnPoint").transform };
        manager.lobbyCam = lobbyCam;
        manager.lobbyPanel = panel;
        manager.canvas = canvas;
    }

    static void Customiser()
    {
        var picker = Make("ColorPicker");
        var fcp = Add<FlexibleColorPicker>(picker);
        var example = Add<FCP_ExampleScript>(picker);
        example.fcp = fcp;
        example.material = new Material("ExampleMaterial");

        var data = Add<PlayerData>(Make("PlayerData"));
        data.body = new Material("Body") { color = new Color(0.9f, 0.7f, 0.6f) };
        data.hair = new Material("Hair") { color = new Color(0.3f, 0.2f, 0.1f) };
        data.shirt = new Material("Shirt") { color = new Color(0.2f, 0.4f, 0.8f) };
        data.pants = new Material("Pants") { color = new Color(0.2f, 0.2f, 0.3f) };
        data.shoes = new Material("Shoes") { color = new Color(0.1f, 0.1f, 0.1f) };
        // The colour fields are copied from the materials, so both start with the same values.
        data.bodyColor = data.body.color;
        data.hairColor = data.hair.color;
        data.shirtColor = data.shirt.color;
        data.pantsColor = data.pants.color;
        data.shoesColor = data.shoes.color;
        // The customiser camera sits near x 51, apart from the play area; the preview model at z
        // -14 stands about 2 units in front of it (-16.01 to -14).
        var cam = Make("CustomiserCamera", null, 50.81f, 0.22f, -16.01f);
        Add<Camera>(cam);
        data.cam = cam.transform;
        var preview = Make("PreviewModel", null, 51, 0, -14);
        data.player = preview.transform;
        data.maleMesh = Make("MaleMesh", preview);
        data.womenMesh = Make("WomenMesh", preview);
        // Three hair and two shirt variants for each body, the same counts as the avatars' skin
        // parts.
        data.maleHairs = Variants("MaleHair", 3, data.maleMesh);
        data.maleShirts = Variants("MaleShirt", 2, data.maleMesh);
        data.womenHairs = Variants("WomenHair", 3, data.womenMesh);
        data.womenShirts = Variants("WomenShirt", 2, data.womenMesh);
        data.changeMeshBtn = Make("ChangeMeshButton");
        data.partName = Add<TextMeshProUGUI>(Make("PartName"));
        data.typeName = Add<TextMeshProUGUI>(Make("TypeName"));
        data.colorName = Add<TextMeshProUGUI>(Make("ColorName"));
    }

    static GameObject[] Variants(string name, int count, GameObject parent)
    {
        var list = new GameObject[count];
        // Each variant is named by appending its index, e.g. MaleHair0 to MaleHair2.
        for (int i = 0; i < count; i++) list[i] = Make(name + i, parent);
        return list;
    }

    /// <summary>The radial menus that UiManager finds by name; main button 0 opens the build menu.</summary>
    static void Menus()
    {
        // The build menu gets five buttons and the main menu three.
        var build = Add<CircleSelector>(Make("BuildSelector"));
        build.Buttons = MenuButtons(build.gameObject, 5);
        var main = Add<CircleSelector>(Make("MainSelector"));
        main.Buttons = MenuButtons(main.gameObject, 3);
        // "select MainSelector 0" from the command loop invokes this listener and sets the build
        // menu's IsOpen to true.
        main.Buttons[0].GetComponent<Xamin.Button>().action.AddListener(build.Open);
    }

    static GameObject[] MenuButtons(GameObject menu, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Button names join the menu's name and index, e.g. MainSelectorButton0.
            list[i] = Make(menu.name + "Button" + i, menu);
            Add<Xamin.Button>(list[i]);
        }
        return list;
    }

    static DoorManager Door(string name, GameObject parent, float x, float y, float z, Vector3 size)
    {
        // Door objects get a PhotonView, the Door tag, a box, a disabled outline and a
        // DoorManager, which is returned so callers can set its flags.
        var door = Viewed(name, parent, x, y, z);
        door.tag = "Door";
        Box(door, size.x, size.y, size.z);
        Outlined(door);
        return Add<DoorManager>(door);
    }

    static void World()
    {
        // Both house doors are 1 wide at z 4: the right one at x 0, the left at x -1.1 with
        // isLeftDoor, leaving a 0.1 gap.
        Door("HouseDoor", null, 0, 1, 4, new Vector3(1, 2, 0.2f));
        Door("HouseDoorLeft", null, -1.1f, 1, 4, new Vector3(1, 2, 0.2f)).isLeftDoor = true;

        var tree = Viewed("Tree", null, 5, 2, 0);
        tree.tag = "Tree";
        // A 4-high box centred on y 2 stands the tree on the ground; its fall point lies 2.5
        // further along z.
        Box(tree, 1, 4, 1);
        Outlined(tree);
        Add<TreeManager>(tree).insPos = Viewed("TreeFallPoint", null, 5, 1, 2.5f);

        var rock = Viewed("Rock", null, -5, 0.75f, 0);
        rock.tag = "CanDestroy";
        Box(rock, 1, 1.5f, 1);
        Outlined(rock);
        // The rock gets a TreeManager too, tagged CanDestroy and without an insPos.
        Add<TreeManager>(rock);

        // Each loose object's centre is set at half its height: the 0.6 box at y 0.3, the 0.4 log
        // at y 0.2, so both rest on the ground.
        Loose("Box", "pickuble", 0, 0.3f, -3, new Vector3(0.6f, 0.6f, 0.6f));
        Loose("Log", "Log", -3, 0.2f, -3, new Vector3(1.2f, 0.4f, 0.4f));

        var cutter = Viewed("Cutter", null, 4, 0.75f, -4);
        cutter.tag = "Cutter";
        Box(cutter, 1.5f, 1.5f, 1.5f);
        Outlined(cutter);
        var cut = Add<CutterManager>(cutter);
        // The cutter's slot sits on top (0.75) and its output point 1.5 to the side; the highlight
        // and blade renderers start hidden.
        cut.slot = Viewed("CutterSlot", cutter, 0, 0.75f, 0);
        cut.insPos = Viewed("CutterOut", cutter, -1.5f, 0.5f, 0);
        cut.tempBlue = Add<MeshRenderer>(Make("CutterHighlight", cutter));
        cut.tempBlue.enabled = false;
        cut.realGo = Make("CutterBlade", cutter, 0, 0.69992876f, 1);
        Add<MeshRenderer>(cut.realGo).enabled = false;

        var market = Make("Market", null, -6, 1, 6);
        market.tag = "Market";
        Box(market, 2, 2, 1);
        Outlined(market);
        var shop = Add<Market>(market);
        var shopCanvas = Make("MarketCanvas", market);
        Add<Canvas>(shopCanvas);
        // The market canvas starts inactive with its raycaster off; money starts at 350.
        Add<GraphicRaycaster>(shopCanvas).enabled = false;
        shopCanvas.SetActive(false);
        shop.moneyText = Add<TextMeshProUGUI>(Make("MoneyText", shopCanvas));
        shop.inputField = Add<TMP_InputField>(Make("MarketInputField", shopCanvas));
        shop.money = 350;
        // The two pads are root objects at x -8, one unit apart in z, not children of the market.
        shop.posses = new[] { Viewed("MarketPad1", null, -8, 0.5f, 4), Viewed("MarketPad2", null, -8, 0.5f, 5) };

        Car();
        WheelCar();

        var platform = Viewed("Platform", null, 0, 0.5f, -8);
        platform.tag = "Platform";
        // A trigger box spanning y 0 to 1: things pass through it and only raise trigger events.
        Box(platform, 3, 1, 3, true);

        var chick = Loose("Chick", "pickuble", -8, 0, -4, new Vector3(0.5f, 0.5f, 0.5f));
        // Loose centres the collider on the origin, so it is lifted by 0.25 to make the 0.5 box
        // span y 0 to 0.5 above the chick at ground level.
        chick.GetComponent<BoxCollider>().center = new Vector3(0, 0.25f, 0);
        Add<NavMeshAgent>(chick);
        Add<Animator>(chick);
        Add<NpcMovements>(chick).wanderTimer = 5;

        var walker = Make("SPBody", null, 12, 1, -12);
        Add<Rigidbody>(walker);
        Add<CapsuleCollider>(walker);
        var sp = Add<SPController>(walker);
        sp.moveSpeed = 7;
        sp.groundDrag = 5;
        sp.jumpForce = 6;
        sp.jumpCooldown = 0.25f;
        sp.airMultiplier = 0.4f;
        sp.playerHeight = 2;
        // Ground checks use mask 64, only the ground layer.
        sp.whatIsGround = 1 << GroundLayer;
        // The orientation is a separate root object placed at the same point as the body.
        sp.orientation = Make("SPOrientation", null, 12, 1, -12).transform;

        var changer = Make("PosChanger", null, 20, 0, 0);
        Add<PosChanger>(changer).meshPos = Make("PosChangerMesh", changer).transform;
    }

    /// <summary>The car the player gets into: a body tagged CarDoor, a seat, two exits, a car door.</summary>
    static void Car()
    {
        var car = Viewed("Car", null, 8, 0, 8);
        // A kinematic body is not moved by physics; the disabled vehicle controller is handed to
        // InOutCar.
        Add<Rigidbody>(car).isKinematic = true;
        Add<PhotonTransformView>(car);
        var controller = Add<AVC.ArcadeVehicleController>(car);
        controller.enabled = false;
        Add<OwnershipTransfer>(car);

        var body = Make("CarBody", car);
        body.tag = "CarDoor";
        Box(body, 2, 1.5f, 4, false, 0.75f);
        Outlined(body);
        var seat = Viewed("Seat", car, -0.5f, 0.5f, 0);
        // The seat's check gets inPos set; the two exits keep the default.
        Add<EmptyAreaCheck>(seat).inPos = true;
        var doors = Add<InOutCar>(body);
        doors.inPos = seat.transform;
        // Exits stand 2 units to either side of the car at height 1.
        doors.outPosses = new[] { CarExit("ExitLeft", car, -2), CarExit("ExitRight", car, 2) };
        doors.controller = controller;

        // The car door at x -1.1 sits just outside the body's half-width of 1, flagged as both a
        // car door and a left door.
        var door = Door("CarDoor", car, -1.1f, 1, 1, new Vector3(0.2f, 1, 1));
        door.carDoor = true;
        door.isLeftDoor = true;

        var follower = Add<followwer>(Make("CarFollower", car, 0, 2, 0));
        follower.isCar = true;
        // A follower 2 units above the car tracks the car's transform with isCar set.
        follower.Foll = car.transform;
    }

    static Transform CarExit(string name, GameObject car, float x)
    {
        var exit = Viewed(name, car, x, 1, 0);
        Box(exit, 1, 1, 1, true);
        Add<EmptyAreaCheck>(exit);
        return exit.transform;
    }

    static void WheelCar()
    {
        var car = Viewed("WheelCar", null, -10, 0, -10);
        var controller = Add<CarController>(car);
        // These fields are private, so Set writes them by name; per-wheel names join the wheel and
        // a suffix, e.g. frontLeftWheelCollider.
        Set(controller, "motorForce", 400f);
        Set(controller, "breakForce", 1000f);
        Set(controller, "maxSteerAngle", 30f);
        foreach (var (wheel, x, z) in new[] { ("frontLeft", -1f, 1.5f), ("frontRight", 1f, 1.5f), ("rearLeft", -1f, -1.5f), ("rearRight", 1f, -1.5f) })
        {
            Set(controller, wheel + "WheelCollider", Add<WheelCollider>(Make(wheel + "Wheel", car, x, 0.4f, z)));
            // Collider and mesh of each wheel are separate objects at the same point: x ±1, z
            // ±1.5, height 0.4.
            Set(controller, wheel + "WheelTransform", Make(wheel + "WheelMesh", car, x, 0.4f, z).transform);
        }
    }

    static void Prefabs()
    {
        var pieces = new List<GameObject>();
        var previews = new List<GameObject>();
        // Each building piece is a 2×0.2×2 slab with a trigger snap point 1 unit forward on
        // SnapLayer; an empty preview named with a "Preview" suffix is registered beside it, so
        // both lists hold the same order.
        foreach (var name in new[] { "Floor", "Wall", "Pillar", "Ramp", "Roof" })
        {
            var piece = Viewed(name, null);
            Box(piece, 2, 0.2f, 2);
            var snap = Make("SnapPoint", piece, 0, 0, 1);
            snap.layer = SnapLayer;
            Box(snap, 0.5f, 0.5f, 0.5f, true);
            pieces.Add(Prefab(piece));
            previews.Add(Prefab(Make(name + "Preview")));
        }

        // The fallen-tree prefab: a body with a capsule trunk, a trigger sphere carrying
        // TreeDownManager, and three log markers at x -0.8, 0 and 0.8.
        var logParent = Viewed("LogParent", null);
        Add<Rigidbody>(logParent);
        var trunk = Add<CapsuleCollider>(logParent);
        trunk.radius = 0.3f;
        trunk.height = 0.6f;
        var landing = Make("TrunkGround", logParent);
        Add<SphereCollider>(landing).radius = 0.4f;
        landing.GetComponent<SphereCollider>().isTrigger = true;
        var down = Add<TreeDownManager>(landing);
        down.parent = logParent;
        down.logs = new[] { Viewed("LogMarker0", logParent, -0.8f).transform, Viewed("LogMarker1", logParent).transform, Viewed("LogMarker2", logParent, 0.8f).transform };
        Prefab(logParent);

        Prefab(Loose("Log", "Log", 0, 0, 0, new Vector3(1.2f, 0.4f, 0.4f)));
        Prefab(Make("Log-"));
        Prefab(Loose("Plate", "Plate", 0, 0, 0, new Vector3(0.6f, 0.1f, 0.6f)));
        Prefab(Loose("Box", "pickuble", 0, 0, 0, new Vector3(0.6f, 0.6f, 0.6f)));
        Prefab(Make("Box-"));

        var stack = Viewed("StackParent", null);
        Add<PhotonTransformView>(stack);
        Add<Rigidbody>(stack).drag = 3;
        // The stack prefab is a thin 2.07×0.05×0.5 box with StackParentControll disabled.
        Box(stack, 2.07f, 0.05f, 0.5f);
        Add<ChildCalculate>(stack);
        Add<StackParentControll>(stack).enabled = false;
        Prefab(stack);

        var offline = Make("StackParent-");
        var plates = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Six inactive preview plates stacked 0.05 apart, from y 0 to 0.25.
            plates[i] = Make("PreviewPlate" + i, offline, 0, i * 0.05f, 0);
            plates[i].SetActive(false);
        }
        Add<plateParentOffline>(offline).plates = plates;
        Prefab(offline);

        // Both avatars share the same piece and preview lists.
        Prefab(Avatar("WomenCapsule", false, pieces, previews));
        Prefab(Avatar("MaleCapsule", true, pieces, previews));
    }

    static SkinnedMeshRenderer SkinPart(string name, GameObject model)
    {
        var part = Add<SkinnedMeshRenderer>(Viewed(name, model));
        // Each part gets two materials named after it plus an index, e.g. Hair00 and Hair01.
        part.materials = new[] { new Material(name + "0"), new Material(name + "1") };
        return part;
    }

    static GameObject Avatar(string name, bool male, List<GameObject> pieces, List<GameObject> previews)
    {
        var root = Viewed(name, null);
        root.tag = "Player";
        root.layer = PlayerLayer;
        var setup = Add<NCharacterSetup>(root);
        var fpc = Add<FirstPersonController>(root);
        fpc.enabled = false;
        // Frozen rotation keeps the body from tipping; the capsule centred at y 1 stands on the
        // root's origin.
        Add<Rigidbody>(root).freezeRotation = true;
        var capsule = Add<CapsuleCollider>(root);
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.4f;
        Add<PhotonTransformView>(root);

        var model = Viewed("Model", root);
        Add<Animator>(model);
        var anim = Add<PlayerAnim>(model);
        var skin = Add<CustomSkin>(root);
        skin.isMale = male;
        skin.skinHair = new[] { SkinPart("Hair0", model), SkinPart("Hair1", model), SkinPart("Hair2", model) };
        skin.skinShirt = new[] { SkinPart("Shirt0", model), SkinPart("Shirt1", model) };
        skin.pantsAndShoe = SkinPart("PantsAndShoes", model);
        // The renderers' GameObjects go only to the male or the women fields, chosen by the flag.
        var hairs = System.Array.ConvertAll(skin.skinHair, r => r.gameObject);
        var shirts = System.Array.ConvertAll(skin.skinShirt, r => r.gameObject);
        if (male)
        {
            skin.maleHairs = hairs;
            skin.maleShirts = shirts;
        }
        else
        {
            skin.womenHairs = hairs;
            skin.womenShirts = shirts;
        }

        // Camera chain: CamRoot, then CamParent 1.3 up (turned by the camera controller), then
        // PlayerCam 0.55 forward; hand, holders and tools hang off the camera and follow the view.
        var camRoot = Make("CamRoot", root);
        var follow = Add<followwer>(camRoot);
        follow.Foll = model.transform;
        follow.enabled = false;
        var camParent = Make("CamParent", camRoot, 0, 1.3f, 0);
        var look = Add<CMF.ThirdPersonCameraController>(camParent);
        var carCam = Add<ArabaKameraKontrol>(camParent);
        carCam.enabled = false;
        var cam = Viewed("PlayerCam", camParent, 0, 0, 0.55f);
        Add<Camera>(cam);
        fpc.playerCamera = cam.transform;
        anim.cController = fpc;
        anim.cameraTarget = cam.transform;
        anim.cameraParent = camParent.transform;

        var hand = Viewed("Hand", cam, 0.3f, -0.3f, 0.6f);
        var logPos = Viewed("LogHolder", cam, 0, -0.4f, 0.8f);
        var plateHolder = Viewed("PlateHolder", cam, 0, -0.5f, 0.7f);
        var slots = new GameObject[6];
        // Six plate slots 0.05 apart, the same count as the offline stack's preview plates.
        for (int i = 0; i < 6; i++) slots[i] = Viewed("PlateSlot" + i, plateHolder, 0, i * 0.05f, 0);
        GameObject Tool(string tool)
        {
            // Each tool starts inactive at the same spot in front of the camera.
            var go = Viewed(tool, cam, 0.4f, -0.4f, 0.6f);
            go.SetActive(false);
            return go;
        }
        var marker = Viewed("GroundMarker", root);

        // _AllManager holds all the interaction managers; it starts inactive on the player layer
        // with a 1×2×1 trigger box centred at y 1, and setup receives it below.
        var all = Make("_AllManager", root);
        all.layer = PlayerLayer;
        all.SetActive(false);
        Box(all, 1, 2, 1, true, 1);
        var character = Add<Character>(all);
        character.cam = cam.transform;
        character.parent = root.transform;
        character.characterSetup = setup;
        character.axe = Tool("Axe");
        character.hammer = Tool("Hammer");
        character.destroyHammer = Tool("DestroyHammer");
        var activator = Add<Activator>(all);
        activator.HitCam = cam.transform;
        activator.layerMask = DefaultMask;
        activator.playerAnim = anim;
        activator.PlayerParent = root;
        activator.playerMesh = model;
        activator.carCam = carCam;
        activator.playerRootCam = camParent.transform;
        var pick = Add<PickUpMechanic>(all);
        pick.HitCam = cam.transform;
        pick.layerMask = DefaultMask;
        pick.hand = hand.transform;
        pick.logPos = logPos.transform;
        pick.flingCam = cam;
        pick.plateSlots = slots;
        pick.playerAnim = anim;
        var build = Add<BuildMod>(all);
        build.HitCam = cam.transform;
        // Previews and pieces were added in the same loop, so index i in one list matches index i
        // in the other.
        build.constObjPublic = previews;
        build.constObjNetwork = pieces;
        build.groundHitObj = marker;
        build.groundMask = 1 << GroundLayer;
        build.playerAnim = anim;
        var put = Add<PutItRightClick>(all);
        put.HitCam = cam.transform;
        put.groundHitObj = marker;
        put.playerAnim = anim;
        put.pickUp = pick;
        var market = Add<MarketInput>(all);
        market.HitCam = cam.transform;
        market.layerMask = DefaultMask;
        market.characterSetup = setup;
        market.parent = root.transform;
        Add<UiManager>(all).sens = look;
        var snap = Add<SnapManager>(all);
        // Snap raycasts use mask 128, only the snap points.
        snap.layerMask = 1 << SnapLayer;
        snap.buildMod = build;
        snap.character = character;

        setup._AllManager = all;
        setup.playerCam = cam.transform;
        setup.camParent = camParent.transform;
        setup.camRoot = camRoot;
        setup.followwer = follow;
        return root;
    }
}
