/*
 * Builds the game's whole scene tree in code and provides lookups for finding objects in it.
 * buildMenu creates the Main root inactive and attaches the parts that are made by hand. fill then
 * gives every serialized reference that is still empty a named child, and Host gets a builder for
 * each level scene. The root is activated only at the end, so every component wakes with its
 * references already in place. The static root is shared with find, which searches it together
 * with the active scene. set and lookups by name reach fields and types through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.Models;
using Assets.Code.Pony;
using Assets.Code.Screens;
using Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Sounds;
using Assets.Code.Spine;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Example {
  /// <summary>
  /// Builds the scenes as the Unity project holds them: the menu (Main and its bindings), the levels and "Empty".
  /// Objects are named after the fields that hold them; art is blank; the data is set here.
  /// </summary>
  public static class SceneBuilder {
    /// <summary>The sprite of every level's ground; the worlds' hit and drive sounds are keyed by it.</summary>
    static readonly Sprite ground = new Sprite { name = "ground" };
    /// <summary>The menu scene's root, kept across level loads.</summary>
    static GameObject root;

    /// <summary>Builds the menu scene, registers the level scenes and activates the scene (Main.Awake runs).</summary>
    public static Main buildMenu(GameKind kind) {
      // The root stays inactive while it is built. Components added to an inactive object are not
      // woken, so nothing runs before the final SetActive(true), when every field below is set.
      root = new GameObject("Main");
      root.SetActive(false);
      var main = root.AddComponent<Main>();
      main.car = car("Car", typeof(BaseCar));
      main.gameData = data(kind);
      main.audioBinding = new AudioBinding { source = add<AudioSource>("audioBinding", root) };
      main.splashGO = Host.prefab("splash");
      main.mudSplashGo = Host.prefab("mudSplash");
      main.smokeGo = Host.prefab("smoke");
      main.dialogGO = dialog();
      var s = main.screens = add<ScreensBinding>("screens", root);

      // Added inactive, as fill does for every screen. It is set before fill(s) so that call
      // leaves it alone.
      var p = s.play = add<PlayScreen>("play", s, false);
      p.camera = add<Camera>("camera", root);
      p.coinAudio = new Audio { clip = clip("coin") };
      // The two buttons are made by hand under defaultUIParent before fill(p) runs, and fill keeps
      // them because it only fills null fields. set reaches fields by name, private ones included.
      var controls = node("defaultUIParent", p);
      set(p, "defaultUIParent", controls);
      foreach (var n in new[] { "leftButton", "rightButton" }) set(p, n, add<UIDownUp>(n, controls));
      // fill(p) builds p's remaining children. The first AudioSource among them gets the 2-second
      // engine clip; inactive ones are searched too, since p is hidden.
      fill(p).GetComponentInChildren<AudioSource>(true).clip = clip("engine", 2);
      // Order matters: fill(s) creates the other screens hidden, then fill(main) creates whatever
      // Main still lacks, rateUs among them. Fields already set above, such as car and screens,
      // are skipped.
      fill(s);
      fill(main);
      // Ten forwarders, "answer 0" to "answer 9", under the parental gate that fill(s) just
      // created.
      s.parentalGate.answers = Enumerable.Range(0, 10).Select(i => add<UIClickForwarder>("answer " + i, s.parentalGate)).ToArray();
      var wb = s.worldSelect.button;
      // WorldTotalStars is fetched by name from the assembly that holds Main and added to a
      // totalStars child of the world button. Its text field is then set by reflection to a Text
      // on the same object.
      var stars = node("totalStars", wb);
      set(stars.AddComponent(typeof(Main).Assembly.GetType("Assets.Code.Screens.ScreenElements.WorldTotalStars")), "text",
        stars.AddComponent<Text>());
      // Each label is a Text child named label. This lets find locate the object by the words it
      // shows and climb to its clickable ancestor.
      label(wb.locked, "(locked)");
      label(wb.timed, "(timed)");
      label(s.levelSelect.button.locked, "(locked)");
      main.rateUs.url = "market://details?id=com.example.kidracing";

      // Levels are registered before the test-mode load below asks for the first of them.
      registerLevels(main.gameData);
      // A kept object may not be among the active scene's roots, so find adds root to its search
      // explicitly.
      Object.DontDestroyOnLoad(root);
      if (kind == GameKind.test) {
        // As when a level scene is opened in the editor: the level comes up with Main and is played in test mode.
        SceneManager.LoadScene(main.gameData.worlds[0].prefix + " 1");
        Level.onLoad = main.testMode;
      }
      root.SetActive(true);
      return main;
    }

    /// <summary>A builder for every level scene ("prefix n") of the worlds, and the scene "Empty".</summary>
    static void registerLevels(DataForGameType data) {
      // Each world gets LEVEL_COUNT names such as "Forest 3", all built by the same buildLevel, so
      // every level has the same layout. With GameKind.one only Desert's levels are registered.
      foreach (var w in data.worlds)
        for (var n = 1; n <= WorldModel.LEVEL_COUNT; n++) Host.registerScene(w.prefix + " " + n, buildLevel);
      Host.registerScene("Empty", () => { });
    }

    /// <summary>"Level" with its start, finish, three coins, an achievement star, ground and water.</summary>
    static void buildLevel() {
      // The level stays inactive until its children exist, so Level wakes only once they are in
      // place.
      var g = new GameObject("Level");
      g.SetActive(false);
      g.AddComponent<Level>();
      // The car starts 5 units above the ground pickup at x 0.
      node("Start Position", g).transform.localPosition = new Vector3(0, 5, 0);
      // Along x: ground at 0, coins at 20, 40 and 60, the star at 70, water at 80 and the finish
      // at 100. The star shares the coin tag.
      pickup("Finish", g, 100, "finish");
      for (var i = 1; i <= 3; i++) pickup("Coin " + i, g, 20 * i, "coin");
      pickup("Star", g, 70, "coin").AddComponent<AchievementStar>();
      pickup("Ground", g, 0).AddComponent<SpriteRenderer>().sprite = ground;
      pickup("Water", g, 80).AddComponent<WaterSplash>();
      g.SetActive(true);
    }

    /// <summary>The screen ScreenController shows (Main's private controller), or null before Main.Start.</summary>
    public static Assets.Code.Screen activeScreen(Main main) =>
      (typeof(Main).GetField("sc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main) as ScreenController)?.active.value;

    /// <summary>
    /// The object with that name or at the end of that path ("A/B"), active and clickable ones first, inactive
    /// included (but for objects kept across loads, as the debug console, which count when active); else the
    /// clickable object holding an active Text that shows that text.
    /// </summary>
    public static GameObject find(string name) {
      // "A/B" splits into [A, B], and matching starts from the last name.
      var path = name.Split('/');
      // Candidates are the trees of the active scene and of root, inactive objects included, plus
      // every object that FindObjectsOfType returns. Duplicates are harmless under FirstOrDefault.
      // The stable sorts put active clickable objects first, then other active ones, then inactive
      // clickable ones, then the rest. root must already be built by buildMenu.
      var all = SceneManager.GetActiveScene().GetRootGameObjects().Append(root)
        .SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Concat(Object.FindObjectsOfType<Transform>())
        .Select(t => t.gameObject)
        .OrderBy(g => !g.activeInHierarchy).ThenBy(g => !clickable(g)).ToList();
      // "play" matches any object named play, while "screens/play" matches only one whose parent
      // is named screens, whatever lies above that parent.
      var found = all.FirstOrDefault(g => at(g.transform, path, path.Length - 1));
      if (found) return found;
      // Fallback: the first active object whose own Text shows exactly the given string.
      var text = all.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Text>()?.text == name);
      for (var t = text?.transform; t != null; t = t.parent)
        if (clickable(t.gameObject)) return t.gameObject;
      // With no clickable ancestor this is the Text's own object, or null when no text matched.
      return text;
    }

    /// <summary>
    /// Only g's own components count, not those of its children.
    /// </summary>
    static bool clickable(GameObject g) => g.GetComponent<IPointerClickHandler>() != null || g.GetComponent<IPointerDownHandler>() != null;

    /// <summary>
    /// i indexes path from its end. i == 0 ends the match without checking further parents, and
    /// reaching a root before that fails it.
    /// </summary>
    static bool at(Transform t, string[] path, int i) =>
      t.name == path[i] && (i == 0 || t.parent != null && at(t.parent, path, i - 1));

    static DataForGameType data(GameKind kind) {
      // The pony and advanced kinds use subclasses carrying their extra prefab; every other kind
      // gets the base data.
      var d = kind == GameKind.pony ? new DataForGameTypePony { ponyScreenPrefab = ponyScreen() }
        : kind == GameKind.advanced ? new DataForGameTypeAdvanced {
          advancedLevelInfoScreenPrefab = fill(Host.prefab("Level Info").AddComponent<AdvancedLevelInfoScreen>())
        }
        : new DataForGameType();
      d.backgroundAudio = clip("menu music", 60);
      var css = fill(Host.prefab("Car Select").AddComponent<CarSelectScreen>());
      // Six car prefabs with wheel transforms. In the advanced kind the odd indexes (Truck,
      // Tractor, Monster) also get stats: acceleration 80, and 1 for the rest.
      var cars = new[] { "Jeep", "Truck", "Buggy", "Tractor", "Bus", "Monster" }.Select((n, i) => {
        var c = Host.prefab(n).AddComponent<CarSprites>();
        c.leftWheel = node("leftWheel", c).transform;
        c.rightWheel = node("rightWheel", c).transform;
        if (kind == GameKind.advanced && i % 2 == 1) {
          var a = c.gameObject.AddComponent<CarAdvancedStats>();
          a.acceleration = 80;
          a.maxSpeed = a.tilt = a.wheelsFriction = 1;
        }
        return c;
      }).ToArray();
      // Each world takes the first cars in order: Desert all 6, Forest 5, Snow 4. Snow alone has
      // gravity -8 instead of -9.81, and all worlds share one car select screen.
      d.worlds = new[] { ("Desert", "", -9.81f, 6), ("Forest", "world_forest", -9.81f, 5), ("Snow", "world_snow", -8f, 4) }
        .Select(w => world(w.Item1, w.Item2, w.Item3, cars.Take(w.Item4).ToArray(), css)).ToArray();
      // Advanced kind only: Desert runs in advanced mode with an AdvancedCar and its UI, and
      // Forest gets the boat as its custom car.
      if (kind == GameKind.advanced) {
        d.worlds[0].advancedMode = true;
        d.worlds[0].customCar = car("Advanced Car", typeof(AdvancedCar));
        d.worlds[0].customCar.customGameUIPrefab = advancedUI();
        d.worlds[1].customCar = boat();
      }
      // Keeping Desert alone also limits registerLevels to Desert's levels.
      if (kind == GameKind.one) d.worlds = d.worlds.Take(1).ToArray();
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
      // Volume falls linearly from 1 at distance 0 to 0 at 1, so 0.25 gives 0.75. The drive sound
      // reuses this curve.
      w.soundDistanceCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
      w.driveSoundData = new[] {
        new WorldBinding.DriveSound {
          sprite = ground, sound = new ContinuousSoundInfo { loop = clip("rolling", 2), curve = w.soundDistanceCurve }
        }
      };
      return w;
    }

    static BaseCar car(string name, Type type) {
      // type must derive from BaseCar, or the cast throws.
      var c = (BaseCar)Host.prefab(name).AddComponent(type);
      c.body = add<Rigidbody2D>("body", c);
      c.body.gameObject.AddComponent<Collider2D>();
      set(c, "centerOfMass", node("centerOfMass", c.body).transform);
      // The wheels hang off the car root, not the body, at x -1 and 1 and half a unit below.
      // centerOfMass is a child of the body.
      c.leftWheel = wheel("leftWheel", c, -1);
      c.rightWheel = wheel("rightWheel", c, 1);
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
      // BoatCar is found by name, and car() builds its body and wheels like any car. The trigger
      // and particle objects below all sit under the body.
      var b = car("Boat", typeof(Main).Assembly.GetType("Assets.Code.BoatCar"));
      set(b, "motorTrigger", add<Trigger2DStay>("motorTrigger", b.body));
      var particles = node("particlesParent", b.body);
      set(b, "particlesParent", particles.transform);
      set(b, "motorParticles", add<ParticleSystem>("motorParticles", particles));
      return b;
    }

    static AdvancedCarUI advancedUI() {
      var u = Host.prefab("Advanced UI").AddComponent<AdvancedCarUI>();
      // The four key buttons go under keyControlsParent and the two "2" buttons under
      // tiltControlsParent, before fill runs so that it keeps them.
      u.keyControlsParent = node("keyControlsParent", u);
      u.tiltControlsParent = node("tiltControlsParent", u);
      foreach (var n in new[] { "leftButton", "rightButton", "leftTilt", "rightTilt" }) set(u, n, add<UIDownUp>(n, u.keyControlsParent));
      foreach (var n in new[] { "leftButton2", "rightButton2" }) set(u, n, add<UIDownUp>(n, u.tiltControlsParent));
      fill(u);
      // These text objects come from fill above, so labels can only be added after it.
      label(u.backFlipText, "Back flip!");
      label(u.frontFlipText, "Front flip!");
      label(u.wheelieText, "Wheelie!");
      label(u.perfectRun, "Perfect run");
      return u;
    }

    static PonyCustomizeScreen ponyScreen() {
      // fill runs first so that itemButton and its images exist for the labels below.
      var p = fill(Host.prefab("Pony Screen").AddComponent<PonyCustomizeScreen>());
      var locks = new[] { PonyItemButton.LockType.UNLOCKED, PonyItemButton.LockType.GET_FREE, PonyItemButton.LockType.GET_PREMIUM };
      // Two tabs, Hat and Mane, each with a slot child named after it and three items, one per
      // lock type: "Hat 1" unlocked with region "Hat1", "Hat 2" free, "Hat 3" premium.
      p.tabs = new[] { "Hat", "Mane" }.Select(n => new PonyTab {
        name = n, icon = new Sprite(), slot = add<SpineAtlasRenderer>(n, p),
        items = locks.Select((l, i) => new PonyItem { name = n + " " + (i + 1), atlasRegion = n + (i + 1), lockType = l }).ToArray()
      }).ToArray();
      p.colors = new[] { new Color(1, 0.4f, 0.7f), new Color(0.3f, 0.5f, 1) }
        .Select(c => new PonyColor { colorDark = c, colorLight = c, material = new Material() }).ToArray();
      label(p.itemButton.equippedImage, "(equipped)");
      label(p.itemButton.getFreeImage, "(free)");
      label(p.itemButton.getPremiumImage, "(premium)");
      return p;
    }

    static Dialog dialog() {
      var g = Host.prefab("Dialog");
      // Added before Dialog, so the root's Transform is replaced by a RectTransform.
      g.AddComponent<RectTransform>();
      var d = g.AddComponent<Dialog>();
      d.button1 = node("button1", g);
      d.button2 = node("button2", g);
      foreach (var b in new[] { d.button1, d.button2 }) {
        b.AddComponent<Image>();
        label(b, "");
      }
      // fill builds the remaining fields, input among them, so the placeholder is attached
      // afterwards.
      fill(d);
      d.input.placeholder = add<Text>("placeholder", d.input);
      return d;
    }

    static GameObject pickup(string name, GameObject level, float x, string tag = "Untagged") {
      // The collider sits on a new child of the level, placed at x; the tag defaults to Untagged.
      var g = add<Collider2D>(name, level).gameObject;
      g.tag = tag;
      g.transform.localPosition = new Vector3(x, 0, 0);
      return g;
    }

    static SoundInfo sound(string name) => new SoundInfo { name = name, clips = new[] { clip(name) } };
    static AudioClip clip(string name, float seconds = 0.5f) => new AudioClip { name = name, length = seconds };
    static void label(GameObject g, string text) => add<Text>("label", g).text = text;

    static GameObject node(string name, Object parent, bool active = true) {
      var g = new GameObject(name);
      // parent may be a GameObject or any component, in which case its object is used; anything
      // else makes the cast throw. false keeps the child's local placement.
      g.transform.SetParent((parent as GameObject ?? ((Component)parent).gameObject).transform, false);
      g.SetActive(active);
      return g;
    }

    static T add<T>(string name, Object parent, bool active = true) where T : Component => node(name, parent, active).AddComponent<T>();

    /// <summary>
    /// DeclaredOnly because fill and set walk the base types themselves, so each level's fields,
    /// private ones included, are seen once.
    /// </summary>
    const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Each unset serialized field (public or [SerializeField]) of type GameObject, Transform or a concrete component
    /// but a car gets a child named after it holding that, itself filled so. Screens start hidden.
    /// </summary>
    static T fill<T>(T c) where T : Component {
      // Walks from the concrete type up to the first type in a UnityEngine namespace, so only the
      // game's own fields are visited. Every Component reaches such a type before BaseType runs
      // out.
      for (var t = c.GetType(); t.Namespace?.StartsWith("UnityEngine") != true; t = t.BaseType)
        foreach (var f in t.GetFields(fieldFlags)) {
          var type = f.FieldType;
          // Skipped: non-serialized fields, private fields without SerializeField, types other
          // than GameObject or a concrete component, cars (set by hand), and fields already set,
          // where Unity's == counts a destroyed object as null.
          if (f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) ||
              type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract ||
              typeof(BaseCar).IsAssignableFrom(type)) || (Object)f.GetValue(c) != null) continue;
          // The child is named after the field, such as parentalGate, and starts inactive when the
          // field holds a Screen.
          var g = node(f.Name, c, !typeof(Assets.Code.Screen).IsAssignableFrom(type));
          // A Graphic such as Text or Image first gets a RectTransform in place of the node's
          // Transform.
          if (typeof(Graphic).IsAssignableFrom(type)) g.AddComponent<RectTransform>();
          // A Transform field takes the node's own transform. Any other component is added and
          // then filled in turn, so nested bindings are built depth-first.
          f.SetValue(c, type == typeof(GameObject) ? g : type == typeof(Transform) ? g.transform : (object)fill(g.AddComponent(type)));
        }
      return c;
    }

    /// <summary>Sets a serialized field as the editor does (private [SerializeField] ones too).</summary>
    static void set(object o, string field, object value) {
      // Walks to base types until one declares the field. If none does, BaseType becomes null and
      // the loop throws.
      var t = o.GetType();
      while (t.GetField(field, fieldFlags) == null) t = t.BaseType;
      t.GetField(field, fieldFlags).SetValue(o, value);
    }
  }
}
