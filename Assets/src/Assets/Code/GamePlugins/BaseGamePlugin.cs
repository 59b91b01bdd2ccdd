using Assets.Code.Models;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.GamePlugins {
  /// <summary>
  /// Game rules of one world, set as components of its prefab; set up on every level load.
  /// </summary>
  public abstract class BaseGamePlugin : MonoBehaviour {
    public abstract void init(WorldBinding world, PlayScreen playScreen);
  }
}
