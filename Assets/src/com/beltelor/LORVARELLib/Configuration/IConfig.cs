using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// Keys are paths ("ads.banner"). get* throw for a missing or mistyped key; opt* give None then.
  /// </summary>
  public interface IConfig {
    IConfig getSubConfig(string key);
    Option<IConfig> optSubConfig(string key);
    IEnumerable<IConfig> getSubConfigList(string key);
    string getString(string key);
    Option<string> optString(string key);
    int getInt(string key);
    Option<int> optInt(string key);
    long getLong(string key);
    float getFloat(string key);
    Option<float> optFloat(string key);
    bool getBool(string key);
    Option<bool> optBool(string key);
    IEnumerable<int> getIntList(string key);
    IEnumerable<string> getStringList(string key);
    Option<IList<string>> optStringList(string key);
    /// <summary>A string "WxH", e.g. "320x50".</summary>
    Size getSize(string key);
  }
}
