/*
 * Age group and gender enumerations for ad targeting, kept in a static holder.
 */
namespace com.beltelor.LORVARELGame.AdNetworks {
  public static class InMobiBridge {
    public enum AgeGroup {
      BELOW_18, BETWEEN_18_AND_20, BETWEEN_21_AND_24, BETWEEN_25_AND_34, BETWEEN_35_AND_54, ABOVE_55
    }
    public enum Gender { MALE, FEMALE }
  }
}
