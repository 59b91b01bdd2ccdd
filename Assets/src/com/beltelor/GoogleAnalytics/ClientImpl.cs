/*
 * Builds a form-encoded body from the fixed tracking, client and app fields plus each event's
 * category, action and label, and posts it to collectUrl.
 */
using System;
using System.Text;
using UnityEngine;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>Sends each event as a Measurement Protocol hit.</summary>
  public class ClientImpl : Client {
    public static string collectUrl = "https://www.google-analytics.com/collect";

    /// <summary>
    /// Gives a new random id on every read, so a caller must keep one id to reuse it across hits.
    /// </summary>
    public static string randomClientId => Guid.NewGuid().ToString();

    readonly string trackingId, clientId, appName, appVersion;

    public ClientImpl(string trackingId, string clientId, string appName, string appVersion) {
      this.trackingId = trackingId;
      this.clientId = clientId;
      this.appName = appName;
      this.appVersion = appVersion;
    }

    /// <summary>
    /// Null becomes an empty value and reserved characters are percent-encoded, so "a&amp;b"
    /// becomes "a%26b".
    /// </summary>
    static string esc(string s) => Uri.EscapeDataString(s ?? "");

    public void Event(string category, string action, string label) {
      var hit =
        $"v=1&tid={esc(trackingId)}&cid={esc(clientId)}&t=event&ec={esc(category)}&ea={esc(action)}" +
        $"&el={esc(label)}&an={esc(appName)}&av={esc(appVersion)}";
      // Passing a body to WWW makes the request a POST; nothing waits for it and its response is
      // ignored.
      new WWW(collectUrl, Encoding.UTF8.GetBytes(hit));
    }
  }
}
