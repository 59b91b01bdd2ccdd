namespace Example {
  /// <summary>
  /// Three worlds; the pony game; advanced and boat cars; plain with a level in the scene (level test mode); plain with
  /// its first world only.
  /// </summary>
  public enum GameKind { plain, pony, advanced, test, one }
}
