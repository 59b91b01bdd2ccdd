using UnityEngine;

namespace com.beltelor.LORVARELLib.Data.PrefValue {
  /// <summary>Values stored in PlayerPrefs, saved on every write.</summary>
  public static class PrefValue {
    public static Val<bool> boolean(string key, bool defaultValue) =>
      new Val<bool>(
        () => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0,
        v => {
          PlayerPrefs.SetInt(key, v ? 1 : 0);
          PlayerPrefs.Save();
        }
      );
  }
}
