namespace com.beltelor.LORVARELGame {
  /// <summary>
  /// The build's settings, written by the build. The keys are placeholders: no store or licence
  /// check accepts them. The Sentry DSN is well formed and points at a local port nothing listens on.
  /// </summary>
  public static class GeneratedBuildInfo {
    public const string productShortName = "kid-racing";
    public const string productName = "Kid Racing";
    public const string bundleIdentifier = "com.example.kidracing";
    public const string bundleVersion = "1.0";
    public const string androidPublicKey = "placeholder-android-public-key";
    public const string aptoidePublicKey = "";
    public const string sentryDSN = "http://0123456789abcdef:fedcba9876543210@127.0.0.1:9/1";
  }
}
