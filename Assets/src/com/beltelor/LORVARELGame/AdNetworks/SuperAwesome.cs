/*
 * Adapts the SuperAwesome SDK's callback interfaces to C# events. Each handler class implements
 * one SDK interface, and each interface method passes its argument on to the matching event. When
 * the event has no subscribers, the method does nothing. SALoaderDelegateHandler gets its two
 * callbacks through its constructor, while the ad and video handlers start with no subscribers and
 * are wired up with += after construction. No state is kept beyond the subscriber lists.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
    using SuperAwesome;
    internal class SALoaderDelegateHandler : SALoaderInterface {
        public event Act<SAAd> onDidLoadAd;
        public event Act<int> onDidFailToLoadAd;

        /// <summary>
        /// Assigning the events directly replaces any existing subscriber list with exactly these
        /// delegates. Either one may be null, and then the matching SDK callback is silently
        /// dropped.
        /// </summary>
        public SALoaderDelegateHandler(Act<SAAd> onDidLoadAd, Act<int> onDidFailToLoadAd) {
            this.onDidLoadAd = onDidLoadAd;
            this.onDidFailToLoadAd = onDidFailToLoadAd;
        }

        /// <summary>
        /// The null check is required because raising an event that has no subscribers would throw
        /// a NullReferenceException. The same guard is repeated in every forwarding method below.
        /// </summary>
        public void didLoadAd(SAAd ad) { if (onDidLoadAd != null) onDidLoadAd(ad); }
        public void didFailToLoadAd(int placementId) { if (onDidFailToLoadAd != null) onDidFailToLoadAd(placementId); }
    }
}
namespace com.beltelor.LORVARELGame.AdNetworks {
    using SuperAwesome;
    internal class SAAdInterfaceDelegateHandler : SAAdInterface {
        public event Action<int> onAdWasShown;
        public event Action<int> onAdFailedToShow;
        public event Action<int> onAdWasClosed;
        public event Action<int> onAdWasClicked;
        public event Action<int> onAdHasIncorrectPlacement;

        public void adWasShown(int placementId) { if (onAdWasShown != null) onAdWasShown(placementId); }
        public void adFailedToShow(int placementId) { if (onAdFailedToShow != null) onAdFailedToShow(placementId); }
        public void adWasClosed(int placementId) { if (onAdWasClosed != null) onAdWasClosed(placementId); }
        public void adWasClicked(int placementId) { if (onAdWasClicked != null) onAdWasClicked(placementId); }
        public void adHasIncorrectPlacement(int placementId) { if (onAdHasIncorrectPlacement != null) onAdHasIncorrectPlacement(placementId); }
    }
}
namespace com.beltelor.LORVARELGame.AdNetworks {
    using SuperAwesome;
    /// <summary>
    /// Maps each video playback callback one to one to an event. Every callback carries only the
    /// placement id, so a subscriber listening to several placements has to tell them apart by that
    /// id.
    /// </summary>
    internal class SAVideoAdInterfaceDelegateHandler : SAVideoAdInterface {
        public event Action<int> onAdStarted;
        public event Action<int> onVideoStarted;
        public event Action<int> onVideoReachedFirstQuartile;
        public event Action<int> onVideoReachedMidpoint;
        public event Action<int> onVideoReachedThirdQuartile;
        public event Action<int> onVideoEnded;
        public event Action<int> onAdEnded;
        public event Action<int> onAllAdsEnded;

        public void adStarted(int placementId) { if (onAdStarted != null) onAdStarted(placementId); }
        public void videoStarted(int placementId) { if (onVideoStarted != null) onVideoStarted(placementId); }
        public void videoReachedFirstQuartile(int placementId) { if (onVideoReachedFirstQuartile != null) onVideoReachedFirstQuartile(placementId); }
        public void videoReachedMidpoint(int placementId) { if (onVideoReachedMidpoint != null) onVideoReachedMidpoint(placementId); }
        public void videoReachedThirdQuartile(int placementId) { if (onVideoReachedThirdQuartile != null) onVideoReachedThirdQuartile(placementId); }
        public void videoEnded(int placementId) { if (onVideoEnded != null) onVideoEnded(placementId); }
        public void adEnded(int placementId) { if (onAdEnded != null) onAdEnded(placementId); }
        public void allAdsEnded(int placementId) { if (onAllAdsEnded != null) onAllAdsEnded(placementId); }
    }
}
