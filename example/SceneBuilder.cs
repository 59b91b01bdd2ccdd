using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.Int;
using Assets.Code.Models;
using Assets.Code.Noviciate;
using Assets.Code.Pony;
using Assets.Code.Screens;
using Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Sounds;
using Assets.Code.Spine;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Example {
  /// <summary>
  /// Builds the scenes as the Unity project holds them: the menu scene (Main and every binding it reads), a scene per
  /// level and "Empty". Art is blank placeholders; worlds, SKUs, cars and levels are set here.
  /// </summary>
  public static class SceneBuilder {
    /// <summary>The sprite of every level's ground; the worlds' hit and drive sounds are keyed by it.</summary>
    public static readonly Sprite ground = new Sprite { name = "ground" };
    /// <summary>The menu scene's root, kept across level loads.</summary>
    public static GameObject root;

    /// <summary>Builds the menu scene, registers the level scenes and activates the scene (Main.Awake runs).</summary>
    public static Main buildMenu(GameKind kind) {
      root = new GameObject("Main");
      root.SetActive(false);
      var main = root.AddComponent<Main>();
      var canvas = node("Canvas", root);
      var s = main.screens = canvas.AddComponent<ScreensBinding>();

      var st = s.start = screen<StartScreen>(canvas);
      st.startImage = add<Image>("Play Image", st);
      st.start = button("Start", st);
      st.rate = button("Rate", st);

      var ws = s.worldSelect = screen<WorldSelectScreen>(canvas);
      ws.grid = node("Grid", ws);
      var wb = ws.button = add<WorldButton>("World", ws.grid);
      wb.image = add<Image>("Icon", wb);
      wb.label = text("Name", wb);
      wb.locked = text("Locked", wb, "(locked)").gameObject;
      wb.timed = text("Timed", wb, "(timed)").gameObject;
      var stars = node("Stars", wb);
      set(stars.AddComponent(typeof(Main).Assembly.GetType("Assets.Code.Screens.ScreenElements.WorldTotalStars")), "text",
        stars.AddComponent<Text>());
      ws.buyAll = button("Buy All", ws);

      s.carSelect = screen<CarSelectScreenForwarder>(canvas);

      var ls = s.levelSelect = screen<LevelSelectScreen>(canvas);
      ls.grid = node("Grid", ls);
      var lb = ls.button = add<LevelButton>("Level Button", ls.grid);
      lb.label = text("Number", lb);
      lb.stars = text("Stars", lb);
      lb.locked = text("Locked", lb, "(locked)").gameObject;

      var p = s.play = screen<PlayScreen>(canvas);
      var controls = node("Controls", p);
      var go = node("Go", controls);
      go.AddComponent<RectTransform>();
      go.AddComponent<SinusoidScale>();
      set(p, "defaultUIParent", controls);
      set(p, "goButtonImage", go.AddComponent<Image>());
      set(p, "rightButton", go.AddComponent<UIDownUp>());
      set(p, "leftButton", add<UIDownUp>("Go Left", controls));
      var engine = add<AudioSource>("Engine", p);
      engine.clip = clip("engine", 2);
      engine.loop = true;
      set(p, "carDriveAudio", engine);
      p.camera = add<Camera>("Main Camera", root);
      p.coinAudio = new Audio { clip = clip("coin") };

      var lf = s.levelFinished = screen<LevelFinishedScreenForwardwer>(canvas);
      lf.result = text("Result", lf);
      lf.coins = text("Coins", lf);
      lf.stars = text("Stars", lf);
      lf.restart = button("Restart", lf);
      lf.next = button("Next", lf);

      s.loading = screen<Assets.Code.Screen>(canvas, "Loading");

      var se = s.settings = screen<SettingsScreen>(canvas);
      se.controls = button("Controls", se);
      se.controlsLabel = text("Label", se.controls);
      se.music = button("Music", se);
      se.musicLabel = text("Label", se.music);
      se.restorePurchases = button("Restore Purchases", se);
      se.redeemField = add<InputField>("Code", se);
      se.redeemCode = button("Redeem", se);
      se.close = button("Close", se);

      var na = s.noAds = screen<NoAdsScreen>(canvas);
      na.unlockAllText = text("Unlock All", na, "Unlock all levels");
      na.allPrice = text("All Price", na);
      na.adsPrice = text("Ads Price", na);
      na.buyAll = button("Buy All", na);
      na.buyAds = button("Buy No Ads", na);

      var wu = s.worldUnlock = screen<WorldUnlockScreen>(canvas);
      wu.buyPack = button("Buy World", wu);
      wu.buyAll = button("Buy All", wu);
      wu.watchAds = button("Watch Ad", wu);
      wu.allPrice = text("All Price", wu);

      var pg = s.parentalGate = screen<ParentalGateScreen>(canvas);
      pg.question = text("Question", pg);
      pg.answers = Enumerable.Range(0, 10).Select(i => button("Answer " + i, pg)).ToArray();

      s.backButtonImage = add<Image>("Back", canvas);

      main.car = car("Car", typeof(BaseCar));
      main.background = add<SpriteRenderer>("Background", root);
      main.audioBinding = new AudioBinding { source = add<AudioSource>("Effects", root) };
      main.backgroundAudio = add<AudioSource>("Music", root);
      main.backgroundAudio.loop = true;
      main.noAds = button("No Ads", canvas);
      main.settings = button("Settings", canvas);
      main.offerwall = add<OfferwallButton>("Offerwall", canvas);
      main.menuTerrain = add<Ferr2DT_PathTerrain>("Menu Terrain", root);
      main.splashGO = Host.prefab("Splash");
      main.mudSplashGo = Host.prefab("Mud Splash");
      main.smokeGo = Host.prefab("Smoke");
      main.dialogGO = dialog();
      var r = main.rateUs = add<RateUs>("Rate Us", canvas);
      r.open = button("Open Rating", r);
      r.panel = node("Panel", r);
      text("Question", r.panel, "Do you like the game?");
      r.rate = button("Rate Now", r.panel);
      r.close = button("Close Rating", r.panel);
      r.url = "https://play.google.com/store/apps/details?id=com.example.funkidracings";
      main.canvasForeground = add<RectTransform>("Foreground", canvas);
      main.gameData = data(kind);

      registerLevels(main.gameData);
      Object.DontDestroyOnLoad(root);
      if (kind == GameKind.test) {
        // What opening a level scene in the editor gives: the level comes up with Main and plays in test mode.
        SceneManager.LoadScene(main.gameData.worlds[0].prefix + " 1");
        Level.onLoad = main.testMode;
      }
      root.SetActive(true);
      return main;
    }

    /// <summary>A builder for every level scene ("&lt;prefix&gt; &lt;n&gt;") of the worlds, and the scene "Empty".</summary>
    public static void registerLevels(DataForGameType data) {
      foreach (var w in data.worlds)
        for (var n = 1; n <= WorldModel.LEVEL_COUNT; n++) Host.registerScene(w.prefix + " " + n, () => buildLevel());
      Host.registerScene("Empty", () => { });
    }

    /// <summary>"Level" with its start, finish, three coins, an achievement star, ground and water.</summary>
    public static Level buildLevel() {
      var g = new GameObject("Level");
      g.SetActive(false);
      var level = g.AddComponent<Level>();
      node("Start Position", g).transform.localPosition = new Vector3(0, 5, 0);
      pickup("Finish", g, 100, "finish");
      for (var i = 1; i <= 3; i++) pickup("Coin " + i, g, 20 * i, "coin");
      pickup("Star", g, 70, "coin").gameObject.AddComponent<AchievementStar>();
      pickup("Ground", g, 0).gameObject.AddComponent<SpriteRenderer>().sprite = ground;
      pickup("Water", g, 80).gameObject.AddComponent<WaterSplash>();
      g.SetActive(true);
      return level;
    }

    /// <summary>The screen ScreenController shows (Main's private controller, read as the editor would), or null before Main.Start.</summary>
    public static Assets.Code.Screen activeScreen(Main main) =>
      (typeof(Main).GetField("sc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main) as ScreenController)?.active.value;

    /// <summary>
    /// The first object with that name or at the end of that path ("A/B"), active ones first, inactive included;
    /// "name#n" takes the n-th. Else the clickable object holding an active Text that shows that text.
    /// </summary>
    public static GameObject find(string name) {
      var parts = name.Split('#');
      var path = parts[0].Split('/');
      var all = SceneManager.GetActiveScene().GetRootGameObjects().Append(root)
        .SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
        .OrderBy(g => !g.activeInHierarchy).ToList();
      var found = all.Where(g => at(g.transform, path, path.Length - 1))
        .ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0);
      if (found) return found;
      var label = all.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Text>()?.text == parts[0]);
      for (var t = label?.transform; t != null; t = t.parent)
        if (t.GetComponent<IPointerClickHandler>() != null || t.GetComponent<IPointerDownHandler>() != null) return t.gameObject;
      return label;
    }

    static bool at(Transform t, string[] path, int i) =>
      t.name == path[i] && (i == 0 || t.parent != null && at(t.parent, path, i - 1));

    static DataForGameType data(GameKind kind) {
      var d = kind == GameKind.pony ? new DataForGameTypePony { ponyScreenPrefab = ponyScreen() }
        : kind == GameKind.advanced ? new DataForGameTypeAdvanced { advancedLevelInfoScreenPrefab = levelInfo() }
        : new DataForGameType();
      d.backgroundAudio = clip("menu music", 60);
      var css = Host.prefab("Car Select").AddComponent<CarSelectScreen>();
      var grid = node("Grid", css);
      var cb = add<CarButton>("Car", grid);
      cb.label = text("Name", cb);
      set(css, "grid", grid);
      set(css, "button", cb);
      set(css, "nextButton", button("Next", css));
      set(css, "prevButton", button("Prev", css));
      var cars = new[] { "Jeep", "Truck", "Buggy", "Tractor", "Bus", "Monster" }.Select((n, i) => {
        var c = Host.prefab(n).AddComponent<CarSprites>();
        c.leftWheel = node("Left Wheel", c).transform;
        c.rightWheel = node("Right Wheel", c).transform;
        if (kind == GameKind.advanced && i % 2 == 1) {
          var a = c.gameObject.AddComponent<CarAdvancedStats>();
          a.acceleration = 60 + 10 * i;
          a.maxSpeed = 2;
          a.tilt = 1;
          a.wheelsFriction = 0.8f;
        }
        return c;
      }).ToArray();
      d.worlds = new[] { ("Desert", "", -9.81f, 6), ("Forest", "world_forest", -9.81f, 5), ("Snow", "world_snow", -8f, 4) }
        .Select(w => world(w.Item1, w.Item2, w.Item3, cars.Take(w.Item4).ToArray(), css)).ToArray();
      if (kind == GameKind.advanced) {
        d.worlds[0].advancedMode = true;
        var adv = (AdvancedCar)car("Advanced Car", typeof(AdvancedCar));
        adv.customGameUIPrefab = advancedUI();
        d.worlds[0].customCar = adv;
        d.worlds[1].customCar = boat();
      }
      return d;
    }

    static WorldBinding world(string prefix, string sku, float gravity, CarSprites[] cars, CarSelectScreenBase css) {
      var w = Host.prefab(prefix).AddComponent<WorldBinding>();
      w.prefix = prefix;
      w.androidSKU = sku;
      w.gravity = gravity;
      w.cars = cars;
      w.carSelectScreenPrefab = css;
      w.background = new Sprite();
      w.playIcon = new Sprite();
      w.terrain = new Ferr2DT_TerrainMaterial();
      w.levelPackBackgroundAudio = clip(prefix + " music", 60);
      w.achievements = Enumerable.Repeat(1, WorldModel.LEVEL_COUNT).ToArray();
      w.carShakeSound = sound("shake");
      w.finishSound = sound("finish");
      w.hitSoundData = new[] { new WorldBinding.HitSound { sprite = ground, sound = sound("hit") } };
      var curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
      w.driveSoundData = new[] {
        new WorldBinding.DriveSound { sprite = ground, sound = new ContinuousSoundInfo { loop = clip("rolling", 2), curve = curve } }
      };
      w.soundDistanceCurve = curve;
      return w;
    }

    static BaseCar car(string name, Type type) {
      var c = (BaseCar)Host.prefab(name).AddComponent(type);
      c.body = add<Rigidbody2D>("Body", c);
      c.body.gameObject.AddComponent<Collider2D>();
      set(c, "centerOfMass", node("Center Of Mass", c.body).transform);
      c.leftWheel = wheel("Left Wheel", c, -1);
      c.rightWheel = wheel("Right Wheel", c, 1);
      return c;
    }

    static Rigidbody2D wheel(string name, Object car, float x) {
      var w = add<Rigidbody2D>(name, car);
      w.transform.localPosition = new Vector3(x, -0.5f, 0);
      w.gameObject.layer = 8;
      w.gameObject.AddComponent<Collider2D>().sharedMaterial = new PhysicsMaterial2D { friction = 0.5f };
      w.gameObject.AddComponent<HingeJoint2D>().useMotor = true;
      return w;
    }

    static BaseCar boat() {
      var b = car("Boat", typeof(Main).Assembly.GetType("Assets.Code.BoatCar"));
      set(b, "motorTrigger", add<Trigger2DStay>("Motor", b.body));
      var particles = node("Particles", b.body);
      set(b, "particlesParent", particles.transform);
      set(b, "motorParticles", add<ParticleSystem>("Wake", particles));
      return b;
    }

    static AdvancedCarUI advancedUI() {
      var u = Host.prefab("Advanced UI").AddComponent<AdvancedCarUI>();
      u.keyControlsParent = node("Buttons", u);
      u.leftButton = add<UIDownUp>("Brake", u.keyControlsParent);
      u.rightButton = add<UIDownUp>("Gas", u.keyControlsParent);
      u.leftTilt = add<UIDownUp>("Lean Back", u.keyControlsParent);
      u.rightTilt = add<UIDownUp>("Lean Forward", u.keyControlsParent);
      u.tiltControlsParent = node("Tilt", u);
      u.leftButton2 = add<UIDownUp>("Brake 2", u.tiltControlsParent);
      u.rightButton2 = add<UIDownUp>("Gas 2", u.tiltControlsParent);
      u.tiltBar = node("Tilt Bar", u);
      u.tiltIndicator = add<RectTransform>("Tilt Indicator", u.tiltBar);
      u.tiltIndicatorMaxOffset = 100;
      u.text = text("Info", u);
      u.backFlipAnim = banner("Back flip!", u, out u.backFlipText);
      u.frontFlipAnim = banner("Front flip!", u, out u.frontFlipText);
      u.wheelieAnim = banner("Wheelie!", u, out u.wheelieText);
      u.perfectRun = text("Perfect", u, "Perfect run").gameObject;
      return u;
    }

    static DOTweenAnimation banner(string s, Object parent, out GameObject g) {
      g = text(s, parent, s).gameObject;
      return g.AddComponent<DOTweenAnimation>();
    }

    static AdvancedLevelInfoScreen levelInfo() {
      var i = Host.prefab("Level Info").AddComponent<AdvancedLevelInfoScreen>();
      i.controlsTilt = button("Tilt Controls", i, "Controls: tilt").gameObject;
      i.controlsButtons = button("Button Controls", i, "Controls: buttons").gameObject;
      i.playButton = button("Play", i).gameObject;
      return i;
    }

    static PonyCustomizeScreen ponyScreen() {
      var p = Host.prefab("Pony Screen").AddComponent<PonyCustomizeScreen>();
      var pony = node("Pony", p);
      var locks = new[] { PonyItemButton.LockType.UNLOCKED, PonyItemButton.LockType.GET_FREE, PonyItemButton.LockType.GET_PREMIUM };
      p.tabs = new[] { "Hat", "Mane" }.Select(n => new PonyTab {
        name = n, icon = new Sprite(), slot = add<SpineAtlasRenderer>(n, pony),
        items = locks.Select((l, i) => new PonyItem { name = n + " " + (i + 1), atlasRegion = n + (i + 1), lockType = l }).ToArray()
      }).ToArray();
      p.colors = new[] { new Color(1, 0.4f, 0.7f), new Color(0.3f, 0.5f, 1) }
        .Select(c => new PonyColor { colorDark = c, colorLight = c, material = new Material() }).ToArray();
      p.tabGrid = node("Tabs", p);
      p.itemGrid = node("Items", p);
      p.colorGrid = node("Colors", p);
      var tb = p.tabButton = add<PonyTabButton>("Tab", p.tabGrid);
      tb.icon = add<Image>("Icon", tb);
      tb.back = add<Image>("Back", tb);
      tb.active = new Sprite();
      tb.inactive = new Sprite();
      var ib = p.itemButton = add<PonyItemButton>("Item", p.itemGrid);
      ib.atlasRenderer = add<SpineAtlasRenderer>("Icon", ib);
      ib.equippedImage = text("Equipped", ib, "(equipped)").gameObject;
      ib.getFreeImage = text("Free", ib, "(free)").gameObject;
      ib.getPremiumImage = text("Premium", ib, "(premium)").gameObject;
      p.colorButton = add<Image>("Color", p.colorGrid);
      p.play = button("Play", p);
      p.buyAll = button("Buy All", p);
      return p;
    }

    static Dialog dialog() {
      var g = Host.prefab("Dialog");
      g.AddComponent<RectTransform>();
      var d = g.AddComponent<Dialog>();
      d.text = text("Text", g);
      d.closeButton = button("Close Button", g).gameObject;
      d.button1 = dialogButton("Button 1", g);
      d.button2 = dialogButton("Button 2", g);
      d.overlay = node("Overlay", g);
      d.input = add<InputField>("Input", g);
      d.input.placeholder = text("Placeholder", d.input);
      d.greenSprite = new Sprite();
      d.orangeSprite = new Sprite();
      d.greenColor = new Color(0, 1, 0);
      d.orangeColor = new Color(1, 0.6f, 0);
      return d;
    }

    static GameObject dialogButton(string name, GameObject parent) {
      var b = node(name, parent);
      b.AddComponent<Image>();
      text("Label", b);
      return b;
    }

    static Collider2D pickup(string name, GameObject level, float x, string tag = "Untagged") {
      var c = add<Collider2D>(name, level);
      c.gameObject.tag = tag;
      c.transform.localPosition = new Vector3(x, 0, 0);
      return c;
    }

    static SoundInfo sound(string name) => new SoundInfo { name = name, clips = new[] { clip(name) } };
    static AudioClip clip(string name, float seconds = 0.5f) => new AudioClip { name = name, length = seconds };

    static GameObject node(string name, Object parent, bool active = true) {
      var g = new GameObject(name);
      g.transform.SetParent((parent as GameObject ?? ((Component)parent).gameObject).transform, false);
      g.SetActive(active);
      return g;
    }

    static T add<T>(string name, Object parent) where T : Component => node(name, parent).AddComponent<T>();

    /// <summary>Screens start hidden; ScreenController shows them.</summary>
    static T screen<T>(GameObject canvas, string name = null) where T : Component =>
      node(name ?? typeof(T).Name, canvas, false).AddComponent<T>();

    static UIClickForwarder button(string name, Object parent, string label = null) {
      var b = add<UIClickForwarder>(name, parent);
      if (label != null) text("Label", b, label);
      return b;
    }

    static Text text(string name, Object parent, string value = "") {
      var t = add<Text>(name, parent);
      t.text = value;
      return t;
    }

    /// <summary>Sets a serialized field the editor would (private [SerializeField] ones included).</summary>
    static void set(object o, string field, object value) {
      for (var t = o.GetType(); ; t = t.BaseType) {
        var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        if (f != null) {
          f.SetValue(o, value);
          return;
        }
      }
    }
  }
}
