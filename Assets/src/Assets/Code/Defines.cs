/*
 * Compile-time boolean switches, all false; because they are const, any code that branches on them
 * is fixed at build time.
 */
namespace Assets.Code {
  public static class Defines {
    public const bool PREMIUM = false;
    public const bool FREE_WORLDS = false;
    public const bool GAME_ORIGINAL = false;
    public const bool TEST_PURCHASES = false;
  }
}
