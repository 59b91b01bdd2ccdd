namespace Example {
  /// <summary>
  /// The game the menu scene is built for: three worlds; the pony game; advanced and boat cars; level test mode
  /// (the plain game with a level already in the scene).
  /// </summary>
  public enum GameKind { plain, pony, advanced, test }
}
