using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Retry;
using UnityStandIn;
using Xunit;

namespace Tests.Lib {
  public class FutureTests {
    [Fact]
    public void callbacksMapFlatMapAndZipRunOnceOnCompletion() {
      Promise<int> pa = null;
      Promise<string> pb = null;
      var fa = Future<int>.async(p => pa = p);
      var fb = Future<string>.async(p => pb = p);
      var seen = new List<string>();
      fa.onComplete(a => seen.Add("first " + a));
      var mapped = fa.map(a => a * 2);
      var flat = fa.flatMap(a => fb.map(b => b + a));
      var zipped = fa.zip(fb);
      fa.onComplete(a => seen.Add("second " + a));
      Assert.True(mapped.value.isEmpty);
      pa.complete(3);
      Assert.Equal(new[] { "first 3", "second 3" }, seen);
      Assert.Equal(6, mapped.value.get);
      Assert.True(flat.value.isEmpty && zipped.value.isEmpty);
      pb.complete("x");
      Assert.Equal("x3", flat.value.get);
      Assert.Equal(F.t(3, "x"), zipped.value.get);
      fa.onComplete(a => seen.Add("late " + a));
      Assert.Equal("late 3", seen.Last());
      Assert.Throws<IllegalStateException>(() => pa.complete(4));
      Assert.Equal(3, fa.value.get);
    }

    static (Promise<Either<string, int>>[], Future<Either<string[], int>>) race(int n) {
      var ps = new Promise<Either<string, int>>[n];
      var fs = Enumerable.Range(0, n).Select(i => Future<Either<string, int>>.async(p => ps[i] = p)).ToArray();
      return (ps, Future.firstOfSuccessfulCollect(fs));
    }

    [Fact]
    public void firstOfSuccessfulCollectKeepsFirstSuccessElseAllErrorsInOrder() {
      var (ps, won) = race(3);
      ps[0].completeError("a");
      Assert.True(won.value.isEmpty);
      ps[2].completeSuccess(2);
      ps[1].completeSuccess(1);
      Assert.Equal(2, won.value.get.rightValue.get);

      var (qs, lost) = race(3);
      qs[2].completeError("c");
      qs[0].completeError("a");
      Assert.True(lost.value.isEmpty);
      qs[1].completeError("b");
      Assert.Equal(new[] { "a", "b", "c" }, lost.value.get.leftValue.get);

      Assert.Empty(race(0).Item2.value.get.leftValue.get);
    }

    [Fact]
    public void timeoutAndDelayFollowGameTime() {
      Lib.reset();
      Promise<int> slowP = null, fastP = null;
      var slow = Future<int>.async(p => slowP = p).timeout(1f, () => "late");
      var fast = Future<int>.async(p => fastP = p).timeout(1f, () => "late");
      var delayed = Future.delay(0.5f, () => 7);
      Host.runFrames(3);
      fastP.complete(5);
      Assert.Equal(5, fast.value.get.rightValue.get);
      Host.runFrames(22);
      Assert.True(delayed.value.isEmpty);
      Host.runFrames(10);
      Assert.Equal(7, delayed.value.get);
      Assert.True(slow.value.isEmpty);
      Host.runFrames(30);
      Assert.Equal("late", slow.value.get.leftValue.get);
      slowP.complete(1);
      Assert.Equal("late", slow.value.get.leftValue.get);
      Assert.Equal(5, fast.value.get.rightValue.get);
    }

    [Fact]
    public void oneAtATimeQueueRunsQueriesInOrder() {
      var started = new List<string>();
      var pending = new List<Promise<string>>();
      var q = new ASyncOneAtATimeQueue<string, string>("q", (s, p) => { started.Add(s); pending.Add(p); });
      var fs = new[] { "a", "b", "c" }.Select(q.query).ToArray();
      Assert.Equal(new[] { "a" }, started);
      pending[0].complete("A");
      Assert.Equal("A", fs[0].value.get);
      Assert.Equal(new[] { "a", "b" }, started);
      pending[1].complete("B");
      pending[2].complete("C");
      Assert.Equal(new[] { "A", "B", "C" }, fs.Select(f => f.value.get));
      q.query("d");
      Assert.Equal("d", started.Last());

      var sync = new ASyncOneAtATimeQueue<int, int>("sync", (i, p) => p.complete(i * 10));
      Assert.Equal(20, sync.query(2).value.get);
      Assert.Equal(30, sync.query(3).value.get);
    }

    [Fact]
    public void retryRunsAgainAfterTheDelayThenGivesUpWithTheMessage() {
      Lib.reset();
      var runs = 0;
      var gaveUp = new List<string>();
      Retry<string> retry = null;
      retry = new Retry<string>(2, 1f, () => {
        runs++;
        retry.failure(() => "failed " + runs);
      }, gaveUp.Add);
      retry.start();
      Assert.Equal(1, runs);
      Host.runFrames(50);
      Assert.Equal(1, runs);
      Host.runFrames(15);
      Assert.Equal(2, runs);
      Host.runFrames(130);
      Assert.Equal(3, runs);
      Assert.Equal(new[] { "failed 3" }, gaveUp);
    }
  }
}
