// Stand-in for the OpenIAB plug-in's event object: delivers the plug-in's answers on its next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF {
  public class OpenIABEventManager : MonoBehaviour {
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<Purchase> purchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;
    public static Action<string> transactionRestoredEvent;

    internal static readonly Queue<Action> messages = new Queue<Action>();

    void Awake() => DontDestroyOnLoad(gameObject);

    void Update() {
      for (var n = messages.Count; n > 0; n--) messages.Dequeue()();
    }
  }
}
