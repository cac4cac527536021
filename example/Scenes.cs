using System;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandIn;

/// <summary>
/// Builds the MainMenu and GamePlay scenes as the Unity scenes hold them, with every inspector field
/// that a script reads filled. Objects start inactive where a script activates them later.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Scenes["MainMenu"] = MainMenu;
        Host.Scenes["GamePlay"] = GamePlay;
    }

    static void MainMenu()
    {
        // Tagged MainCamera so Camera.main finds this camera while the object is active.
        New("MainCamera", null, true, "MainCamera").With<Camera>().With<AudioSource>();
        GameObject canvas = New("Canvas", null);
        var menu = New("MainMenuManager", null).AddComponent<MainMenuManager>();
        menu.Background = New("Background", canvas);
        menu.ButtonSound = new AudioClip { name = "ButtonSound" };
        menu.dialogeSound = new AudioClip { name = "dialogeSound" };
        menu.ExitButton = New("ExitButton", canvas).With<Button>();
        menu.PlayButton = New("PlayButton", canvas).With<Button>();
        menu.MoreAppsButton = New("MoreAppsButton", canvas).With<Button>();
        menu.RateUsButton = New("RateUsButton", canvas).With<Button>();
        menu.NoTouch = New("NoTouch", canvas, false);
        menu.loading = Loading(canvas);
        menu.quality = Dialog("quality", canvas);
        menu.volumeSlider = New("volumeSlider", menu.quality).With<Slider>();
        // Qbtns0 to Qbtns2, each with an Image, under the quality dialog.
        menu.Qbtns = Many("Qbtns", 3, n => New(n, menu.quality).With<Image>());
        menu.btn = New("btn", canvas).With<Button>();
        menu.exit = Dialog("exit", canvas);
        menu.red = new Sprite { name = "red" };
        menu.white = new Sprite { name = "white" };
    }

    /// <summary>The level that PlayerPrefs LevelNo selects is built under its child of levels.</summary>
    static void GamePlay()
    {
        // An unset LevelNo reads as 0, which builds the first level.
        int l = PlayerPrefs.GetInt("LevelNo");
        var gm = New("GameManager", null).With<AudioSource>().AddComponent<GameManager>();
        // The same object is also assigned to cameraScript below.
        gm.mainCamera = New("mainCamera", null, true, "MainCamera").With<Camera>().With<VehicleCameraController>();
        // selectionCamera sits under cameraRig, which sits under mainCamera.
        New("selectionCamera", New("cameraRig", gm.mainCamera)).With<Camera>();
        gm.cameraScript = gm.mainCamera;
        GameObject canvas = New("Canvas", null);
        gm.joyStick = New("joyStick", canvas);
        gm.touchPad = New("touchPad", canvas);
        gm.fade = New("fade", canvas, false).With<Image>();
        gm.objectives = Dialog("objectives", canvas);
        New("objectiveText", gm.objectives).With<Text>();
        New("objectiveIcon", gm.objectives);
        New("objectiveClose", gm.objectives).With<Button>(b => b.interactable = false);
        gm.loading = Loading(canvas);
        gm.miniMap = New("miniMap", canvas);
        gm.map = gm.miniMap.AddComponent<bl_MiniMap>();
        gm.timerObj = New("timerObj", canvas).With<Text>().With<timeReverse>();
        gm.LevelCompleteDialouge = Dialog("LevelCompleteDialouge", canvas);
        gm.LevelCompleteDialougeFinal = Dialog("LevelCompleteDialougeFinal", canvas);
        gm.LevelFailedDialouge = Dialog("LevelFailedDialouge", canvas);
        gm.ExitDialouge = Dialog("ExitDialouge", canvas);
        gm.PauseDialouge = Dialog("PauseDialouge", canvas);
        New("levelText", gm.PauseDialouge).With<Text>();
        gm.topBar = New("topBar", canvas);
        New("cashIcon", gm.topBar);
        New("cashText", gm.topBar, false).With<Text>();
        gm.ButtonSound = new AudioClip { name = "ButtonSound" };
        gm.DialougePopup = new AudioClip { name = "DialougePopup" };
        gm.watchVideoDialouge = Dialog("watchVideoDialouge", canvas);
        New("timeBar", gm.watchVideoDialouge).With<Image>();
        gm.noVideoDialouge = Dialog("noVideoDialouge", canvas);
        gm.Dialog_Background = New("Dialog_Background", canvas, false);
        gm.levels = New("levels", null);
        // level0 to level9 all start inactive, and only the one LevelNo picks is filled.
        GameObject[] levels = Many("level", 10, n => New(n, gm.levels, false));
        // One slot per level: only index LevelNo is set, and the rest stay null.
        gm.Players = new GameObject[10];
        // A LevelNo below 0 or past the last builder builds no level and leaves every slot null.
        if (l >= 0 && l < Levels.Length)
            gm.Players[l] = Levels[l](levels[l]);
    }

    /// <summary>
    /// The order is the LevelNo index: LevelNo 2 builds Billing under level2, and LevelNo 9 builds
    /// Billing2 under level9.
    /// </summary>
    static readonly Func<GameObject, GameObject>[] Levels =
        { CashMachine, Shopping, Billing, Shelving, Fridge, Thief, Carts, Trash, Shopping2, Billing2 };

    static GameObject CashMachine(GameObject root)
    {
        var s = Player(root).AddComponent<BuyerController>();
        New("atmTag", root).At(0, 0, 5).Trigger();
        s.camera = New("camera", root, false).With<Camera>();
        s.atmPanel = New("atmPanel", root, false);
        s.codeField = New("codeField", s.atmPanel).With<Text>();
        s.amountField = New("amountField", s.atmPanel, false).With<Text>();
        s.balanceField = New("balanceField", s.atmPanel).With<Text>();
        s.hint = New("hint", root, false).With<Text>();
        s.digits = New("digits", s.atmPanel);
        s.amounts = New("amounts", s.atmPanel, false);
        s.msg = New("msg", s.atmPanel, false).With<Text>();
        s.cash = New("cash", s.atmPanel).With<Text>();
        s.money = New("money", root, false).At(0, 1, 5.5f);
        s.range = New("range", s.atmPanel, false).With<Text>();
        s.inc = new AudioClip { name = "inc" };
        // ikActive is set but IKControl starts disabled, so the right hand goes to money only once
        // it is enabled.
        Hands(s.gameObject, false, s.money.transform, null);
        return s.gameObject;
    }

    static GameObject Shopping(GameObject root)
    {
        var s = Player(root).With<ThirdPersonCharacter>().With<selectObjects>(c => c.enabled = false).AddComponent<buyerControlcart>();
        New("cartPick", root).At(0, 0, 3).Trigger();
        s.cart = New("cart", root).At(0, 0, 4).Solid().With<cartScript>();
        s.cartHand = Many("cartHand", 2, n => New(n, s.cart));
        s.camera = Many("camera", 4, n => New(n, root, false).With<Camera>());
        // Each place holds one trigger at its own position, named rightWali, LeftWali and
        // Destination.
        s.places = new[] { Place("places0", root, "rightWali", 5, 10), Place("places1", root, "LeftWali", -5, 20), Place("places2", root, "Destination", 0, 30) };
        s.things = Many("things", 2, n => New(n, root, false, "pickupthing").At(6, 1, 11).Solid().With<Animation>().With<MeshRenderer>().With<fadeColor>());
        s.arrow = Many("arrow", 2, n => New(n, root, false));
        Hands(s.gameObject, false, s.cartHand[0].transform, s.cartHand[1].transform);
        return s.gameObject;
    }

    static GameObject Shopping2(GameObject root)
    {
        var s = Player(root).With<selectObjects>(c => c.enabled = false).AddComponent<buyerControlcart2>();
        // The cart is a child of the player, placed at world (0, 0, 1).
        s.cart = New("cart", s.gameObject).At(0, 0, 1);
        s.cartHand = Many("cartHand", 2, n => New(n, s.cart));
        s.camera = Many("camera", 4, n => New(n, root, false).With<Camera>());
        s.places = new[] { Place("places0", root, "rightWali", 5, 10), Place("places1", root, "Destination", 0, 30) };
        // Only things1 starts active; both keep their BoxCollider and itwana disabled.
        s.things = Many("things", 2, n => New(n, root, n == "things1", "pickupthing").At(4, 1, 10).With<BoxCollider>(c => c.enabled = false)
            .With<Animation>().With<MeshRenderer>().With<fadeColor>().With<itwana>(c => c.enabled = false));
        s.OnCart = Many("OnCart", 2, n => New(n, s.cart, false));
        s.OnHand = Many("OnHand", 4, n => New(n, s.gameObject, false));
        s.arrow = Many("arrow", 1, n => New(n, root, false));
        Hands(s.gameObject, true, s.cartHand[0].transform, s.cartHand[1].transform);
        return s.gameObject;
    }

    static GameObject Billing(GameObject root)
    {
        var s = Player(root).AddComponent<SalesManScript>();
        // Billing has 3 cart things and its total is child 2 of the calculator; Billing2 has 5 and
        // child 5.
        Counter(root, s.gameObject, 3, 2, out s.things, out s.camera, out s.trafficPerson, out s.buyer, out s.cashCounterDoor,
            out s.calculator, out s.okCancel, out s.cart, out s.cartThings);
        return s.gameObject;
    }

    static GameObject Billing2(GameObject root)
    {
        var s = Player(root).AddComponent<SalesManScript2>();
        Counter(root, s.gameObject, 5, 5, out s.things, out s.camera, out s.trafficPerson, out s.buyer, out s.cashCounterDoor,
            out s.calculator, out s.okCancel, out s.cart, out s.cartThings);
        return s.gameObject;
    }

    /// <summary>The till: the salesman (player), the customer, the person at the door and the
    /// calculator, whose display is child 0 and whose total, with one tick child per item, follows.</summary>
    static void Counter(GameObject root, GameObject salesman, int cartThingCount, int totalChild, out GameObject[] things, out GameObject camera,
        out GameObject trafficPerson, out GameObject buyer, out GameObject cashCounterDoor, out GameObject calculator,
        out GameObject[] okCancel, out GameObject cart, out GameObject[] cartThings)
    {
        New("head", salesman);
        Hands(salesman, true, null, null);
        trafficPerson = Person("trafficPerson", root).With<SWS.splineMove>(c => c.enabled = false);
        buyer = Person("buyer", root);
        things = Many("things", 2, n => New(n, root, n == "things0"));
        camera = New("camera", root, false).With<Camera>();
        cashCounterDoor = New("cashCounterDoor", root).With<Animation>();
        calculator = New("calculator", root, false);
        New("display", calculator).With<Text>();
        // keys1 to keys(totalChild - 1) follow display, so total lands at child index totalChild:
        // with 2, the children are display, keys1, total.
        for (int i = 1; i < totalChild; i++)
            New("keys" + i, calculator);
        GameObject total = New("total", calculator).With<Text>();
        // One inactive tick per cart thing, under total.
        Many("tick", cartThingCount, n => New(n, total, false));
        // okCancel0 starts inactive, okCancel1 and okCancel2 active.
        okCancel = Many("okCancel", 3, n => New(n, root, n != "okCancel0"));
        cart = New("cart", root, false).With<Animation>();
        // An out parameter cannot be used inside a lambda, so the cart goes through this local.
        GameObject parent = cart;
        cartThings = Many("cartThings", cartThingCount, n => New(n, parent).With<Animation>());
        // cartThingCount must be at least 1, or this index is -1 and throws.
        cartThings[cartThingCount - 1].AddComponent<Text>();
    }

    static GameObject Person(string name, GameObject root)
    {
        GameObject person = New(name, root).With<Animator>();
        GameObject hands = New("hands", person);
        New("rightHand", hands);
        New("leftHand", hands);
        // IK starts enabled with no hand targets.
        return Hands(person, true, null, null);
    }

    static GameObject Shelving(GameObject root)
    {
        var s = Player(root).With<selectObjects>(c => c.enabled = false).AddComponent<WorkerPickup>();
        s.places = new[] { Place("places0", root, "Right", 0, 10), Place("places1", root, "Left", 0, 20), Place("places2", root, "Right", 0, 30) };
        s.thingsOnFloor = Many("thingsOnFloor", 3, n => New(n, root, false, "pickupthing").At(0, 0, 10).Solid());
        s.thingsOnRightHand = Many("thingsOnRightHand", 3, n => New(n, s.gameObject, false));
        s.thingsOnReck = Many("thingsOnReck", 3, n => New(n, root, false));
        s.thingsForDemo = Many("thingsForDemo", 3, n => New(n, root, false, "demo").At(10, 1, 0).Trigger());
        s.cameras = Many("cameras", 3, n => New(n, root, false).With<Camera>());
        s.msg = New("msg", root, false).With<Text>();
        return s.gameObject;
    }

    static GameObject Fridge(GameObject root)
    {
        var s = Player(root).With<ThirdPersonCharacter>().With<selectObjects>(c => c.enabled = false).AddComponent<workerSetting>();
        s.cart = New("cart", s.gameObject).At(0, 0, 1).Solid();
        GameObject[] handles = Many("cartHand", 2, n => New(n, s.cart));
        GameObject aisle = New("aisle", root).At(0, 0, 10);
        New("right", aisle).At(0, 0, 10).Trigger();
        New("left", aisle).At(0, 0, 10).Trigger();
        s.frige = New("frige", root).At(5, 0, 20);
        Many("frigeDoor", 2, n => New(n, s.frige).With<Animation>());
        s.frigeDoorStep = New("frigeDoorStep", root, false).At(5, 0, 19).Trigger();
        s.frigeDoorDemo = Many("frigeDoorDemo", 2, n => New(n, s.frige, false, "demo").Solid());
        s.cameras = Many("cameras", 2, n => New(n, root, false).With<Camera>());
        s.thingOnFrige = Many("thingOnFrige", 3, n => New(n, s.frige, false));
        s.thingForDemo = Many("thingForDemo", 3, n => New(n, s.frige, false, "demo").Solid());
        s.thingOnCart = Many("thingOnCart", 3, n => New(n, s.cart, true, "pickupthing").With<CapsuleCollider>(c => c.enabled = false)
            .With<bl_MiniMapItem>(c => c.enabled = false));
        s.thingOnHand = New("thingOnHand", s.gameObject, false);
        Hands(s.gameObject, true, handles[0].transform, handles[1].transform);
        return s.gameObject;
    }

    static GameObject Thief(GameObject root)
    {
        var s = Player(root).AddComponent<GuardControl>();
        GameObject cutScene = New("cutScene", s.gameObject, false).With<cutScene1>();
        Many("actor", 2, n => New(n, cutScene).With<Animator>());
        s.victom = New("victom", root).At(3, 0, 8).With<Animator>();
        s.thief = New("thief", root).At(4, 0, 8).With<CapsuleCollider>().With<Rigidbody>().With<Animator>().With<UnityEngine.AI.NavMeshAgent>(c => c.enabled = false)
            .With<AICharacterControl>(c => c.enabled = false).With<thiefController>(c => c.enabled = false);
        // Fourteen targets, target0 to target13, all active triggers tagged Reach at (0, 0, 20).
        s.thief.GetComponent<thiefController>().target = Many("target", 14, n => New(n, root, true, "Reach").At(0, 0, 20).Trigger());
        return s.gameObject;
    }

    static GameObject Carts(GameObject root)
    {
        var s = Player(root).With<ThirdPersonCharacter>().AddComponent<workerCart>();
        s.carts = Many("carts", 3, n => New(n, root, false).At(-5, 0, 10));
        // Each of the three carts gets handle0 and handle1 as children.
        foreach (GameObject cart in s.carts)
            Many("handle", 2, n => New(n, cart));
        s.arrangeCart = Many("arrangeCart", 3, n => New(n, root, false));
        s.places = Many("places", 3, n => New(n, root, false, "pick").At(-5, 0, 9).Trigger());
        s.Dropplaces = Many("Dropplaces", 3, n => New(n, root, false, "Drop").At(5, 0, 30).Trigger());
        Hands(s.gameObject, false, null, null);
        return s.gameObject;
    }

    static GameObject Trash(GameObject root)
    {
        var s = Player(root).With<ThirdPersonCharacter>().With<selectObjects>(c => c.enabled = false).AddComponent<trashWorker>();
        s.box = New("box", s.gameObject).At(0, 0, 1);
        s.places = Many("places", 1, n => New(n, root, false, "pick").At(0, 0, 5).Trigger());
        s.onFloor = Many("onFloor", 1, n => New(n, root, false, "pickupthing").At(4, 0, 12).Solid().With<bl_MiniMapItem>(c => c.enabled = false));
        s.onBox = Many("onBox", 1, n => New(n, root, false));
        s.onDemo = Many("onDemo", 1, n => New(n, root, false, "demo").At(-4, 0, 20).Solid());
        s.onHand = New("onHand", s.gameObject, false);
        Many("hand", 2, n => New(n, s.onHand));
        s.msg = New("msg", root, false).With<Text>();
        s.repos = New("repos", root);
        // Both hands aim at the box.
        Hands(s.gameObject, true, s.box.transform, s.box.transform);
        return s.gameObject;
    }

    /// <summary>The level's player, named Player, with the body every level's script gets.</summary>
    static GameObject Player(GameObject root) =>
        New("Player", root).With<CapsuleCollider>().With<Rigidbody>(r => r.constraints = RigidbodyConstraints.FreezeRotation).With<Animator>();

    /// <summary>IKControl with ikActive: the hands go to these targets while it is enabled.</summary>
    static GameObject Hands(GameObject g, bool enabled, Transform right, Transform left) =>
        g.With<IKControl>(k => { k.enabled = enabled; k.ikActive = true; k.rightHandObj = right; k.leftHandObj = left; });

    /// <summary>An inactive spot holding a trigger that the player walks into.</summary>
    static GameObject Place(string name, GameObject root, string trigger, float x, float z)
    {
        GameObject place = New(name, root, false).At(x, 0, z);
        // At sets the world position, so the trigger sits exactly on its place, not at twice the
        // offset: places0 at (5, 0, 10) holds its trigger at (5, 0, 10) too.
        New(trigger, place).At(x, 0, z).Trigger();
        return place;
    }

    static GameObject Loading(GameObject canvas)
    {
        GameObject loading = New("loading", canvas, false);
        // The bar starts empty, under barFrame.
        New("bar", New("barFrame", loading)).With<Image>(i => i.fillAmount = 0);
        return loading;
    }

    static GameObject Dialog(string name, GameObject canvas) => New(name, canvas, false).With<Animator>();

    static GameObject New(string name, GameObject parent, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        // Set after parenting and before With adds any component; AddComponent enables a behaviour
        // only on an object active in its hierarchy, so components added to an inactive object get
        // no enable as they come.
        g.SetActive(active);
        return g;
    }

    static GameObject[] Many(string name, int count, Func<string, GameObject> make) =>
        Enumerable.Range(0, count).Select(i => make(name + i)).ToArray();

    static GameObject With<T>(this GameObject g, Action<T> set = null) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        // Runs after AddComponent, so enabled = false comes after any enable AddComponent did on
        // an active object.
        set?.Invoke(c);
        return g;
    }

    static GameObject At(this GameObject g, float x, float y, float z)
    {
        // World position, whatever the parent: New leaves a child at the world origin, and this
        // moves it from there.
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// A trigger reports overlaps without blocking; Solid's collider blocks.
    /// </summary>
    static GameObject Trigger(this GameObject g) => g.With<BoxCollider>(c => c.isTrigger = true);
    static GameObject Solid(this GameObject g) => g.With<BoxCollider>();
}
