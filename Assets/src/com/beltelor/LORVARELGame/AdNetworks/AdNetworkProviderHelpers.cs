/*
 * Shared helpers for setting up ad networks: wrapping init results, logging with a network prefix,
 * and polling a condition into a reactive boolean with a growing interval.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class AdNetworkProviderHelpers {
    /// <summary>
    /// Both boolean values, false then true.
    /// </summary>
    public static readonly bool[] bools = { false, true };

    public static AdNetworkProvider.InitData<D> createData<D>(D data, AdNetworkSignals signals = null) =>
      new AdNetworkProvider.InitData<D>(data, F.opt(signals));

    public static void log(AdNetwork network, string message, object data) =>
      Log.info($"[{network}] {message}: {data}");

    public static System.Action logger0(AdNetwork network, string eventName) =>
      () => Log.info($"[{network}] {eventName}");

    /// <summary>
    /// Polls check, first after minIntervalS, then waiting multiplier times longer after each check
    /// that changed nothing (at most maxIntervalS), and minIntervalS again after a change.
    /// </summary>
    public static Tpl<IRxVal<bool>, Coroutine> intervalChecker(
      Fn<bool> check, float minIntervalS, float multiplier, float maxIntervalS
    ) {
      // The first check runs at once, so the value is valid before the coroutine's first wait.
      var rx = RxRef.a(check());
      return F.t(rx.toVal(), ASync.StartCoroutine(checkRoutine(rx, check, minIntervalS, multiplier, maxIntervalS)));
    }

    static IEnumerator checkRoutine(
      IRxRef<bool> rx, Fn<bool> check, float minIntervalS, float multiplier, float maxIntervalS
    ) {
      var interval = minIntervalS;
      while (true) {
        yield return new WaitForSeconds(interval);
        var value = check();
        // With min 1, multiplier 2 and max 8, unchanged checks wait 1, 2, 4, 8 and then 8 seconds,
        // and any change resets the wait to 1; the comparison must come before rx.value is
        // assigned, since afterwards the two would always match.
        interval = value == rx.value ? Mathf.Min(interval * multiplier, maxIntervalS) : minIntervalS;
        rx.value = value;
      }
    }
  }
}
