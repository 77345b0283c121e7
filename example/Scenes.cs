// The host's part of the game: each level built as its scene would hold it (objects, components, the inspector's
// values and the wiring of buttons and event triggers), in the build order 0 main menu, 1 car select, 2 game.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Host.LoadPending while its building flag is set, so Awaken sends no
/// Awake until the builder returns. The fields set after each AddComponent are therefore in place
/// before Awake, and objects left inactive here get no Awake at load.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program sets this from --test-mode before the first Load. Game copies it into
    /// GameController.isInTestMode only when level 2 is built, so a later change takes effect at
    /// the next build of that level.
    /// </summary>
    public static bool testMode;

    /// <summary>
    /// There is one entry per car, each the negation of that car's offset under car_holder (car_i
    /// sits at y = 4*i). Putting the holder at entry i brings car_i to the origin; for example, (0,
    /// -8) plus car_2's 8 gives 0.
    /// </summary>
    static readonly Vector3[] carPositions = { new Vector3(0, 0, 0), new Vector3(0, -4, 0), new Vector3(0, -8, 0), new Vector3(0, -12, 0), new Vector3(0, -16, 0) };
    /// <summary>
    /// Indexed by car 0 to 4, like the arrays below. All of them must keep five entries, since
    /// CarSelect and Game each build exactly five cars. Game turns speed into maxSpeed = 14 + 4 *
    /// speed, so car 0 gets 22 and car 4 gets 34.
    /// </summary>
    static readonly int[] carSpeed = { 2, 3, 3, 4, 5 };
    static readonly int[] carBrake = { 2, 2, 3, 4, 5 };
    static readonly int[] carLife = { 1, 1, 2, 2, 3 };
    static readonly int[] carCost = { 0, 2000, 5000, 10000, 20000 };

    public static void Register()
    {
        // The list index is the level number that Application.LoadLevel receives, so the order
        // must stay main menu, car select, game. The count check stops repeated Load calls from
        // appending the builders a second time.
        if (Host.Levels.Count == 0) Host.Levels.AddRange(new System.Action[] { MainMenu, CarSelect, Game });
    }

    /// <summary>
    /// Offsets are added to the parent's world position at build time; with no parent they are the
    /// world position. For example, a car made at 0.51 under prefabs at the origin puts its left
    /// point, at -0.31, at x 0.2. The RectTransform that ui adds is what Game casts menu transforms
    /// to, and it keeps Program.Show from listing the object among look positions.
    /// </summary>
    static GameObject Make(string name, Component parent, float x = 0, float y = 0, bool ui = false)
    {
        var go = new GameObject(name);
        if (ui) go.AddComponent<RectTransform>();
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.position = parent.transform.position + new Vector3(x, y, 0);
        }
        else go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(string name, Component parent, string text)
    {
        // Program.Show prints a label only when its text is not empty and its alpha is at least
        // 0.05, so labels built with an empty text stay unseen until a controller fills them.
        Text label = Make(name, parent, ui: true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Component parent, UnityAction onClick)
    {
        Button button = Make(name, parent, ui: true).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static void Trigger(Component target, EventTriggerType id, UnityAction call)
    {
        // One EventTrigger per object is reused, so the down and up entries of a steering button
        // share it. Each call appends another entry, even for an id already present.
        EventTrigger trigger = target.GetComponent<EventTrigger>() ?? target.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    public static void MainMenu()
    {
        Transform canvas = Make("canvas", null, ui: true).transform;
        UIAdapter adapter = canvas.gameObject.AddComponent<UIAdapter>();
        adapter.lowResFactor = 0.8f;
        adapter.noScaleTag = "no_scale";

        MainMenuController menu = Make("main_menu", null).AddComponent<MainMenuController>();
        Button("play", canvas, menu.OnPlayClicked);
        Button("more_games", canvas, menu.OnMoreGamesClicked);
        // Tagged with the same string as noScaleTag above, so the two strings must change
        // together.
        Button("web", canvas, menu.OnWebClicked).tag = "no_scale";

        AdLoader ad = Make("ad", canvas, ui: true).AddComponent<AdLoader>();
        ad.appId = "com.example.trafficracer";
        // The ad object has no Button, so Program.Fire sends a click to this trigger entry.
        Trigger(ad, EventTriggerType.PointerClick, ad.OnClicked);

        RatingDialog rating = Make("rating_dialog", canvas, ui: true).AddComponent<RatingDialog>();
        rating.marketUrl = "market://details?id=com.example.trafficracer";
        Label("rating_message", rating, "Enjoying the race? Rate it!");
        // Program.Fire matches names against the first active object so named. Only this level's
        // objects exist at that point, so CarSelect's "ok" does not clash with this one.
        Button("ok", rating, rating.OnOkClicked);
        Button("cancel", rating, rating.OnCancelClicked);

        OptionsSelectController options = Make("options", canvas, ui: true).AddComponent<OptionsSelectController>();
        // No listeners are given here; the buttons are only handed to the controller.
        options.optionButtons = new[] { Button("tilt", options, null), Button("on_screen", options, null) };
    }

    public static void CarSelect()
    {
        Transform holder = Make("car_holder", null).transform;
        // car_i is made at y = 4*i under the holder at the origin, and carPositions relies on this
        // spacing.
        for (int i = 0; i < 5; i++) Make("car_" + i, holder, 0, 4 * i);

        Transform canvas = Make("canvas", null, ui: true).transform;
        CarSelectMenuController menu = Make("car_select", null).AddComponent<CarSelectMenuController>();
        menu.carHolder = holder;
        menu.positions = carPositions;
        menu.speedParams = carSpeed;
        menu.brakeParams = carBrake;
        menu.lifeParams = carLife;
        menu.cost = carCost;
        menu.speedSlider = Make("speed", canvas, ui: true).AddComponent<Slider>();
        menu.brakeSlider = Make("brake", canvas, ui: true).AddComponent<Slider>();
        menu.lifeSlider = Make("life", canvas, ui: true).AddComponent<Slider>();
        menu.lockImage = Make("lock", canvas, ui: true);
        menu.lockImage.AddComponent<Image>();
        menu.costLabel = Label("cost", canvas, "");
        menu.moneyLabel = Label("money", canvas, "");
        menu.btnBuy = Button("buy", canvas, menu.OnBuyClicked).gameObject;
        menu.btnPlay = Button("play", canvas, menu.OnPlayClicked).gameObject;
        Button("next", canvas, menu.OnNextCarClicked);
        Button("previous", canvas, menu.OnPreviousCarClicked);
        Button("back", canvas, menu.OnBackClicked);
        menu.purchase_dialog = Make("purchase_dialog", canvas, ui: true);
        menu.purchaseMessageLabel = Label("message", menu.purchase_dialog.transform, "");
        Button("ok", menu.purchase_dialog.transform, menu.OnOkClicked);
        // The dialog is deactivated only after its label and button exist under it, so Awaken,
        // Program.Fire and Program.Show all skip them until the dialog is turned on.
        menu.purchase_dialog.SetActive(false);
    }

    public static void Game()
    {
        GameObject prefabs = Make("prefabs", null);
        // Deactivated before anything is made under it, so every car, enemy and the explosion are
        // inactive in the hierarchy. Awaken, Send and Program.Show skip them until they are
        // activated.
        prefabs.SetActive(false);

        ParticleSystem explosion = Make("explosion", prefabs.transform).AddComponent<ParticleSystem>();
        explosion.gameObject.AddComponent<Renderer>();

        var cars = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // The 0.51 offset puts each car at x 0.51, between roadLeftX and roadRightX, and all
            // five cars share that spot.
            GameObject car = Make("car_" + i, prefabs.transform, 0.51f, 0);
            car.tag = "player";
            car.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
            car.AddComponent<AudioSource>();
            PlayerController player = car.AddComponent<PlayerController>();
            player.gearRatio = new[] { 5, 10, 16, 24, 36 };
            player.roadLeftX = -1.55f;
            player.roadRightX = 1.6f;
            player.maxSpeed = 14 + 4 * carSpeed[i];
            // Negated from carBrake, so car 0 gets -2 and car 4 gets -5.
            player.brakeDeccelerationZ = -carBrake[i];
            player.lifesCount = carLife[i];
            player.explosionEffect = explosion;
            Make("left", car.transform, -0.31f, 0);
            Make("right", car.transform, 0.31f, 0);
            Make("lights", car.transform, 0, -0.55f).SetActive(false);
            foreach (string side in new[] { "skid_left", "skid_right" })
            {
                // The skid trails sit 0.2 to each side of the car's centre and 0.5 behind it, so
                // under a car at x 0.51 they land at x 0.31 and 0.71, y -0.5.
                GameObject skid = Make(side, car.transform, side == "skid_left" ? -0.2f : 0.2f, -0.5f);
                skid.AddComponent<TrailRenderer>();
                TrailRendererLayer layer = skid.AddComponent<TrailRendererLayer>();
                layer.sortingLayerName = "skids";
                layer.order = 1;
            }
            Make("camera_track", car.transform, 0, 6).AddComponent<CameraTrack>();
            cars[i] = car.transform;
        }

        var enemies = new EnemyController[3];
        for (int i = 0; i < 3; i++)
        {
            // The enemies are parked at y -100 under the inactive prefabs, and the
            // TrafficGenerator receives them below as vehicles.
            GameObject enemy = Make("enemy_" + i, prefabs.transform, 0, -100);
            enemy.tag = "enemy";
            enemy.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
            enemies[i] = enemy.AddComponent<EnemyController>();
            Make("back", enemy.transform, 0, -0.61f);
            Make("front", enemy.transform, 0, 0.61f);
            Make("left", enemy.transform, -0.31f, 0);
            Make("right", enemy.transform, 0.31f, 0);
            Make("thief", enemy.transform);
        }

        CameraFollow cameraFollow = Make("main_camera", null).AddComponent<CameraFollow>();
        cameraFollow.gameObject.AddComponent<Camera>();
        // Make always sets z to 0, so the camera's -10 has to be set after it.
        cameraFollow.transform.position = new Vector3(0, 0, -10);
        cameraFollow.totalZoomTime = 1f;
        cameraFollow.zoomOutAtSpeed = 8f;
        cameraFollow.zoomInCoef = 0.8f;

        SoundManager sound = Make("sound_manager", null).AddComponent<SoundManager>();
        sound.gameObject.AddComponent<AudioSource>();
        sound.sndCrash = new AudioClip { name = "crash" };
        sound.sndTireSkid = new AudioClip { name = "tire_skid" };
        sound.sndFenceHit = new AudioClip { name = "fence_hit" };

        TerrainController terrain = Make("terrain", null).AddComponent<TerrainController>();
        terrain.terrainParts = new TerrainPart[3];
        for (int i = 0; i < 3; i++)
        {
            // All three parts are made at the terrain's origin, each with its end point 20 above
            // its start.
            TerrainPart part = terrain.terrainParts[i] = Make("road_" + i, terrain).AddComponent<TerrainPart>();
            part.startPoint = Make("start", part);
            part.endPoint = Make("end", part, 0, 20);
        }

        TrafficGenerator traffic = Make("traffic", null).AddComponent<TrafficGenerator>();
        traffic.vehicles = enemies;
        traffic.environmentController = terrain;

        Transform canvas = Make("canvas", null, ui: true).transform;
        GameController game = Make("game", null).AddComponent<GameController>();
        game.isInTestMode = testMode;
        game.playerCars = cars;
        game.terrainController = terrain;
        game.trafficGenerator = traffic;
        game.soundManager = sound;
        game.cameraController = cameraFollow;
        game.lblSpeed = Label("speed", canvas, "");
        game.lblDistance = Label("distance", canvas, "");
        game.lblMoney = Label("money", canvas, "");
        game.lblLifeCount = Label("lives", canvas, "");
        // Kept as its GameObject. Program's tap command sets Input.mouseDown, which Host.Frame
        // clears at the end of that frame.
        game.lblGetReady = Label("get_ready", canvas, "Tap to start").gameObject;
        game.message = Label("message", canvas, "").gameObject.AddComponent<UIMessage>();
        game.warningMessage = Label("warning", canvas, "").gameObject.AddComponent<UIMessage>();
        game.btnPause = Button("pause", canvas, game.OnPauseClicked).gameObject;

        game.menuPause = (RectTransform)Make("pause_menu", canvas, ui: true).transform;
        Button("resume", game.menuPause, game.OnResumeClicked);
        Button("restart", game.menuPause, game.OnRestartClicked);
        Button("quit", game.menuPause, game.OnQuitClicked);
        // Hidden only after its buttons are made. restart and quit also exist under game_over, and
        // Program.Fire takes the first active object so named, so with both menus hidden neither
        // is found.
        game.menuPause.gameObject.SetActive(false);

        game.menuGameOver = (RectTransform)Make("game_over", canvas, ui: true).transform;
        Label("game_over_message", game.menuGameOver, "Game over");
        Button("restart", game.menuGameOver, game.OnRestartClicked);
        Button("quit", game.menuGameOver, game.OnQuitClicked);
        game.menuGameOver.gameObject.SetActive(false);

        game.steeringControls = Make("steering_controls", canvas, ui: true);
        Transform controls = game.steeringControls.transform;
        // These buttons get no onClick, and Program.Fire sends a click to a Button before any
        // EventTrigger, so clicking them does nothing. They act only through the press and release
        // entries added below.
        Button left = Button("left", controls, null), right = Button("right", controls, null);
        Button gas = Button("gas", controls, null), brake = Button("brake", controls, null);
        Trigger(left, EventTriggerType.PointerDown, game.OnCtrlLeftDown);
        Trigger(left, EventTriggerType.PointerUp, game.OnCtrlLeftUp);
        Trigger(right, EventTriggerType.PointerDown, game.OnCtrlRightDown);
        Trigger(right, EventTriggerType.PointerUp, game.OnCtrlRightUp);
        Trigger(gas, EventTriggerType.PointerDown, game.OnGasPedalPressed);
        Trigger(brake, EventTriggerType.PointerDown, game.OnBrakePedalPressed);
        Trigger(gas, EventTriggerType.PointerUp, game.OnPedalReleased);
        Trigger(brake, EventTriggerType.PointerUp, game.OnPedalReleased);
    }
}
