// Stand-in for the Batch redeem-code SDK. Batch is off in this build: nothing creates the plugin.
using System.Collections.Generic;

namespace Batch {
  public class BatchPlugin {
    public UnlockModule Unlock { get; } = new UnlockModule();
  }

  public class UnlockModule {
    /// <summary>
    /// Empty in this stub: the code is never sent to Batch, so no redeem result follows.
    /// </summary>
    public void RedeemCode(string code) {}
  }

  public class Offer {
    public string Reference;
    public List<Resource> Resources = new List<Resource>();
    public List<Feature> Features = new List<Feature>();
  }

  public class Resource {
    public string Reference;
    public int Quantity;
  }

  public class Feature {
    public string Reference;
  }

  public enum FailReason { CONNECTIVITY, INVALID_CODE }

  public class CodeErrorInfo {
    public CodeErrorInfoType Type;
  }

  public enum CodeErrorInfoType {
    ALREADY_REDEEMED_CODE, ALREADY_SEEN_OFFER, CAPPING_REACHED, EXPIRED_CODE, INVALID_CODE, NON_WINNING_CODE,
    NOT_STARTED_CAMPAIGN, NOT_TARGETED, UNSUPPORTED_OFFER, SERVER_ERROR, PAUSED_OFFER
  }
}
