using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger.Reporting {
  public static class SentryAPI {
    public delegate void AddExtraData(string key, string value);

    public class ExtraData {
      readonly Act<AddExtraData> addAll;

      public ExtraData(Act<AddExtraData> addAll) { this.addAll = addAll; }

      /// <summary>Read anew for each report.</summary>
      public Dictionary<string, string> read() {
        var data = new Dictionary<string, string>();
        addAll((key, value) => data[key] = value);
        return data;
      }
    }

    public class ApiKeys {
      public readonly string publicKey;
      public readonly Option<string> secretKey;

      public ApiKeys(string publicKey, Option<string> secretKey) {
        this.publicKey = publicKey;
        this.secretKey = secretKey;
      }
    }

    public class DSN {
      public readonly string reportingUrl;
      public readonly ApiKeys keys;

      public DSN(string reportingUrl, ApiKeys keys) {
        this.reportingUrl = reportingUrl;
        this.keys = keys;
      }

      /// <summary>Parses scheme://publicKey[:secretKey]@host[/path]/projectId.</summary>
      public static Either<string, DSN> fromDSN(string dsn) {
        Uri uri;
        if (!Uri.TryCreate(dsn, UriKind.Absolute, out uri) || uri.UserInfo == "")
          return Either<string, DSN>.Left($"'{dsn}' is not scheme://publicKey:secretKey@host/projectId");
        var path = uri.AbsolutePath;
        var slash = path.LastIndexOf('/');
        var projectId = path.Substring(slash + 1);
        if (projectId == "") return Either<string, DSN>.Left($"'{dsn}' has no project id");
        var user = uri.UserInfo.Split(':');
        return Either<string, DSN>.Right(new DSN(
          $"{uri.Scheme}://{uri.Authority}{path.Substring(0, slash)}/api/{projectId}/store/",
          new ApiKeys(
            Uri.UnescapeDataString(user[0]),
            user.Length > 1 ? F.some(Uri.UnescapeDataString(user[1])) : F.none<string>()
          )
        ));
      }
    }

    /// <summary>Logs the report instead of sending it (debug builds).</summary>
    public static ErrorReporter.OnError createLogOnError(
      string logger, DSN dsn, ErrorReporter.AppInfo appInfo, ExtraData extraData
    ) {
      return (type, message, stackTrace) => Log.rdebug(
        $"Sentry report for {dsn.reportingUrl}: {report(logger, appInfo, extraData, message, stackTrace)}"
      );
    }

    public static ErrorReporter.OnError createSendOnError(
      string logger, string reportingUrl, ApiKeys keys, ErrorReporter.AppInfo appInfo, ExtraData extraData
    ) {
      return (type, message, stackTrace) => {
        var auth =
          $"Sentry sentry_version=7, sentry_client={logger}/{appInfo.bundleVersion}, " +
          $"sentry_timestamp={DateTimeOffset.UtcNow.ToUnixTimeSeconds()}, sentry_key={keys.publicKey}" +
          keys.secretKey.fold("", s => ", sentry_secret=" + s);
        new WWW(
          reportingUrl,
          Encoding.UTF8.GetBytes(report(logger, appInfo, extraData, message, stackTrace)),
          new Dictionary<string, string> {
            {"Content-Type", "application/json"}, {"X-Sentry-Auth", auth}
          }
        );
      };
    }

    static string report(
      string logger, ErrorReporter.AppInfo appInfo, ExtraData extraData, string message, string stackTrace
    ) {
      var extra = extraData.read();
      extra["stackTrace"] = stackTrace;
      return JsonSerializer.Serialize(new Dictionary<string, object> {
        {"event_id", Guid.NewGuid().ToString("N")},
        {"timestamp", DateTime.UtcNow.ToString("s")},
        {"level", "error"},
        {"logger", logger},
        {"platform", "csharp"},
        {"message", message},
        {"release", appInfo.bundleVersion},
        {"tags", new Dictionary<string, string> {
          {"bundleIdentifier", appInfo.bundleIdentifier}, {"productName", appInfo.productName}
        }},
        {"extra", extra}
      });
    }
  }
}
