using System;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class StringExts {
    public static string F(this string format, params object[] args) => string.Format(format, args);

    public static string trimTo(this string s, int length) =>
      s.Length > length ? s.Substring(0, length) : s;

    public static string exToStr(this Exception e) => e.ToString();
  }
}
