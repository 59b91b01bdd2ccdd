/*
 * Builds the dress-up UI once in init from the tabs and colours set in the inspector, cloning a
 * template button for each tab, each colour and each item slot, then keeps the buttons in sync
 * through refresh. The open tab and colour are plain indices that button clicks change before
 * calling refresh. Worn items persist as serialized PonyItemData strings in PlayerPrefs, under one
 * key per tab, and init restores them onto each tab's slot. An item click resolves its lock state
 * and then either raises onLockedItemClick or unlocks, saves and wears the item.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Pony;
using Assets.Code.Screens.PonyCustomizeScreen;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  /// <summary>
  /// Dress-up: a tab per kind of item, the items of the open tab in the chosen colour. Clicking an
  /// item wears it; a premium one needs buy all.
  /// </summary>
  public class PonyCustomizeScreen : Screen {
    public PonyTab[] tabs;
    public PonyColor[] colors;
    public GameObject tabGrid, itemGrid, colorGrid;
    public PonyTabButton tabButton;
    public PonyItemButton itemButton;
    public Image colorButton;
    public UIClickForwarder play;
    public UIClickForwarder buyAll;

    /// <summary>
    /// Tracks which item-and-colour combinations are unlocked; lockType reads it, and itemClicked
    /// writes free unlocks into it.
    /// </summary>
    private readonly PonyUnlockables unlockables = new PonyUnlockables("pony-unlocked");
    private readonly List<PonyTabButton> tabButtons = new List<PonyTabButton>();
    private readonly List<PonyItemButton> itemButtons = new List<PonyItemButton>();
    private readonly Subject<Unit> _onLockedItemClick = new Subject<Unit>();
    private IRxVal<bool> unlockedAll;
    /// <summary>
    /// Indices into tabs and colors for the current selection; both start at 0, so the first tab
    /// and the first colour are shown until a button is clicked.
    /// </summary>
    private int tab, color;

    public IObservable<Unit> onLockedItemClick { get { return _onLockedItemClick; } }

    /// <summary>
    /// Call once: a second call would clone a second set of tab, colour and item buttons and
    /// subscribe their clicks again.
    /// </summary>
    public void init(IRxVal<bool> unlockedAll) {
      this.unlockedAll = unlockedAll;
      for (var i = 0; i < tabs.Length; i++) {
        // Copy the loop index so that each click handler captures its own tab number, not the
        // shared for-loop variable.
        var n = i;
        var b = clone(tabButton, tabGrid);
        b.name = tabs[i].name;
        b.setIcon(tabs[i].icon);
        b.gameObject.uiClick().subscribe(_ => { tab = n; refresh(); });
        tabButtons.Add(b);

        // An empty string means nothing was saved for this tab, so its slot keeps whatever the
        // scene set up.
        var equipped = PlayerPrefs.GetString(equippedKey(i), "");
        if (equipped != "") {
          var data = new PonyItemData(equipped);
          // Look up the saved item by name among this tab's items; First throws if no item of this
          // tab has that name.
          var item = tabs[i].items.First(it => it.name == data.name);
          wear(tabs[i], new ItemWithColor(item, colors[data.colorId]));
        }
      }
      for (var i = 0; i < colors.Length; i++) {
        var n = i;
        // Each colour stores its own position; restoring uses colors[data.colorId], so a saved
        // colorId is an index into this array.
        colors[i].index = i;
        var c = clone(colorButton, colorGrid);
        // Names are 1-based, so the colour at index 2 becomes "Color 3".
        c.name = "Color " + (i + 1);
        c.color = colors[i].colorLight;
        c.gameObject.uiClick().subscribe(_ => { color = n; refresh(); });
      }
      // All tabs share the item buttons, so make as many as the largest tab has items; tabs with
      // 4, 7 and 5 items give 7 buttons, and refresh hides the extra ones.
      for (var i = 0; i < tabs.Max(t => t.items.Length); i++) {
        var n = i;
        var b = clone(itemButton, itemGrid);
        // Button n always means item n of whichever tab is open when the click happens.
        b.gameObject.uiClick().subscribe(_ => itemClicked(n));
        itemButtons.Add(b);
      }
      // Hide the templates after cloning so that only the clones are visible.
      tabButton.gameObject.SetActive(false);
      colorButton.gameObject.SetActive(false);
      itemButton.gameObject.SetActive(false);
      // Owning everything changes every lock state, so redraw on each change of unlockedAll.
      unlockedAll.subscribe(_ => refresh());
    }

    /// <summary>
    /// One PlayerPrefs key per tab, built from the tab's name, so two tabs with the same name would
    /// share a saved item.
    /// </summary>
    private string equippedKey(int tabIndex) {
      return "pony-equipped-" + tabs[tabIndex].name;
    }

    /// <summary>
    /// Owning everything, or having unlocked this exact item-and-colour pair, reports UNLOCKED;
    /// otherwise the item's own configured lock type applies.
    /// </summary>
    private PonyItemButton.LockType lockType(ItemWithColor item) {
      return unlockedAll.value || unlockables.isUnlocked(new PonyItemData(item))
        ? PonyItemButton.LockType.UNLOCKED
        : item.item.lockType;
    }

    /// <summary>
    /// Pairs slot n of the open tab with the current colour, then acts on the lock state of that
    /// pair.
    /// </summary>
    private void itemClicked(int n) {
      var item = new ItemWithColor(tabs[tab].items[n], colors[color]);
      switch (lockType(item)) {
        // A premium item is neither saved nor worn; only the signal goes out, and the subscriber
        // decides what to show.
        case PonyItemButton.LockType.GET_PREMIUM:
          _onLockedItemClick.push(default(Unit));
          return;
        // A free item is unlocked for good on its first click, with a sparkle, and then falls
        // through to be saved and worn like an unlocked one.
        case PonyItemButton.LockType.GET_FREE:
          unlockables.unlock(new PonyItemData(item));
          itemButtons[n].sparkle();
          break;
      }
      // Saving before wearing lets the choice survive a restart; Save writes the PlayerPrefs to
      // disk right away.
      PlayerPrefs.SetString(equippedKey(tab), new PonyItemData(item).serialize());
      PlayerPrefs.Save();
      wear(tabs[tab], item);
      refresh();
    }

    /// <summary>
    /// Applies the item's atlas region, the colour's dark and light tints and the colour's material
    /// to the tab's slot; it is static because it touches only the given tab.
    /// </summary>
    private static void wear(PonyTab tab, ItemWithColor item) {
      tab.slot.setAtlasRegion(item.item.atlasRegion);
      tab.slot.set2Colors(item.colorData.colorDark, item.colorData.colorLight);
      tab.slot.setMaterialPrototype(item.colorData.material);
    }

    private void refresh() {
      // Highlight only the button of the open tab.
      for (var i = 0; i < tabButtons.Count; i++) tabButtons[i].setActive(i == tab);
      var items = tabs[tab].items;
      var equipped = PlayerPrefs.GetString(equippedKey(tab), "");
      // Buttons past the open tab's item count are hidden; the rest are rebound to that tab's
      // items in the current colour.
      for (var i = 0; i < itemButtons.Count; i++) {
        var b = itemButtons[i];
        b.gameObject.SetActive(i < items.Length);
        if (i < items.Length) {
          b.name = items[i].name;
          b.item = new ItemWithColor(items[i], colors[color]);
          b.setLockType(lockType(b.item));
          // Marked equipped only when the serialized string, which holds both the name and the
          // colour index, exactly matches the saved one, so the same item in another colour is not
          // marked.
          b.setEquipped(new PonyItemData(b.item).serialize() == equipped);
        }
      }
    }
  }
}
