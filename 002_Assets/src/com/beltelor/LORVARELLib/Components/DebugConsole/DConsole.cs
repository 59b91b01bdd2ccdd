using System.Collections.Generic;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>Named debug commands ("registrar/name") that can be listed and run.</summary>
  public class DConsole {
    public static readonly bool enabled = Debug.isDebugBuild;
    public static readonly DConsole instance = new DConsole();

    readonly Dictionary<string, Fn<string>> registered = new Dictionary<string, Fn<string>>();

    public IEnumerable<string> commands => registered.Keys;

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
        console.registered[prefix + "/" + name] = () => $"{run()}";
      }

      public void register(string name, Act run) {
        console.registered[prefix + "/" + name] = () => { run(); return ""; };
      }
    }

    /// <summary>Pressing ` logs the command list.</summary>
    public static void registerDebugSequence() {
      var go = new GameObject("DConsole");
      Object.DontDestroyOnLoad(go);
      go.AddComponent<Sequence>();
    }

    class Sequence : MonoBehaviour {
      void Update() {
        if (Input.GetKeyDown(KeyCode.BackQuote))
          Log.info("DConsole commands:\n" + string.Join("\n", instance.commands));
      }
    }
  }
}
