/*
 * Gives the position of the first camera found; the lookup runs once and runs again only after
 * that camera is destroyed.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public static class CameraFinder {
    static Camera camera;

    public static Vector3 mainCameraPos {
      get {
        if (!camera) camera = Object.FindObjectOfType<Camera>();
        return camera.transform.position;
      }
    }
  }
}
