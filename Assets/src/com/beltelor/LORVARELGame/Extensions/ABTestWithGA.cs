/*
 * Pairs an A/B test's assigned variant with analytics events. a() builds it from config: it takes
 * the event name from analytics-name, or else the test name, assigns the variant by the analytics
 * client id, and treats use-analytics as true when it is absent. registerView and registerAction
 * send an event carrying the variant name, and only when analytics is on.
 */
using com.beltelor.LORVARELLib.ABTest;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Extensions {
  class ABTestWithGA {
    readonly string name;
    public readonly ABTestVariant variant;
    readonly bool useAnalytics;

    public static ABTestWithGA a(string name, IConfig cfg) =>
      new ABTestWithGA(
        cfg.optString("analytics-name").getOrElse(name),
        ABTest.fromConfig(name, cfg).getAssignedVariant(LORVARELGame.analyticsClientId),
        useAnalytics: cfg.optBool("use-analytics").getOrElse(true)
      );

    public ABTestWithGA(string name, ABTestVariant variant, bool useAnalytics) {
      this.name = name;
      this.variant = variant;
      this.useAnalytics = useAnalytics;
    }

    public void registerView() {
      if (useAnalytics) LORVARELGame.instance.analytics.Event($"AB {name}", variant.name, "AB View");
    }

    public void registerAction(string action) {
      if (useAnalytics) LORVARELGame.instance.analytics.Event($"AB {name}", variant.name, action);
    }
  }
}
