/*
 * Keeps a registry of named debug commands and a back-quote toggle that shows them as clickable
 * objects. Code gets a Registrar for a prefix and registers functions under prefix/name, and each
 * is stored as a function returning a string. registerDebugSequence creates a persistent object
 * whose Sequence component builds one child per command, each with a Button that runs it on click.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>Named debug commands ("registrar/name") that can be listed and run.</summary>
  public class DConsole {
    public static readonly bool enabled = Debug.isDebugBuild;
    public static readonly DConsole instance = new DConsole();

    /// <summary>
    /// Keyed by prefix/name; registering the same key again replaces the earlier command.
    /// </summary>
    readonly Dictionary<string, Fn<string>> registered = new Dictionary<string, Fn<string>>();

    public IEnumerable<string> commands => registered.Keys;

    /// <summary>
    /// An unknown name throws, as the dictionary indexer does.
    /// </summary>
    public string run(string fullName) => registered[fullName]();

    public Registrar registrarFor(string prefix) => new Registrar(this, prefix);

    public class Registrar {
      readonly DConsole console;
      readonly string prefix;

      public Registrar(DConsole console, string prefix) {
        this.console = console;
        this.prefix = prefix;
      }

      public void register<A>(string name, Fn<A> run) {
        // The result becomes text each time the command runs, not at registration.
        console.registered[prefix + "/" + name] = () => $"{run()}";
      }

      public void register(string name, Act run) {
        // Actions report an empty string.
        console.registered[prefix + "/" + name] = () => { run(); return ""; };
      }
    }

    /// <summary>
    /// Pressing ` opens the console: it logs the command list and shows a button per command under the "DConsole"
    /// object; pressing it again closes the console.
    /// </summary>
    public static void registerDebugSequence() {
      var go = new GameObject("DConsole");
      Object.DontDestroyOnLoad(go);
      go.AddComponent<Sequence>();
    }

    class Sequence : MonoBehaviour {
      GameObject[] buttons = new GameObject[0];

      void Update() {
        if (!Input.GetKeyDown(KeyCode.BackQuote)) return;
        // If the console is open, this press closes it by destroying the buttons.
        if (buttons.Length > 0) {
          foreach (var b in buttons) Destroy(b);
          buttons = new GameObject[0];
          return;
        }
        Log.info("DConsole commands:\n" + string.Join("\n", instance.commands));
        // The buttons show only the commands registered at the moment of opening.
        buttons = instance.commands.Select(command => {
          var go = new GameObject(command);
          go.transform.SetParent(transform, false);
          go.AddComponent<Text>().text = command;
          go.AddComponent<Button>().command = command;
          return go;
        }).ToArray();
      }
    }

    /// <summary>Runs its command when clicked and logs the result.</summary>
    class Button : MonoBehaviour, IPointerClickHandler {
      public string command;

      public void OnPointerClick(PointerEventData eventData) => Log.info($"{command}: {instance.run(command)}");
    }
  }
}
