// Stand-in for Unity: Mathf, float maths.
using System;

namespace UnityEngine {
  public static class Mathf {
    public const float PI = (float)Math.PI, Deg2Rad = (float)Math.PI / 180, Rad2Deg = 180 / (float)Math.PI;

    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Abs(float v) => Math.Abs(v);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Sin(float f) => (float)Math.Sin(f);
  }
}
