namespace com.beltelor.LORVARELGame.Android {
  public static class AndroidView {
    /// <param name="useStableLayout">Keep the layout as if the bars were shown.</param>
    public static void hideNavigationBar(bool useStableLayout) =>
      AndroidOS.setSystemUiVisibility(
        AndroidOS.SYSTEM_UI_FLAG_HIDE_NAVIGATION | AndroidOS.SYSTEM_UI_FLAG_IMMERSIVE_STICKY |
        (useStableLayout ? AndroidOS.SYSTEM_UI_FLAG_LAYOUT_STABLE : 0)
      );
  }
}
