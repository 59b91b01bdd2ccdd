/*
 * Builds a query string: each pair becomes key=value with both sides percent-escaped, and pairs
 * are joined by &, so ("a b", "x&y") gives a%20b=x%26y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Net {
  public static class QueryString {
    public static string build(IEnumerable<Tpl<string, string>> parameters) =>
      string.Join("&", parameters.Select(p => Uri.EscapeDataString(p._1) + "=" + Uri.EscapeDataString(p._2)));
  }
}
