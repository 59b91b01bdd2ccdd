// Stand-in for Unity: Input, whose state the host sets (UnityStandIn.Host.keyDown/keyUp/setAcceleration).
using System.Collections.Generic;

namespace UnityEngine {
  public static class Input {
    /// <summary>
    /// Filled only by the host, not from a keyboard as in Unity.
    /// </summary>
    internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
    public static Vector3 acceleration { get; internal set; }

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
  }
}
