/*
 * Keeps a set of unlocked items persisted in PlayerPrefs under the given key. It loads once on
 * construction, and each new unlock rewrites the whole set as '|'-joined "name:colorId" entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Pony
{
  public class PonyUnlockables
  {
    private readonly string prefsName;
    private readonly HashSet<PonyItemData> unlockedItems = new HashSet<PonyItemData>();

    public PonyUnlockables(string prefsName) {
      this.prefsName = prefsName;
      loadPrefs();
    }

    public bool isUnlocked(PonyItemData item) {
      return unlockedItems.Contains(item);
    }

    public void unlock(PonyItemData item) {
      // Saves only when the item is new, so repeated unlocks cause no writes.
      if (!unlockedItems.Contains(item)) {
        unlockedItems.Add(item);
        savePrefs();
      }
    }

    void loadPrefs() {
      // A missing key yields an empty string, which splits into no entries and leaves the set
      // empty.
      var serialized = PlayerPrefs.GetString(prefsName, "");
      try {
        var items =
          serialized.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries)
          .Select(item => new PonyItemData(item));

        foreach (var item in items) {
          unlockedItems.Add(item);
        }
      } catch (System.Exception e) {
        Log.error("Failed parsing PonyUnlockables. data: " + serialized);
        if (Log.isDebug) Log.error(e);
      }
    }

    void savePrefs() {
      var str =
        string.Join("|",
          unlockedItems
            .Select(it => it.serialize())
            .ToArray()
        );
      PlayerPrefs.SetString(prefsName, str);
      PlayerPrefs.Save();
    }
  }
}
