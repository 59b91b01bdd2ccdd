using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using com.beltelor.LORVARELGame.Android;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.ABTest;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Logger;
using Xunit;

namespace Tests.Lib {
  public class ConfigTests {
    [Theory]
    [InlineData(200, "application/json; charset=utf-8", "{\"a\":1}", null)]
    [InlineData(200, "text/plain", "{\"a\":1}", "ConfigContentError[url: report, message: expected content type 'application/json', got 'text/plain']")]
    [InlineData(200, "application/json", "{bad", "ConfigContentError[url: report, message: ")]
    [InlineData(200, "application/json", "[1]", "ConfigContentError[url: report, message: not a JSON object]")]
    [InlineData(404, "application/json", "{}", "ConfigWWWError[url: report, error: 404 Not Found]")]
    public void applyReadsAJsonObjectOrNamesTheError(int status, string type, string body, string error) {
      Lib.reset();
      using var server = new Server(status, type, body);
      var result = Lib.await(Config.apply(server.url, "report", "application/json"), true);
      if (error == null) Assert.Equal(1, result.rightValue.get.getInt("a"));
      else Assert.StartsWith(error, result.leftValue.get.ToString());
    }

    [Fact]
    public void gettersWalkDottedPathsAndNameTheFaultyPath() {
      Lib.reset();
      var cfg = Lib.config(
        "{\"a\":{\"b\":{\"s\":\"x\",\"i\":3,\"f\":1.5,\"t\":true,\"l\":[1,2],\"bad\":[1,\"2\"],\"size\":\"320x50\"," +
        "\"objs\":[{\"n\":1},{\"n\":2}]}},\"big\":5000000000}"
      );
      var b = cfg.getSubConfig("a").getSubConfig("b");
      Assert.Equal("x", cfg.getString("a.b.s"));
      Assert.Equal(3, cfg.getSubConfig("a").getInt("b.i"));
      Assert.Equal(1.5f, b.getFloat("f"));
      Assert.Equal(3f, b.getFloat("i"));
      Assert.True(b.getBool("t"));
      Assert.Equal(new[] { 1, 2 }, b.getIntList("l"));
      Assert.Equal("320x50", b.getSize("size").ToString());
      Assert.Equal(new[] { 1, 2 }, b.getSubConfigList("objs").Select(o => o.getInt("n")));
      Assert.Equal(5000000000L, cfg.getLong("big"));

      Assert.Equal("Config key 'a.b.nope' is missing", Assert.Throws<KeyNotFoundException>(() => b.getString("nope")).Message);
      Assert.Contains("'a.b.s' is not an int", Assert.Throws<InvalidCastException>(() => b.getInt("s")).Message);
      Assert.Contains("'a.b.bad' is not a list of ints", Assert.Throws<InvalidCastException>(() => b.getIntList("bad")).Message);
      Assert.Throws<InvalidCastException>(() => cfg.getInt("big"));
      Assert.Throws<InvalidCastException>(() => b.getSize("s"));
      Assert.Throws<KeyNotFoundException>(() => cfg.getString("a.b.s.deeper"));

      Assert.Equal("x", b.optString("s").get);
      Assert.True(b.optInt("nope").isEmpty);
      Assert.True(b.optInt("s").isEmpty);
      Assert.True(b.optStringList("bad").isEmpty);
      Assert.True(cfg.optSubConfig("a.b.s").isEmpty);
    }

    [Fact]
    public void abTestGivesAClientTheSameVariant() {
      Lib.reset();
      var cfg = Lib.config(
        "{\"variants\":[{\"name\":\"a\",\"weight\":1},{\"name\":\"off\",\"weight\":0},{\"name\":\"b\",\"weight\":1}]}"
      );
      var ids = Enumerable.Range(0, 200).Select(i => "client-" + i).ToList();
      var names = ids.Select(ABTest.fromConfig("test", cfg).getAssignedVariant).Select(v => v.name).ToList();
      Assert.Equal(names, ids.Select(ABTest.fromConfig("test", cfg).getAssignedVariant).Select(v => v.name));
      Assert.Equal(new[] { "a", "b" }, names.Distinct().OrderBy(n => n));
    }

    [Theory]
    [InlineData("never", "Never")]
    [InlineData("if-not-purchased", "IfNotPurchased")]
    [InlineData("unlicensed", "Unlicensed[timeoutS: 5]")]
    [InlineData("sometimes", null)]
    public void adsEnabledWhenIsReadFromTheShippedConfig(string value, string expected) {
      Lib.reset();
      var json = JsonNode.Parse(File.ReadAllText(Lib.shippedConfig));
      json["tlpgame"]["ads"]["enabled-when"]["value"] = value;
      using var server = new Server(200, "application/json", json.ToJsonString());
      var result = Lib.await(LORVARELConfig.apply(Log.defaultLogger, new Events(), new[] { server.url }), true);
      if (expected == null) {
        var error = Assert.IsType<LORVARELConfig.InitError>(result.leftValue.get);
        Assert.Contains("Unknown 'ads enabled when'", error.exception.Message);
        Assert.Contains("\"value\":\"sometimes\"", error.exception.Message);
        return;
      }
      var when = result.rightValue.get.adsEnabledWhen;
      Assert.Equal(expected, when.ToString());
      if (when is AdsEnabledWhen.Unlicensed u) Assert.Equal("placeholder-android-public-key", u.androidPublicKey);
    }

    [Fact]
    public void licenceCheckReportsTheRefusal() {
      Lib.reset();
      Assert.Equal("Not licensed, reason 561", Lib.await(LVLChecker.check(5, "key")).get);
    }
  }
}
