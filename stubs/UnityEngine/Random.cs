// Stand-in for Unity: Random (UnityEngine's, not System's).
using System;

namespace UnityEngine {
  public static class Random {
    static readonly System.Random random = new System.Random();

    /// <summary>
    /// Never reaches max; Unity's float Range includes it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

    public static int Range(int min, int max) => random.Next(min, max);

    public static Vector3 onUnitSphere {
      get {
        float z = Range(-1, 1), a = Range(0, 2 * Mathf.PI), r = (float)Math.Sqrt(1 - z * z);
        return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
      }
    }
  }
}
