/*
 * Holds an offerwall network's publisher id and security token, plus who draws the way in: either
 * the game draws its own button (GameButton, which carries no data) or the SDK draws a panel of
 * the given type at the given handle position.
 */
using com.beltelor.LORVARELLib.Functional;
using KidozSDK;

namespace com.beltelor.LORVARELGame.Config {
  public struct KidozCfg {
    /// <summary>The game draws the offerwall button.</summary>
    public class GameButton {}

    /// <summary>The SDK draws its own panel.</summary>
    public class SdkButton {
      public readonly Kidoz.PANEL_TYPE panelType;
      public readonly Kidoz.HANDLE_POSITION handlePosition;

      public SdkButton(Kidoz.PANEL_TYPE panelType, Kidoz.HANDLE_POSITION handlePosition) {
        this.panelType = panelType;
        this.handlePosition = handlePosition;
      }
    }

    public readonly string publisherId, securityToken;
    public readonly Either<GameButton, SdkButton> mode;

    public KidozCfg(string publisherId, string securityToken, Either<GameButton, SdkButton> mode) {
      this.publisherId = publisherId;
      this.securityToken = securityToken;
      this.mode = mode;
    }
  }
}
