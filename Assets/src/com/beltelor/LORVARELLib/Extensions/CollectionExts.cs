using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class CollectionExts {
    public static Option<A> random<A>(this IList<A> list) =>
      list.Count == 0 ? F.none<A>() : F.some(list[UnityEngine.Random.Range(0, list.Count)]);

    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) {
      V v;
      return dict.TryGetValue(key, out v) ? F.some(v) : F.none<V>();
    }

    public static Option<A> find<A>(this IEnumerable<A> items, Fn<A, bool> predicate) {
      foreach (var a in items) if (predicate(a)) return F.some(a);
      return F.none<A>();
    }

    public static Option<B> collectFirst<A, B>(this IEnumerable<A> items, Fn<A, Option<B>> f) {
      foreach (var a in items) {
        var b = f(a);
        if (b.isDefined) return b;
      }
      return F.none<B>();
    }

    public static A[] addOne<A>(this A[] arr, A a) => arr.Concat(new[] { a }).ToArray();

    /// <summary>
    /// "[a, b]"; with convertToJSON each item is written as a JSON string: ["a", "b"].
    /// </summary>
    public static string asString<A>(this IEnumerable<A> items, bool convertToJSON = true) =>
      "[" + string.Join(", ", items.Select(a => convertToJSON ? jsonString(a?.ToString()) : $"{a}")) + "]";

    static string jsonString(string s) =>
      s == null ? "null" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
  }
}
