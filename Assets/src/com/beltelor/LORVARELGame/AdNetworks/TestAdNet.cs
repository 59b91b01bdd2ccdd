/*
 * Supplies a test ad network whose only capability is an interstitial that never shows anything:
 * every tryShow completes with false after a five-second delay. The factory lists desktop, editor
 * and mobile platforms only when debug logging is on. Otherwise its platform list is empty. Its
 * data is just Unit, since no configuration is read.
 */
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELGame.Data;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace com.beltelor.LORVARELGame.AdNetworks {
    class TestAdNet : AdNetworkProviderHelpers {
        const AdNetwork NETWORK = AdNetwork.TestNetwork;

        public static AdNetworkProvider.IFactory factory =
            new AdNetworkProvider.Factory<Unit>(
                NETWORK, 
                Log.isDebug 
                    ? new[] {
                        RuntimePlatform.WindowsEditor, RuntimePlatform.WindowsPlayer, 
                        RuntimePlatform.OSXEditor, RuntimePlatform.OSXPlayer, 
                        RuntimePlatform.LinuxPlayer,
                        RuntimePlatform.Android, RuntimePlatform.IPhonePlayer
                    } : new RuntimePlatform[] {},
                config => createData(F.unit),
                inters: _ => new InterstitialFns(
                    NETWORK,
                    refresh: () => { },
                    tryShow: () => Future.delay(5f, () => false)
                )
            );
    }
}
