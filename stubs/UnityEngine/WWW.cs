// Stand-in for Unity: WWW, a real HTTP request (GET, or POST when there is data) run on a background task.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine {
  public class WWW {
    static readonly HttpClient http = new HttpClient();
    volatile bool done;
    public string url { get; }
    public string text { get; private set; } = "";
    /// <summary>Null on success; else the HTTP status ("404 Not Found") or the failure's message.</summary>
    public string error { get; private set; }
    /// <summary>Keys upper-case; "STATUS" holds the status line.</summary>
    public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
    public bool isDone => done;

    public WWW(string url) : this(url, null) { }

    public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }

    public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
      this.url = url;
      var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
      if (postData != null) {
        request.Content = new ByteArrayContent(postData);
        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
      }
      foreach (var h in headers)
        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) {
          request.Content.Headers.Remove(h.Key);
          request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
        }
      Task.Run(async () => {
        try {
          using (var response = await http.SendAsync(request)) {
            text = await response.Content.ReadAsStringAsync();
            foreach (var h in response.Headers.Concat(response.Content.Headers))
              responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
            var status = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            responseHeaders["STATUS"] = $"HTTP/{response.Version} {status}";
            if (!response.IsSuccessStatusCode) error = status;
          }
        }
        catch (Exception e) {
          error = e.Message;
        }
        done = true;
      });
    }
  }
}
