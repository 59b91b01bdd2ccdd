/*
 * Declares an empty interface, so implementing it adds no members.
 */
namespace com.beltelor.LORVARELGame.Config {
  public interface IAdsEnabledWhen {}
}
