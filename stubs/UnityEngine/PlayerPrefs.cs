// Stand-in for Unity: PlayerPrefs, kept in a JSON file (path) that is written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  public static class PlayerPrefs {
    /// <summary>The file; set by UnityStandIn.Host.reset, read again when it changes.</summary>
    internal static string path;
    static string loadedPath;
    static Dictionary<string, string> values;

    static Dictionary<string, string> all {
      get {
        if (loadedPath != path) {
          loadedPath = path;
          values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }
        return values;
      }
    }

    // Values are stored with a type letter in front: s or i.
    static string get(string key, char type) => all.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;

    static void set(string key, char type, string value) {
      all[key] = type + value;
      Save();
    }

    public static string GetString(string key, string defaultValue = "") => get(key, 's') ?? defaultValue;
    public static void SetString(string key, string value) => set(key, 's', value);
    public static int GetInt(string key, int defaultValue = 0) => get(key, 'i') is string s ? int.Parse(s) : defaultValue;
    public static void SetInt(string key, int value) => set(key, 'i', value.ToString());
    public static bool HasKey(string key) => all.ContainsKey(key);

    public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(all));
  }
}
