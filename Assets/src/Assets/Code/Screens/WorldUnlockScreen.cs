/*
 * Offers ways to unlock a world: buying a pack, buying everything, or watching a rewarded ad. The
 * ad button follows ad availability, and a click waits for the ad system before it tries to show
 * an ad.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class WorldUnlockScreen : Screen {
    public UIClickForwarder buyPack;
    public UIClickForwarder buyAll;
    public UIClickForwarder watchAds;
    public Text allPrice;

    private readonly Subject<Unit> _watchedIncentivized = new Subject<Unit>();

    /// <summary>
    /// Emits after a rewarded ad was watched to the end.
    /// </summary>
    public IObservable<Unit> watchedIncentivized { get { return _watchedIncentivized; } }

    public void init(IRxVal<bool> incentivizedAdAvailable) {
      // Main shows buyPack once billing is known to be supported.
      buyPack.gameObject.SetActive(false);
      // The watch button is visible exactly while a rewarded ad is available.
      incentivizedAdAvailable.subscribe(watchAds.gameObject.SetActive);
      // ads completes asynchronously, so the ad is shown only after it resolves; a view that was
      // not watched to the end pushes nothing.
      watchAds.onClick.subscribe(_ => LORVARELGame.instance.ads.onComplete(ads =>
        ads.showIncentivized().onComplete(watched => {
          if (watched) _watchedIncentivized.push(default(Unit));
        })
      ));
    }

    /// <summary>
    /// True if any of the three buttons is active itself; it checks activeSelf, so an inactive
    /// parent does not change the result.
    /// </summary>
    public bool hasActiveButtons() {
      return buyPack.gameObject.activeSelf || buyAll.gameObject.activeSelf
        || watchAds.gameObject.activeSelf;
    }
  }
}
