/*
 * Holds the scene's screen references; extra screens made from prefabs are added before init so
 * that they become part of allScreens. Every frame it turns an Escape press, which Unity also
 * reports for the Android back button, into a backKey event.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class ScreensBinding : MonoBehaviour {
    public StartScreen start;
    public WorldSelectScreen worldSelect;
    public CarSelectScreenForwarder carSelect;
    public LevelSelectScreen levelSelect;
    public PlayScreen play;
    public LevelFinishedScreenForwardwer levelFinished;
    public Screen loading;
    public SettingsScreen settings;
    public NoAdsScreen noAds;
    public WorldUnlockScreen worldUnlock;
    public ParentalGateScreen parentalGate;
    public Image backButtonImage;

    private readonly List<Screen> customScreens = new List<Screen>();
    internal readonly Subject<Unit> backKey = new Subject<Unit>();

    public Screen[] allScreens { get; private set; }

    /// <summary>
    /// Parented with worldPositionStays set to false so the clone keeps its prefab layout under
    /// this object; add screens before init, because screens added later are not in allScreens.
    /// </summary>
    public T addCustomGameScreen<T>(T prefab) where T : Screen {
      var screen = Instantiate(prefab);
      screen.transform.SetParent(transform, false);
      customScreens.Add(screen);
      return screen;
    }

    /// <summary>
    /// Collects the screens and hides them all; ScreenController shows one at a time.
    /// </summary>
    public void init() {
      // loading is not in this list, so init does not hide it.
      allScreens = new Screen[] {
        start, worldSelect, carSelect, levelSelect, play, levelFinished, settings, noAds,
        worldUnlock, parentalGate
      }.Concat(customScreens).ToArray();
      foreach (var s in allScreens) s.gameObject.SetActive(false);
    }

    internal void Update() {
      // GetKeyDown is true only on the frame the key goes down, so holding the key gives a single
      // event.
      if (Input.GetKeyDown(KeyCode.Escape)) backKey.push(default(Unit));
    }
  }
}
