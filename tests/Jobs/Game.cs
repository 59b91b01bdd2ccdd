using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Assets.Code;
using Assets.Code.Screens;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using Example;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Jobs {
  /// <summary>
  /// One launch of the game as the example hosts it: a fresh stand-in world and player prefs, the shipped
  /// configuration (edited in memory), geocoding and analytics served on 127.0.0.1, the menu scene of SceneBuilder.
  /// </summary>
  sealed class Game : IDisposable {
    /// <summary>The configuration file the game's settings point at, as run.sh serves it.</summary>
    static readonly string shipped = Path.GetFullPath(here() + "/../../../Assets/config" + new Uri(LORVARELSettings.configurationUrls[0]).AbsolutePath);
    /// <summary>
    /// Reaches private, static and instance members, for the reflection done through field, get and
    /// set.
    /// </summary>
    const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Read once, when the class is first used, so every reset puts back the billingSupported
    /// future the first launch found, not one a test left behind.
    /// </summary>
    static readonly com.beltelor.LORVARELLib.Concurrent.Future<bool> billing = TLPIAB.billingSupported;

    public readonly Main main;
    public readonly string prefs;
    /// <summary>
    /// Each hit is the path and query plus the URL-decoded body; the server task fills it on
    /// another thread, hence the locks around it.
    /// </summary>
    public readonly List<string> log = new List<string>(), hits = new List<string>();
    readonly GameKind kind;
    readonly Action<JsonNode> edit;
    readonly HttpListener http = new HttpListener();
    readonly string config;

    /// <param name="menu">false: no scene, the test sets up the framework itself.</param>
    /// <param name="geocoded">false: the geocoding setting points where nothing listens.</param>
    public Game(GameKind kind = GameKind.plain, Action<JsonNode> edit = null, string prefs = null, bool menu = true, bool geocoded = true) {
      this.kind = kind;
      this.edit = edit;
      // GetTempFileName makes a unique path but also creates the file, so deleting it lets the
      // game start with no saved prefs.
      this.prefs = prefs ?? Path.GetTempFileName();
      if (prefs == null) File.Delete(this.prefs);
      var json = JsonNode.Parse(File.ReadAllText(shipped));
      // The edit runs on the parsed JSON before it is serialised; restart passes the same edit, so
      // a relaunch serves the same configuration.
      edit?.Invoke(json);
      config = json.ToJsonString();
      // Port 0 lets the system choose a free port; the TcpListener is stopped at once so that
      // HttpListener can take that port.
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      var url = $"http://127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}/";
      l.Stop();
      http.Prefixes.Add(url);
      http.Start();
      Task.Run(serve);
      // Statics are cleared before the URLs are pointed here and the menu is built, so nothing
      // from the last launch reaches the new one.
      reset(this.prefs);
      // shipped reads configurationUrls[0] while the class is being initialised, before any
      // constructor overwrites it here.
      LORVARELSettings.configurationUrls[0] = url + "config";
      LORVARELSettings.geocodingUrls[0] = geocoded ? url + "geo/csv" : "http://127.0.0.1:9/geo/csv";
      ClientImpl.collectUrl = url + "collect";
      if (menu) main = SceneBuilder.buildMenu(kind);
    }

    void reset(string prefs) {
      Host.reset(prefs);
      // The game may log from other threads, so adds take the same lock that lines reads under.
      Host.log = s => { lock (log) log.Add(s); };
      Application.platform = RuntimePlatform.Android;
      Application.isEditor = false;
      UnityEngine.Debug.isDebugBuild = true;
      AudioListener.volume = 1;
      set(typeof(Application), "logMessageReceived", null);
      set(typeof(LORVARELGame), "_instance", null);
      set(typeof(TLPIAB), "<initialized>k__BackingField", false);
      // The fields cleared just above and the queues below are private, so they are reached by
      // name through get and set.
      TLPIAB.billingSupported = billing;
      ((IDictionary)get(typeof(TLPIAB), "purchases")).Clear();
      foreach (var q in new[] { "querySKUsQueue", "purchaseProductQueue" }) {
        // Each queue is stopped and emptied; its inner queue's Clear is found by reflection
        // because that type is not named here.
        var queue = get(typeof(TLPIAB), q);
        set(queue, "running", false);
        get(queue, "queue").GetType().GetMethod("Clear").Invoke(get(queue, "queue"), null);
      }
      // Keeps only static handlers (Target null) on each non-billing event, dropping those bound
      // to objects of the last launch; with none left, Delegate.Combine of an empty array gives
      // null.
      foreach (var f in typeof(OpenIABEventManager).GetFields(all).Where(f => f.FieldType.IsSubclassOf(typeof(Delegate)) && !f.Name.StartsWith("billing")))
        f.SetValue(null, Delegate.Combine(((Delegate)f.GetValue(null))?.GetInvocationList().Where(d => d.Target == null).ToArray() ?? new Delegate[0]));
      ((Queue<System.Action>)get(typeof(OpenIABEventManager), "messages")).Clear();
      new GameObject("OpenIAB").AddComponent<OpenIABEventManager>();
      OpenIAB.testPaidSkus.Clear();
      OpenIAB.testQueryErrors.Clear();
      ((Queue<System.Action>)get(typeof(Vungle).Assembly.GetType("ServiceStandIns"), "queue")).Clear();
      Vungle.watchedSeconds = Vungle.adSeconds;
      ((IDictionary)get(DConsole.instance, "registered")).Clear();
      Dialog.currentDialog = null;
      Level.onLoad = null;
      Main.onLoad = null;
      PlayScreen.instance = null;
      foreach (var (rx, key, on) in new[] {
        (Settings.musicEnabled, "settings-music", true), (Settings.soundsEnabled, "settings-sounds", true),
        (Settings.accelerometerControls, "settings-accelerometer", false)
      }) {
        // Only the first subscriber stays; later ones, added by the last launch, are dropped.
        var subs = (IList)get(rx, "subscribers");
        while (subs.Count > 1) subs.RemoveAt(1);
        // Reloads the value from prefs: music and sounds default to on, the accelerometer to off.
        rx.value = PlayerPrefs.GetInt(key, on ? 1 : 0) != 0;
      }
    }

    /// <summary>
    /// Answers requests until the listener stops; GetContextAsync then throws, and the return ends
    /// the task.
    /// </summary>
    async Task serve() {
      while (http.IsListening) {
        HttpListenerContext c;
        try { c = await http.GetContextAsync(); } catch { return; }
        var body = new StreamReader(c.Request.InputStream).ReadToEnd();
        lock (hits) hits.Add(c.Request.Url.PathAndQuery + " " + WebUtility.UrlDecode(body));
        var path = c.Request.Url.AbsolutePath;
        var bytes = Encoding.UTF8.GetBytes(path == "/config" ? config : path == "/geo/csv" ? c.Request.RemoteEndPoint.Address + ",,,,,," : "");
        c.Response.ContentType = "application/json";
        c.Response.OutputStream.Write(bytes);
        c.Response.Close();
      }
    }

    /// <summary>Frames until the start screen shows and the configuration and ads are ready.</summary>
    public Game start() {
      until(() => screen == "StartScreen" && LORVARELGame.instance.ads.value.isDefined);
      return this;
    }

    /// <summary>The same player launching the game again.</summary>
    public Game restart() {
      // Once the listener is stopped, this object's Dispose returns at once, so cleanup falls to
      // the new Game, which owns the same prefs file.
      http.Stop();
      return new Game(kind, edit, prefs);
    }

    /// <summary>Leaves the statics as a fresh launch finds them, for the tests that come after.</summary>
    public void Dispose() {
      // Also makes a second Dispose do nothing.
      if (!http.IsListening) return;
      http.Stop();
      // Resets onto a separate prefs file, deleted just after together with the test's own.
      reset(prefs + ".end");
      Host.log = Console.WriteLine;
      File.Delete(prefs + ".end");
      File.Delete(prefs);
    }

    public void frames(int n) {
      for (var i = 0; i < n; i++) Host.frame();
    }

    /// <summary>Runs frames (in real time, for the answers over HTTP) until the condition holds.</summary>
    public void until(Func<bool> done, float seconds = 10) {
      // Sleeps 1 ms between frames so that answers from the server threads can arrive; after the
      // time limit it fails with the current screen and the whole log.
      for (var end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(1)) {
        if (DateTime.Now > end) Assert.Fail("timed out on " + screen + "; log:\n" + string.Join("\n", lines));
        Host.frame();
      }
    }

    public string screen => SceneBuilder.activeScreen(main)?.analyticsScreenName;

    public GameObject find(string name) => SceneBuilder.find(name) ?? throw new Exception("nothing named " + name);

    public bool shown(string name) => SceneBuilder.find(name)?.activeInHierarchy == true;

    public string text(string name) => find(name).GetComponent<Text>().text;

    public void click(string name) {
      // One frame after the click lets the handlers it triggers run.
      Host.click(find(name));
      Host.frame();
    }

    public void clickAll(params string[] names) {
      foreach (var n in names) click(n);
    }

    /// <summary>The open dialog's text, or null.</summary>
    public string dialog => Object.FindObjectsOfType<Dialog>().Where(d => d.overlay.activeSelf).Select(d => d.text.text).LastOrDefault();

    /// <summary>Answers the parental gate's sum rightly.</summary>
    public void passGate() {
      Assert.Equal("ParentalGateScreen", screen);
      // Expects the question as "a + b" with spaces: "3 + 4" gives parts 3 and 4 and a click on
      // "answer 7".
      var sum = text("parentalGate/question").Split(' ');
      click("answer " + (int.Parse(sum[0]) + int.Parse(sum[2])));
    }

    public string[] lines {
      get { lock (log) return log.ToArray(); }
    }

    public bool logged(string part) => lines.Any(l => l.Contains(part));

    /// <summary>Waits for an analytics hit with these category, action and label.</summary>
    public bool sent(string category, string action, string label) {
      // The & on both sides makes each field match whole, so a label "x" does not match "x2"; the
      // loop polls for up to 5 s because hits arrive on the server thread.
      var hit = $"&ec={category}&ea={action}&el={label}&";
      for (var end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(10))
        lock (hits) if (hits.Any(h => h.Contains(hit))) return true;
      return false;
    }

    /// <summary>From the start, world or car select screen to the play screen of that level.</summary>
    public void toLevel(string world = "Desert", string car = "Jeep", int level = 1) {
      // Each step is taken only if its screen shows, so this can begin at the start, world select
      // or car select screen; advanced levels show an info screen first.
      if (screen == "StartScreen") click("start");
      if (screen == "WorldSelectScreen") click(world);
      if (screen == "Car Select") click(car);
      click("Level " + level);
      if (screen == "AdvancedLevelInfoScreen") click("playButton");
      until(() => screen?.StartsWith("PlayScreen") == true);
    }

    public BaseCar car => PlayScreen.instance.car;

    /// <summary>The car touches a trigger (coin, star, finish), as Program's "touch".</summary>
    public void touch(string name) {
      var other = find(name);
      // Every transform under the car gets an enter from the other object, and the other gets one
      // from the car's body, so handlers on either side see the contact.
      foreach (var t in car.GetComponentsInChildren<Transform>()) Host.triggerEnter(t.gameObject, other);
      Host.triggerEnter(other, car.body.gameObject);
      Host.frame();
    }

    public void collide(string name, float speed) {
      var other = find(name);
      foreach (var wheel in new[] { car.leftWheel, car.rightWheel }) {
        // Each wheel and the object get one collision each, with opposite velocities of the given
        // speed along y.
        Host.collide(wheel.gameObject, other, new Vector2(0, speed));
        Host.collide(other, wheel.gameObject, new Vector2(0, -speed));
      }
    }

    public void win() {
      touch("Finish");
      until(() => !screen.StartsWith("PlayScreen"));
    }

    /// <summary>
    /// The implicit bool of Object skips clips that are null or destroyed.
    /// </summary>
    public int played(string clip) => Host.played.Count(c => c && c.name == clip);

    /// <summary>
    /// CallerFilePath fills in this source file's path, which shipped is resolved against.
    /// </summary>
    static string here([CallerFilePath] string path = null) => path;

    /// <summary>
    /// Walks up the base types until the name is found; a name found nowhere ends with a null type
    /// and throws.
    /// </summary>
    static FieldInfo field(Type t, string name) => t.GetField(name, all) ?? field(t.BaseType, name);
    /// <summary>
    /// A Type argument means a static field, read with a null target; anything else means an
    /// instance field of the object's runtime type.
    /// </summary>
    static object get(object o, string name) => field(o as Type ?? o.GetType(), name).GetValue(o is Type ? null : o);
    static void set(object o, string name, object v) => field(o as Type ?? o.GetType(), name).SetValue(o is Type ? null : o, v);
  }
}
