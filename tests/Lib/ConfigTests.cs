using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Configuration;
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
  }
}
