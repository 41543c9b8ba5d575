// The host's part: engine scenes are not written, so these builders make the objects, tags,
// components, wiring, children and prefabs that the game's scripts look up, as the scene files
// would. 0 is the start screen, 1 the game, 2 the game with the ambulance chase.
using System;
using System.Reflection;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The order is the road pool's prefab order, so a tag's index is its chunk kind: Road is 0,
    /// Road_Bridge 10 and Road_Tunnel 11.
    /// </summary>
    public static readonly string[] ChunkTags = {
        "Road", "Road_Mix", "Road_Left", "Road_Right", "Road_Tee", "Road_Com",
        "Road_Int", "Road_Int2", "Road_Int3", "Road_St", "Road_Bridge", "Road_Tunnel"
    };
    /// <summary>
    /// The order matches ObjectPooler's four powerup kinds and the pickups array in Powerup, so LPG
    /// gets Turbo, Magnet gets Magnetism, Flight gets Flight and Super gets SuperPower.
    /// </summary>
    public static readonly string[] PowerupTags = { "LPG", "Magnet", "Flight", "Super" };
    /// <summary>
    /// Both scenes' Leaderboard components use this id.
    /// </summary>
    public const string LeaderboardId = "best_runs";
    /// <summary>
    /// -10 lies just before the first chunk's gate, which spans x 0 to 20; the camera positions are
    /// set from it.
    /// </summary>
    public const float StartX = -10f;

    /// <summary>
    /// Index 0 builds the start screen, 1 the game without the chase and 2 the game with it.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, StartScreen);
        Host.RegisterScene(1, () => Game(false));
        Host.RegisterScene(2, () => Game(true));
    }

    static void StartScreen()
    {
        // Built first in every scene; AutoGameStoreWindow.Awake initializes the store only if it
        // is not yet initialized.
        Store();
        Obj("StartScreen").AddComponent<StartScreenManager>();
        var pooler = Obj("RoadPooler").AddComponent<RoadPooler>();
        // The start screen pool holds three copies of a plain Road prefab.
        pooler.pooledObject = Host.MakePrefab(Obj("Road"));
        pooler.pooledAmount = 3;
        Obj("RotateTest", null, new Vector3(0f, 0f, 0f)).AddComponent<RotateTest>();
        var board = Obj("Leaderboard").AddComponent<Leaderboard>();
        board.leaderboard = LeaderboardId;
        // The button gets an Image alongside its Button, as Fill does for blank Buttons.
        Obj("PlayButton", null, default, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => board.LogIn(0));
    }

    static void Game(bool ambulanceChase)
    {
        Store();

        // The player and its six vehicles, ground and flying, all off until ChangeVehicle turns one on.
        // The player starts just before the first chunk's gate (x 0 to 20), so that gate lays the next chunk.
        GameObject player = Obj("Player", null, new Vector3(StartX, 0.5f, 0f), typeof(Rigidbody), typeof(AudioSource));
        // ObjectPooler finds the player by this tag.
        player.tag = "Player";
        // A half turn about y; the driver comment below says the player faces -x.
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        player.AddComponent<BoxCollider>().size = new Vector3(8f, 8f, 8f);
        var pm = player.AddComponent<PlayerMovement>();
        var sd = player.AddComponent<ScoreDisplay>();
        // vehicleSound[i] is named after vehicles[i]; for example index 4 holds the Bike clip.
        string[] vehicles = { "Auto", "Ambulance", "Elephant", "Tempo", "Bike", "Cow" };
        foreach (string v in vehicles) {
            // Sets fields such as groundAuto and flyingAuto on PlayerMovement. Only ground models
            // get an Animator, and only the flying auto holds its particles as child 0.
            Field(pm, "ground" + v, Model("ground" + v, player.transform, true, false));
            Field(pm, "flying" + v, Model("flying" + v, player.transform, false, v == "Auto"));
        }
        // Each effect object becomes the PlayerMovement field of the same name and starts off.
        foreach (string p in new[] { "exhaustParticles", "turboParticles", "superParticles", "magnetParticles", "brakeparticles", "explosion", "endscreenshade" }) {
            Field(pm, p, Obj(p, player.transform, default)).SetActive(false);
        }
        pm.vehicleSound = new AudioClip[vehicles.Length];
        for (int i = 0; i < vehicles.Length; i++) {
            pm.vehicleSound[i] = new AudioClip { name = vehicles[i] };
        }

        // HUD and panels.
        GameObject hud = Obj("HUD");
        GameObject upgrades = Panel("UpgradePanel", hud);
        // Two offers, each with the Button, PowUp, Title and Desc children looked up by name.
        for (int i = 0; i < 2; i++) {
            GameObject offer = Obj("Offer" + i, upgrades.transform);
            Obj("Button", offer.transform, default, typeof(Image), typeof(Button));
            Obj("PowUp", offer.transform, default, typeof(Image));
            Obj("Title", offer.transform, default, typeof(Text));
            Obj("Desc", offer.transform, default, typeof(Text));
        }
        pm.upgradePanel = upgrades;
        pm.finalscorelabel = Panel("FinalScoreLabel", hud);
        // Three labels; only the first two start on.
        for (int i = 0; i < 3; i++) {
            Obj("Label" + i, pm.finalscorelabel.transform).SetActive(i < 2);
        }
        pm.powerupInfo = Obj("PowerupInfo", hud.transform, default, typeof(RectTransform));
        // The lines are named by the store's upgrade item ids, and each starts off.
        foreach (string id in new[] { "flight_time", "turbo_time", "super_time", "magnet_time", "magnet_range" }) {
            GameObject line = Obj(id, pm.powerupInfo.transform);
            Obj("Icon", line.transform, default, typeof(Image));
            Obj("Left", line.transform, default, typeof(Text));
            line.SetActive(false);
        }
        pm.resumePanel = Panel("ResumePanel", hud);
        // The timer sits under the inactive resume panel; its GM is set near the end of Game.
        Obj("ReviveTimer", pm.resumePanel.transform, default, typeof(Image)).AddComponent<CountDownTimer>();
        pm.currencyPanel = Panel("CurrencyPanel", hud);
        pm.scoreBG = Panel("ScoreBG", hud);
        pm.replayButton = Panel("ReplayButton", hud);
        sd.ScoreDisplayContainer = Obj("ScorePopup", hud.transform, default, typeof(RectTransform));
        Obj("ScoreText", sd.ScoreDisplayContainer.transform, default, typeof(Text), typeof(Animator));
        // The coin popup gets three animated Coin children.
        sd.coinParent = Obj("CoinPopup", hud.transform, default, typeof(RectTransform)).AddComponent<CrashCoinPopupManage>();
        for (int i = 0; i < 3; i++) {
            Obj("Coin" + i, sd.coinParent.transform, default, typeof(Animator));
        }
        GameObject gold = Obj("Gold", hud.transform, default, typeof(RectTransform), typeof(Image));
        gold.tag = "Gold";
        // Four blank sprite frames.
        gold.AddComponent<PlayGold>().frames = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        Obj("FPS").AddComponent<FPSDisplay>();
        GameObject popups = Obj("Popups");
        popups.AddComponent<PopupManager>();
        for (int i = 0; i < 3; i++) {
            Obj("Popup" + i, popups.transform).SetActive(false);
        }
        Obj("RenderOrder").AddComponent<SetRenderOrder>();

        // The driver rides with the player and walks in from the side of the road (the player faces -x).
        GameObject driver = Obj("Driver", player.transform, new Vector3(0f, 0f, 6f), typeof(Animator));
        var entry = driver.AddComponent<DriverEntry>();
        entry.autoAudio = player.GetComponent<AudioSource>();
        entry.autoSmoke = pm.exhaustParticles;
        entry.elephant = pm.groundElephant;
        entry.bike = pm.groundBike;
        entry.cow = pm.groundCow;
        entry.walkingDriver = Obj("walkingDriver", driver.transform);
        entry.seatedDriver = Obj("seatedDriver", driver.transform);
        entry.dancingDriver = Obj("dancingDriver", driver.transform);
        entry.dancingDriver.SetActive(false);

        // The main camera sits 15 behind and 20 above the start point, the side camera 30 above
        // and 40 across.
        GameObject cam = Obj("Main Camera", null, new Vector3(StartX - 15f, 20f, 0f), typeof(Camera));
        cam.AddComponent<CameraMovement>();
        Obj("FP Camera", player.transform, new Vector3(0f, 4.5f, 0f), typeof(Camera)).AddComponent<FPCameraMovement>();
        Obj("Lat Camera", null, new Vector3(StartX, 30f, 40f), typeof(Camera)).AddComponent<CameraMovement_Lat>();
        sd.mainCamera = cam;
        Obj("Light", null, default, typeof(Light)).tag = "MLight";
        var board = Obj("Leaderboard").AddComponent<Leaderboard>();
        board.gameObject.tag = "GPVObj";
        board.leaderboard = LeaderboardId;

        // The game manager with its pools: road chunks first, then powerups.
        GameObject manager = Obj("GameManager");
        manager.tag = "GameManager";
        var gm = manager.AddComponent<GameManager>();
        manager.AddComponent<PowerupSpawner>();
        manager.AddComponent<RotateWorld>();
        // The road pool is made before the powerup pool; each gets one prefab per tag, in tag
        // order.
        Pool(manager, "RoadPool", Array.ConvertAll(ChunkTags, Chunk));
        Pool(manager, "PowerupPool", Array.ConvertAll(PowerupTags, Powerup));
        gm.Driver = driver;
        gm.frequencySlider = Obj("Frequency", null, default, typeof(Slider)).GetComponent<Slider>();
        // The frequency slider starts at the middle of its default 0 to 1 range.
        gm.frequencySlider.value = 0.5f;
        gm.countdown = Obj("Countdown", hud.transform, default, typeof(Text), typeof(Animator));
        gm.countdown.SetActive(false);
        gm.MainMenu = Panel("MainMenu", hud);
        gm.MainMenu.SetActive(true);
        gm.pauseText = Panel("PauseText", hud);
        gm.autoSound = player.GetComponent<AudioSource>();
        // The game manager and the player share one music AudioSource.
        gm.backgroundMusic = pm.BackgroundMusicSource = Obj("Music", null, default, typeof(AudioSource)).GetComponent<AudioSource>();
        gm.groundElephant = pm.groundElephant;
        gm.groundCow = pm.groundCow;
        gm.resumePanel = pm.resumePanel;
        gm.currencyPanel = pm.currencyPanel;
        gm.upgradePanel = upgrades;
        gm.scoreBGPanel = pm.scoreBG;
        gm.ScoreLabel = pm.finalscorelabel;
        gm.buyLifePanel = Panel("BuyLifePanel", hud);
        gm.buttonPanel = Panel("ButtonPanel", hud);
        gm.uiDisableList = new[] { Obj("PauseButton", hud.transform), Obj("SpeedMeter", hud.transform) };
        // Fill runs after the explicit wiring, so only fields still null get blank objects.
        Fill(gm);
        Fill(pm);
        Fill(sd);
        Fill(entry);
        Fill(board);

        // Only scene 2 gets the ambulance indicator and its cutscene objects.
        if (ambulanceChase) {
            GameObject indicator = Obj("Indicator", hud.transform, default, typeof(Slider));
            indicator.tag = "Indicator";
            var chase = indicator.AddComponent<AmbulanceIndicator>();
            chase.chaseCamera = cam;
            chase.cutsceneCamera = Obj("Cutscene Camera", null, default, typeof(Camera));
            chase.cutsceneCamera.SetActive(false);
            chase.cutsceneAmbulance = Obj("CutsceneAmbulance", null, new Vector3(-60f, 0f, 0f));
            chase.cutsceneAmbulance.AddComponent<CutsceneAmbulance>();
            Fill(chase);
        }
        // The true argument includes inactive children; the ReviveTimer lies under the inactive
        // resume panel and would be skipped without it.
        foreach (CountDownTimer timer in hud.GetComponentsInChildren<CountDownTimer>(true)) {
            timer.GM = gm;
        }
        // These components are made above but get their blank references only here.
        foreach (Component c in new Component[] { Host.FindObjectOfType<FPSDisplay>(), Host.FindObjectOfType<SetRenderOrder>(), cam.GetComponent<CameraMovement>() }) {
            Fill(c);
        }
    }

    /// <summary>The store window with its two economy panels; each item's button buys it.</summary>
    static void Store()
    {
        // Every scene's store canvas carries the StoreObject tag.
        GameObject canvas = Obj("StoreCanvas");
        canvas.tag = "StoreObject";
        var window = canvas.AddComponent<AutoGameStoreWindow>();
        // Panel 0 holds the five upgrade ids and panel 1 the gem pack; the window's Item lookup
        // searches panel 0 by these names.
        string[][] items = {
            new[] { "flight_time", "turbo_time", "super_time", "magnet_time", "magnet_range" },
            new[] { AutoGameAssets.GEM_PACK_ITEM_ID }
        };
        window.economyPanels = new GameObject[items.Length];
        for (int p = 0; p < items.Length; p++) {
            window.economyPanels[p] = Obj(p == 0 ? "Upgrades" : "Gems", canvas.transform);
            window.economyPanels[p].SetActive(false);
            foreach (string id in items[p]) {
                GameObject item = Obj(id, window.economyPanels[p].transform, default, typeof(Image), typeof(Button));
                Obj("Counter", item.transform, default, typeof(Text));
                // The foreach variable is new for each item, so each button passes its own item
                // id.
                item.GetComponent<Button>().onClick.AddListener(() => window.onBuyItem(id));
            }
        }
    }

    /// <summary>
    /// The pool object's name and tag are the same, and ObjectPooler chooses its count list by the
    /// tag.
    /// </summary>
    static void Pool(GameObject manager, string tag, GameObject[] prefabs)
    {
        GameObject pool = Obj(tag, manager.transform);
        pool.tag = tag;
        pool.AddComponent<ObjectPooler>().pooledObjects = prefabs;
    }

    /// <summary>
    /// A road chunk starts at its position and runs along x; a trigger gate at its start. The
    /// bridge (1600 long) has six markers first, a deck, and bikes; other chunks have pedestrians,
    /// and some an obstacle group.
    /// </summary>
    static GameObject Chunk(string tag)
    {
        GameObject chunk = Obj(tag);
        chunk.tag = tag;
        chunk.AddComponent<RoadSpawner>();
        var gate = chunk.AddComponent<BoxCollider>();
        gate.isTrigger = true;
        // Centre 10 and size 20 put the gate from x 0 to 20, y -15 to 25 and z -30 to 30 in local
        // space.
        gate.center = new Vector3(10f, 5f, 0f);
        gate.size = new Vector3(20f, 40f, 60f);
        if (tag == "Road_Bridge") {
            chunk.AddComponent<BridgeCorrectRotation>();
            // Each row is an x and y; the markers rise to height 40 between x 700 and 900 and end
            // at x 1700.
            float[,] markers = { { 0f, 0f }, { 400f, 0f }, { 700f, 40f }, { 900f, 40f }, { 1200f, 0f }, { 1700f, 0f } };
            for (int i = 0; i < 6; i++) {
                Obj("Marker" + i, chunk.transform, new Vector3(markers[i, 0], markers[i, 1], 0f));
            }
            var deck = Obj("Deck", chunk.transform).AddComponent<BoxCollider>();
            deck.isTrigger = true;
            // Centre 800 and size 1600 make the deck run from x 0 to 1600.
            deck.center = new Vector3(800f, 0f, 0f);
            deck.size = new Vector3(1600f, 10f, 40f);
            // The two bikes sit at x 470, z -10 and x 490, z 10, one on each side.
            foreach (float z in new[] { -10f, 10f }) {
                GameObject bike = Obj("Bike", chunk.transform, new Vector3(480f + z, 0f, z));
                bike.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
                bike.AddComponent<BikeZigZag>();
            }
        } else if (tag != "Road_Tunnel") {
            foreach (float x in new[] { 150f, 300f }) {
                // The pedestrians sit at x 150, z 0 and x 300, z 8, each with a ScoreKeeper.
                GameObject walker = Obj("Pedestrian", chunk.transform, new Vector3(x, 0f, x == 150f ? 0f : 8f));
                walker.AddComponent<BoxCollider>().size = new Vector3(6f, 10f, 6f);
                walker.AddComponent<ScoreKeeper>();
            }
            // Only Road_Com and Road_St get the group, with obstacles at x 100, 200 and 300, all
            // at z 20.
            if (tag == "Road_Com" || tag == "Road_St") {
                GameObject group = Obj("Obstacles", chunk.transform);
                group.AddComponent<ShuffleObstacles>();
                for (int i = 0; i < 3; i++) {
                    Obj("Obstacle", group.transform, new Vector3(100f + 100f * i, 0f, 20f));
                }
            }
        }
        return Host.MakePrefab(chunk);
    }

    static GameObject Powerup(string tag)
    {
        GameObject powerup = Obj(tag);
        powerup.tag = tag;
        var box = powerup.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10f, 10f, 20f);
        Type[] pickups = { typeof(Turbo), typeof(Magnetism), typeof(Flight), typeof(SuperPower) };
        // Array.IndexOf picks the component at the tag's index in PowerupTags.
        powerup.AddComponent(pickups[Array.IndexOf(PowerupTags, tag)]);
        return Host.MakePrefab(powerup);
    }

    /// <summary>
    /// A vehicle model, off: child 0 the body (driver and a part), child 1 its particles; the
    /// auto's flying model holds its particles first.
    /// </summary>
    static GameObject Model(string name, Transform player, bool animated, bool particlesFirst)
    {
        GameObject model = Obj(name, player);
        if (animated) {
            model.AddComponent<Animator>();
        }
        GameObject particles = particlesFirst ? Obj("Particles", model.transform) : null;
        GameObject body = Obj("Body", model.transform);
        Obj("Driver", body.transform);
        Obj("Part", body.transform);
        (particles ?? Obj("Particles", model.transform)).SetActive(false);
        model.SetActive(false);
        return model;
    }

    static GameObject Panel(string name, GameObject hud)
    {
        GameObject panel = Obj(name, hud.transform);
        panel.SetActive(false);
        return panel;
    }

    static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default, params Type[] components)
    {
        // The GameObject constructor adds each listed component type.
        var go = new GameObject(name, components);
        // With false the local values are kept; a null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Field(Component c, string field, GameObject value)
    {
        // GetField finds only public fields; for a name with no such field it returns null and the
        // call throws.
        c.GetType().GetField(field).SetValue(c, value);
        return value;
    }

    /// <summary>Fills the unassigned inspector references of c with blank objects.</summary>
    static void Fill(Component c)
    {
        // DeclaredOnly skips fields inherited from base classes.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
            // Fields already wired keep their values.
            if (f.GetValue(c) != null) {
                continue;
            }
            Type t = f.FieldType;
            if (t == typeof(GameObject)) {
                f.SetValue(c, Obj(f.Name));
            } else if (typeof(Component).IsAssignableFrom(t)) {
                // A blank Button also gets an Image.
                GameObject blank = Obj(f.Name, null, default, t == typeof(Button) ? new[] { typeof(Image) } : Type.EmptyTypes);
                f.SetValue(c, blank.AddComponent(t));
            } else if (t == typeof(AudioClip) || t == typeof(Sprite) || t == typeof(Material)) {
                // AudioClip, Sprite and Material fields get a new asset named after the field;
                // fields of any other type are left null.
                var asset = (UnityEngine.Object)Activator.CreateInstance(t);
                asset.name = f.Name;
                f.SetValue(c, asset);
            }
        }
    }
}
