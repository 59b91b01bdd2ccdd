// Stand-in for the Android OS calls: the package's version name and the system UI flags of the activity's view.
public static class AndroidOS {
  public const int
    SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x2, SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x100, SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x1000;

  public static string versionName = "1.0";

  public static void setSystemUiVisibility(int flags) {}
}
