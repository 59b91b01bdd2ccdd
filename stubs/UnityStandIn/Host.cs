// Stand-in for Unity: the engine's host side, which a program or test drives: player loop, input, contacts, scenes, prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn {
  /// <summary>
  /// Build a scene (or prefab) with its root inactive, wire the fields, then activate it: Awake and OnEnable run on
  /// activation, as when Unity loads a scene. Prefabs are built under <see cref="prefab"/>, outside the scene.
  /// Application.platform/isEditor and Debug.isDebugBuild are set directly.
  /// </summary>
  public static class Host {
    /// <summary>Real (unscaled) seconds a frame takes.</summary>
    public const float frameSeconds = 1f / 60;
    /// <summary>Receives every Debug.Log* line; writes to the console unless replaced.</summary>
    public static Action<string> log = Console.WriteLine;
    /// <summary>Every clip an AudioSource played, in order.</summary>
    public static readonly List<AudioClip> played = new List<AudioClip>();
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly List<(Object o, float at)> doomed = new List<(Object, float)>();
    internal static string nextScene;
    static float fixedTime;

    /// <summary>Destroys everything and starts again from time 0, with no scenes, input or played clips.</summary>
    public static void reset(string prefsPath) {
      foreach (var g in GameObject.all.ToArray()) if (g.transform.parent is null) g.destroy();
      GameObject.all.Clear();
      Coroutine.running.Clear();
      scenes.Clear();
      doomed.Clear();
      played.Clear();
      nextScene = null;
      SceneManager.active = new Scene("");
      Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = fixedTime = 0;
      Time.frameCount = 0;
      Time.timeScale = 1;
      Input.held.Clear();
      Input.down.Clear();
      Input.up.Clear();
      Input.acceleration = Vector3.zero;
      PlayerPrefs.path = prefsPath;
    }

    public static void runFrames(int n) {
      for (var i = 0; i < n; i++) frame();
    }

    /// <summary>
    /// One frame: a pending scene load, delayed destroys, Start, FixedUpdate and a physics step per fixedDeltaTime of
    /// scaled time, Update, coroutines, LateUpdate.
    /// </summary>
    public static void frame() {
      if (nextScene != null) loadScene();
      Time.frameCount++;
      Time.unscaledDeltaTime = frameSeconds;
      Time.realtimeSinceStartup += frameSeconds;
      var dt = Time.deltaTime = frameSeconds * Time.timeScale;
      Time.time += dt;
      foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) {
        doomed.Remove(d);
        d.o.destroy();
      }
      foreach (var b in behaviours())
        if (!b.started) {
          b.started = true;
          if (b.send("Start") is IEnumerator routine) b.StartCoroutine(routine);
        }
      Time.deltaTime = Time.fixedDeltaTime;
      for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) {
        each("FixedUpdate");
        var bodies = Object.FindObjectsOfType<Rigidbody2D>();
        foreach (var r in bodies) r.integrate(Time.fixedDeltaTime);
        foreach (var r in bodies) r.move(Time.fixedDeltaTime);
      }
      Time.deltaTime = dt;
      each("Update");
      foreach (var c in Coroutine.running.ToArray()) c.resume();
      Coroutine.running.RemoveAll(c => c.done);
      each("LateUpdate");
      Input.down.Clear();
      Input.up.Clear();
    }

    static IEnumerable<MonoBehaviour> behaviours() =>
      GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray())
        .OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled);

    static void each(string message) {
      foreach (var b in behaviours()) if (b.started) b.send(message);
    }

    static void loadScene() {
      var name = nextScene;
      nextScene = null;
      foreach (var g in SceneManager.active.GetRootGameObjects()) g.destroy();
      SceneManager.active = new Scene(name);
      if (scenes.TryGetValue(name, out var build)) build();
    }

    /// <summary>What SceneManager.LoadScene(name) builds; a name with no builder loads an empty scene.</summary>
    public static void registerScene(string name, Action build) => scenes[name] = build;

    /// <summary>A new prefab root: outside the scene, it gets no messages; Instantiate puts clones in the scene.</summary>
    public static GameObject prefab(string name) => new GameObject(name) { asset = true };

    public static void keyDown(KeyCode key) {
      Input.held.Add(key);
      Input.down.Add(key);
    }

    public static void keyUp(KeyCode key) {
      Input.held.Remove(key);
      Input.up.Add(key);
    }

    public static void setAcceleration(Vector3 a) => Input.acceleration = a;

    public static void click(GameObject target) => pointer<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));
    public static void pointerDown(GameObject target) => pointer<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData()));
    public static void pointerUp(GameObject target) => pointer<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData()));

    static void pointer<T>(GameObject target, Action<T> handle) {
      foreach (var h in target.GetComponents<T>()) if (h is Behaviour b && b.isActiveAndEnabled) handle(h);
    }

    public static void collide(GameObject target, GameObject other, Vector2 relativeVelocity, bool stay = false) =>
      send(target, stay ? "OnCollisionStay2D" : "OnCollisionEnter2D", new Collision2D {
        gameObject = other, collider = other.GetComponent<Collider2D>(), rigidbody = other.GetComponent<Rigidbody2D>(),
        relativeVelocity = relativeVelocity
      });

    public static void triggerEnter(GameObject target, GameObject other) => send(target, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
    public static void triggerExit(GameObject target, GameObject other) => send(target, "OnTriggerExit2D", other.GetComponent<Collider2D>());

    /// <summary>Sends a message to every script of an active target, enabled or not (as Unity sends contacts).</summary>
    static void send(GameObject target, string message, object arg) {
      if (target.activeInHierarchy) foreach (var b in target.GetComponents<MonoBehaviour>()) b.send(message, arg);
    }
  }
}
