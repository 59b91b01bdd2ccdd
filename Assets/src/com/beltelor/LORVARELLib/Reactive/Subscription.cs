/*
 * Holds the action to run on unsubscribe. Each call of unsubscribe runs it again.
 */
using System;

namespace com.beltelor.LORVARELLib.Reactive {
  public class Subscription {
    readonly Action onUnsubscribe;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public void unsubscribe() { onUnsubscribe(); }
  }
}
