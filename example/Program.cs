/*
 * Plays the game headless. Main builds the menu for the kind named by the first argument (plain
 * when none is given), then reads commands until input ends or quit is given. run turns each
 * command into host input. Any exception from a command is printed as an error line, and the loop
 * goes on. show prints the state after every command and clears the collected log lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Assets.Code;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Example {
  /// <summary>
  /// Hosts the game as Unity does and plays it from commands on standard input, one a line: frames N | click X | down X |
  /// up X | key KeyCode down|up | tilt x | touch X | leave X | collide X [speed] | show | # comment | quit
  /// (X: see SceneBuilder.find). After each: the screen, texts, buttons, car, sounds played and log lines.
  /// </summary>
  public static class Program {
    static readonly List<string> log = new List<string>();
    static int played;

    public static void Main(string[] args) {
      // Makes parsing of tilt and speed, and the F1 formatting in show, use a dot whatever the
      // machine's locale.
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
      Host.reset("example.prefs");
      Host.log = log.Add;
      var main = SceneBuilder.buildMenu(args.Length > 0 ? Enum.Parse<GameKind>(args[0]) : GameKind.plain);
      show(main);
      string line;
      while ((line = Console.ReadLine()) != null) {
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) continue;
        if (line == "quit") return;
        Console.WriteLine("> " + line);
        // The line is split at the first space only, so the argument keeps its own spaces, as key
        // and collide need.
        var words = line.Split(' ', 2);
        var arg = words.Length > 1 ? words[1] : "";
        try {
          run(words[0], arg);
        }
        catch (Exception e) {
          Console.WriteLine("  error: " + e.Message);
        }
        show(main);
      }
    }

    static void run(string command, string arg) {
      switch (command) {
        case "frames":
          // Frames take real time, so the configuration and ads answer as they would on a phone.
          for (var i = int.Parse(arg); i > 0; i--) {
            Host.frame();
            Thread.Sleep((int)(Host.frameSeconds * 1000));
          }
          break;
        case "click": Host.click(need(arg)); break;
        case "down": Host.pointerDown(need(arg)); break;
        case "up": Host.pointerUp(need(arg)); break;
        case "key":
          var k = arg.Split(' ');
          var key = Enum.Parse<KeyCode>(k[0]);
          if (k[1] == "down") Host.keyDown(key);
          else Host.keyUp(key);
          break;
        case "tilt": Host.setAcceleration(new Vector3(float.Parse(arg), 0, 0)); break;
        case "touch": touch(arg, Host.triggerEnter); break;
        case "leave": touch(arg, Host.triggerExit); break;
        case "collide":
          // The whole argument is tried as a name first; only when nothing has that name is the
          // last word read as the speed. For example, "rock 8" hits rock at speed 8, and a bare
          // name uses speed 5.
          var whole = SceneBuilder.find(arg);
          var other = whole ?? need(arg[..arg.LastIndexOf(' ')]);
          var speed = whole ? 5 : float.Parse(arg[(arg.LastIndexOf(' ') + 1)..]);
          var car = playerCar();
          // Both wheels report the contact, and each side sees the velocity with the opposite
          // sign.
          foreach (var wheel in new[] { car.leftWheel, car.rightWheel }) {
            Host.collide(wheel.gameObject, other, new Vector2(0, speed));
            Host.collide(other, wheel.gameObject, new Vector2(0, -speed));
          }
          break;
        case "show": break;
        default: throw new Exception("unknown command");
      }
    }

    /// <summary>The car's objects and the other object get the message, as in Unity.</summary>
    static void touch(string name, Action<GameObject, GameObject> send) {
      var other = need(name);
      if (!other.GetComponent<Collider2D>()) throw new Exception(name + " has no collider");
      var car = playerCar();
      // GetComponentsInChildren includes the car's own transform, so the root and every child get
      // the message, while the other object gets it once, paired with the body.
      foreach (var t in car.GetComponentsInChildren<Transform>()) send(t.gameObject, other);
      send(other, car.body.gameObject);
    }

    /// <summary>
    /// This throws unless the play screen exists and has a car, so touch and collide outside play
    /// print an error line.
    /// </summary>
    static BaseCar playerCar() =>
      PlayScreen.instance && PlayScreen.instance.car ? PlayScreen.instance.car : throw new Exception("no car is playing");

    static GameObject need(string name) => SceneBuilder.find(name) ?? throw new Exception("nothing named " + name);

    static void show(Assets.Code.Main main) {
      var screen = SceneBuilder.activeScreen(main);
      Console.WriteLine("  screen: " + (screen ? screen.analyticsScreenName : "-"));
      // Empty texts are dropped, and line breaks become "; ", so each text stays on one output
      // line.
      var texts = Object.FindObjectsOfType<Text>().Select(t => t.text.Trim().Replace("\n", "; ")).Where(t => t != "");
      Console.WriteLine("  texts: " + string.Join(" | ", texts));
      var buttons = Object.FindObjectsOfType<MonoBehaviour>()
        .Where(b => b is IPointerClickHandler || b is IPointerDownHandler).Select(b => b.name).Distinct();
      Console.WriteLine("  buttons: " + string.Join(", ", buttons));
      var car = PlayScreen.instance ? PlayScreen.instance.car : null;
      if (car && car.body) {
        Vector3 at = car.body.transform.position;
        Console.WriteLine($"  car: x {at.x:F1} y {at.y:F1} speed {car.body.velocity.magnitude:F1} angle {car.body.transform.eulerAngles.z:F0}");
      }
      // played counts the sounds already printed, so only clips added since the last show are
      // listed; a null clip prints as "-".
      if (Host.played.Count > played)
        Console.WriteLine("  sounds: " + string.Join(", ", Host.played.Skip(played).Select(c => c ? c.name : "-")));
      played = Host.played.Count;
      foreach (var l in log) {
        var s = l.Split('\n')[0];
        // Only the first line of each entry is printed, cut to 160 characters, and " ..." marks
        // any entry that was shortened.
        if (s.Length > 160) s = s.Substring(0, 160);
        Console.WriteLine("  log: " + s + (s == l ? "" : " ..."));
      }
      log.Clear();
    }
  }
}
