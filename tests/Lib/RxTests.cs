/*
 * Tests for the reactive library. A ref calls a new subscriber at once and later only on a change
 * of value, while a subject calls back only on push, repeats included. Derived values such as map,
 * zip, changes and anyOf follow their sources, and futures become values. Each test records
 * callbacks into lists and compares them.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Xunit;

namespace Tests.Lib {
  public class RxTests {
    [Fact]
    public void rxValCallsBackAtOnceAndOnChangeOnlySubjectOnPushOnly() {
      var rx = RxRef.a(1);
      var seen = new List<int>();
      var sub = rx.subscribe(seen.Add);
      // Setting the same value 1 adds nothing, so [1, 2] is the initial callback plus one change.
      rx.value = 1;
      rx.value = 2;
      Assert.Equal(new[] { 1, 2 }, seen);
      sub.unsubscribe();
      rx.value = 3;
      Assert.Equal(new[] { 1, 2 }, seen);

      var subject = new Subject<int>();
      var got = new List<int>();
      var big = new List<int>();
      subject.subscribe(got.Add);
      subject.filter(x => x > 5).subscribe(big.Add);
      // A subject gives a new subscriber nothing until the first push.
      Assert.Empty(got);
      subject.push(5);
      subject.push(5);
      subject.push(6);
      Assert.Equal(new[] { 5, 5, 6 }, got);
      Assert.Equal(new[] { 6 }, big);
    }

    [Fact]
    public void derivedValuesFollowTheirSources() {
      var a = RxRef.a(1);
      var b = RxRef.a("x");
      var even = new List<bool>();
      a.map(x => x % 2 == 0).subscribe(even.Add);
      var zipped = a.zip(b);
      var changes = new List<Tpl<int, int>>();
      a.changes().subscribe(changes.Add);
      a.value = 3;
      a.value = 4;
      b.value = "y";
      // The map emits false at subscribe; 3 maps to false again, so nothing new is emitted, and 4
      // gives true. changes emits (old, new) pairs only, none at subscribe, and setting 4 twice
      // adds no pair.
      a.value = 4;
      Assert.Equal(new[] { false, true }, even);
      Assert.Equal(F.t(4, "y"), zipped.value);
      Assert.Equal(new[] { F.t(1, 3), F.t(3, 4) }, changes);

      var f1 = RxRef.a(false);
      var f2 = RxRef.a(false);
      var any = new IRxVal<bool>[] { f1, f2 }.anyOf();
      var anys = new List<bool>();
      any.subscribe(anys.Add);
      f2.value = true;
      f1.value = true;
      f2.value = false;
      f1.value = false;
      // Trace: false at subscribe, true when f2 is set, no callback while either flag stays true,
      // then false once both are false; anyOf over no values is false.
      Assert.Equal(new[] { false, true, false }, anys);
      Assert.False(new IRxVal<bool>[0].anyOf().value);
    }

    [Fact]
    public void futuresBecomeValues() {
      Promise<IRxVal<int>> pr = null;
      // extractFuture holds -1 until the future completes, then follows the inner value; toRxVal
      // holds an empty option until completion.
      var extracted = Future<IRxVal<int>>.async(p => pr = p).extractFuture(-1);
      Promise<int> pi = null;
      var opt = Future<int>.async(p => pi = p).toRxVal();
      Assert.Equal(-1, extracted.value);
      Assert.True(opt.value.isEmpty);
      var inner = RxRef.a(5);
      pr.complete(inner);
      pi.complete(3);
      Assert.Equal(5, extracted.value);
      Assert.Equal(3, opt.value.get);
      inner.value = 6;
      Assert.Equal(6, extracted.value);
    }
  }
}
