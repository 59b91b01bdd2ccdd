/*
 * Shared test helpers. The static constructor empties a temporary prefs directory once per
 * process. reset gives each test a fresh world on its own prefs file, and await drives Host frames
 * until a future completes. config serves given JSON from a throwaway local HTTP server and
 * applies it as configuration. Events records analytics calls as strings so tests can assert on
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using UnityStandIn;

namespace Tests.Lib {
  static class Lib {
    static readonly string prefsDir = Path.Combine(Path.GetTempPath(), "tests-lib");

    /// <summary>
    /// Runs once before first use, so prefs files left by earlier runs are removed recursively
    /// before any test writes new ones.
    /// </summary>
    static Lib() {
      if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
      Directory.CreateDirectory(prefsDir);
    }

    /// <summary>A fresh world with its own prefs file and the library's coroutine runner.</summary>
    public static string reset(string prefs = null) {
      // With no argument the file name is a GUID in "N" format (32 hex digits, no dashes), so no
      // two tests share a prefs file.
      prefs ??= Path.Combine(prefsDir, $"{Guid.NewGuid():N}.prefs");
      Host.reset(prefs);
      ASync.init();
      return prefs;
    }

    /// <summary>Runs frames until the future completes; network waits sleep a little per frame.</summary>
    public static A await<A>(Future<A> f, bool network = false) {
      var clock = Stopwatch.StartNew();
      // Stops on completion, after 5000 frames or after 10 seconds, whichever comes first; with
      // network set, each frame sleeps about 1 ms, so 5000 frames take at least about 5 seconds.
      for (var i = 0; f.value.isEmpty && i < 5000 && clock.ElapsedMilliseconds < 10000; i++) {
        Host.frame();
        if (network) Thread.Sleep(1);
      }
      return f.value.get;
    }

    public static IConfig config(string json) {
      // using disposes the server only when the method returns, which is after await has finished,
      // so the listener stays up for the request; both URL arguments point at it.
      using var server = new Server(200, "application/json", json);
      return await(Config.apply(server.url, server.url, "application/json"), true).rightValue.get;
    }
  }

  /// <summary>Answers every request on a free 127.0.0.1 port with the same response.</summary>
  sealed class Server : IDisposable {
    readonly HttpListener listener = new HttpListener();
    public readonly string url;

    public Server(int status, string contentType, string body) {
      // Port 0 lets the OS pick a free port; the TCP listener is stopped at once so HttpListener
      // can bind that port.
      var tcp = new TcpListener(IPAddress.Loopback, 0);
      tcp.Start();
      url = $"http://127.0.0.1:{((IPEndPoint) tcp.LocalEndpoint).Port}/";
      tcp.Stop();
      listener.Prefixes.Add(url);
      listener.Start();
      var bytes = Encoding.UTF8.GetBytes(body);
      // Background loop answering requests one at a time; it ends when GetContextAsync throws, as
      // it does once Dispose closes the listener.
      Task.Run(async () => {
        while (true) {
          HttpListenerContext c;
          try { c = await listener.GetContextAsync(); } catch { return; }
          c.Response.StatusCode = status;
          c.Response.ContentType = contentType;
          c.Response.OutputStream.Write(bytes);
          c.Response.Close();
        }
      });
    }

    public void Dispose() => listener.Close();
  }

  class Events : com.beltelor.GoogleAnalytics.Client {
    public readonly List<string> sent = new List<string>();
    /// <summary>
    /// For example Event("a", "b", "c") records "a|b|c".
    /// </summary>
    public void Event(string category, string action, string label) => sent.Add($"{category}|{action}|{label}");
  }
}
