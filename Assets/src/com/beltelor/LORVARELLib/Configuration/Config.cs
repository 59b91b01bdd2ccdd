using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Net;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>A JSON object fetched from a server.</summary>
  public class Config : IConfig {
    public abstract class ConfigError {
      public readonly string url;

      protected ConfigError(string url) { this.url = url; }
    }

    public class ConfigWWWError : ConfigError {
      public readonly WWWError error;

      public ConfigWWWError(string url, WWWError error) : base(url) { this.error = error; }

      public override string ToString() => $"ConfigWWWError[url: {url}, error: {error.www.error}]";
    }

    /// <summary>Wrong content type or not a JSON object.</summary>
    public class ConfigContentError : ConfigError {
      public readonly string message;

      public ConfigContentError(string url, string message) : base(url) { this.message = message; }

      public override string ToString() => $"ConfigContentError[url: {url}, message: {message}]";
    }

    /// <param name="urlForReports">the url named in errors</param>
    public static Future<Either<ConfigError, IConfig>> apply(
      string url, string urlForReports, string contentType
    ) {
      return ASync.wwwFuture(new WWW(url)).map(e => e.fold(
        err => Either<ConfigError, IConfig>.Left(new ConfigWWWError(urlForReports, err)),
        www => parse(www, urlForReports, contentType)
      ));
    }

    static Either<ConfigError, IConfig> parse(WWW www, string url, string contentType) {
      var actualType = www.responseHeaders.get("CONTENT-TYPE").getOrElse("");
      if (!actualType.StartsWith(contentType))
        return Either<ConfigError, IConfig>.Left(new ConfigContentError(
          url, $"expected content type '{contentType}', got '{actualType}'"
        ));
      try {
        var json = JsonSerializer.Deserialize<JsonElement>(www.text);
        return json.ValueKind == JsonValueKind.Object
          ? Either<ConfigError, IConfig>.Right(new Config("", json))
          : Either<ConfigError, IConfig>.Left(new ConfigContentError(url, "not a JSON object"));
      }
      catch (JsonException ex) {
        return Either<ConfigError, IConfig>.Left(new ConfigContentError(url, ex.Message));
      }
    }

    readonly string scope;
    readonly JsonElement json;

    Config(string scope, JsonElement json) {
      this.scope = scope;
      this.json = json;
    }

    string path(string key) => scope == "" ? key : scope + "." + key;

    Option<JsonElement> find(string key) {
      var e = json;
      foreach (var part in key.Split('.')) {
        if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(part, out e))
          return F.none<JsonElement>();
      }
      return F.some(e);
    }

    Option<A> opt<A>(string key, Func<JsonElement, string, Option<A>> parse) =>
      find(key).flatMap(e => parse(e, path(key)));

    A get<A>(string key, string typeName, Func<JsonElement, string, Option<A>> parse) {
      var e = find(key);
      if (e.isEmpty) throw new KeyNotFoundException($"Config key '{path(key)}' is missing");
      return parse(e.get, path(key)).getOrElse(() => throw new InvalidCastException(
        $"Config key '{path(key)}' is not {typeName}: {e.get.GetRawText()}"
      ));
    }

    static Option<A> when<A>(bool ok, Fn<A> value) => ok ? F.some(value()) : F.none<A>();

    static Option<string> str(JsonElement e, string p) =>
      when(e.ValueKind == JsonValueKind.String, () => e.GetString());
    static Option<int> integer(JsonElement e, string p) {
      var i = 0;
      return when(e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out i), () => i);
    }
    static Option<long> lng(JsonElement e, string p) {
      var l = 0L;
      return when(e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out l), () => l);
    }
    static Option<float> flt(JsonElement e, string p) =>
      when(e.ValueKind == JsonValueKind.Number, () => (float) e.GetDouble());
    static Option<bool> boolean(JsonElement e, string p) =>
      when(e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False, () => e.GetBoolean());
    static Option<IConfig> sub(JsonElement e, string p) =>
      when(e.ValueKind == JsonValueKind.Object, () => (IConfig) new Config(p, e));
    static Option<Size> size(JsonElement e, string p) {
      int w = 0, h = 0;
      var parts = e.ValueKind == JsonValueKind.String ? e.GetString().Split('x') : new string[0];
      return when(
        parts.Length == 2 && int.TryParse(parts[0], out w) && int.TryParse(parts[1], out h),
        () => new Size(w, h)
      );
    }

    /// <summary>Some only when every element parses.</summary>
    static Func<JsonElement, string, Option<IList<A>>> list<A>(Func<JsonElement, string, Option<A>> parse) =>
      (e, p) => {
        if (e.ValueKind != JsonValueKind.Array) return F.none<IList<A>>();
        var items = e.EnumerateArray().Select((item, i) => parse(item, $"{p}[{i}]")).ToList();
        return when(items.All(o => o.isDefined), () => (IList<A>) items.Select(o => o.get).ToList());
      };

    public IConfig getSubConfig(string key) => get(key, "an object", sub);
    public Option<IConfig> optSubConfig(string key) => opt(key, sub);
    public IEnumerable<IConfig> getSubConfigList(string key) => get(key, "a list of objects", list<IConfig>(sub));
    public string getString(string key) => get(key, "a string", str);
    public Option<string> optString(string key) => opt(key, str);
    public int getInt(string key) => get(key, "an int", integer);
    public Option<int> optInt(string key) => opt(key, integer);
    public long getLong(string key) => get(key, "a long", lng);
    public float getFloat(string key) => get(key, "a float", flt);
    public Option<float> optFloat(string key) => opt(key, flt);
    public bool getBool(string key) => get(key, "a bool", boolean);
    public Option<bool> optBool(string key) => opt(key, boolean);
    public IEnumerable<int> getIntList(string key) => get(key, "a list of ints", list<int>(integer));
    public IEnumerable<string> getStringList(string key) => get(key, "a list of strings", list<string>(str));
    public Option<IList<string>> optStringList(string key) => opt(key, list<string>(str));
    public Size getSize(string key) => get(key, "a size 'WxH'", size);

    public override string ToString() => $"Config[{(scope == "" ? "root" : scope)}: {json.GetRawText()}]";
  }
}
