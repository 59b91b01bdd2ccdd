/*
 * Builds one WorldButton per world from a template and forwards each click as the clicked
 * WorldModel on worldClick. It redraws every button's badges whenever the screen is enabled and on
 * every tick.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen {
    public GameObject grid;
    public WorldButton button;
    public UIClickForwarder buyAll;

    private readonly List<WorldButton> buttons = new List<WorldButton>();
    private readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();

    public IObservable<WorldModel> worldClick { get { return _worldClick; } }

    public void init(WorldModel[] worlds) {
      // The first button is the template.
      button.gameObject.SetActive(false);
      foreach (var world in worlds) {
        var b = clone(button, grid);
        b.init(world);
        // Each closure captures its own world, because foreach gives a fresh variable on each
        // iteration.
        b.gameObject.uiClick().subscribe(_ => _worldClick.push(world));
        buttons.Add(b);
      }
    }

    public void refresh() {
      foreach (var b in buttons) b.refresh();
    }

    /// <summary>
    /// Lock state may have changed while the screen was hidden, so it is redrawn every time the
    /// screen is shown.
    /// </summary>
    internal void OnEnable() {
      refresh();
    }

    // Timed unlocks expire while the screen is shown.
    public override void tick() {
      refresh();
    }
  }
}
