/*
 * Exposes the app's Android version name through AndroidOS.
 */
namespace com.beltelor.LORVARELGame.Android {
  public static class AndroidActivity {
    public static string versionName => AndroidOS.versionName;
  }
}
