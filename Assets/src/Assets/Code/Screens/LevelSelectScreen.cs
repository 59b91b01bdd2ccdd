using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class LevelSelectScreen : Screen {
    public GameObject grid;
    public LevelButton button;

    private readonly List<LevelButton> buttons = new List<LevelButton>();
    private readonly Subject<int> _levelClick = new Subject<int>();

    /// <summary>
    /// The clicked level, 1-based.
    /// </summary>
    public IObservable<int> levelClick { get { return _levelClick; } }

    protected override void init() {
      // The first button is the template.
      button.gameObject.SetActive(false);
      for (var level = 1; level <= WorldModel.LEVEL_COUNT; level++) {
        var b = clone(button, grid);
        b.name = "Level " + level;
        var number = level;
        b.gameObject.uiClick().subscribe(_ => _levelClick.push(number));
        buttons.Add(b);
      }
    }

    // The selected world and its progress change while the screen is hidden.
    internal void OnEnable() {
      for (var i = 0; i < buttons.Count; i++) {
        buttons[i].set(i + 1, world.getAchievements(i + 1), world.canPlayLevel(i + 1));
      }
    }
  }
}
