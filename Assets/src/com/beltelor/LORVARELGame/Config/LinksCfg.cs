/*
 * Wraps one config section as is and leaves every lookup to callers; ToString prints that section.
 */
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.LORVARELGame.Config {
  /// <summary>The game's outside links ("tlpgame.links").</summary>
  public class LinksCfg {
    public readonly IConfig config;

    public LinksCfg(IConfig config) { this.config = config; }

    public override string ToString() => $"{nameof(LinksCfg)}[{config}]";
  }
}
