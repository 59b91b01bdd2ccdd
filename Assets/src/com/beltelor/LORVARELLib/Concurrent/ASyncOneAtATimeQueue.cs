/*
 * Each query queues its argument together with the caller's promise. next runs run on the head of
 * the queue; when that completes, it completes the caller's promise and moves on, and it clears
 * running once the queue is empty.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// Runs queries one after another: a query starts once the previous one completed.
  /// </summary>
  public class ASyncOneAtATimeQueue<P, R> {
    readonly Act<P, Promise<R>> run;
    readonly Queue<Tpl<P, Promise<R>>> queue = new Queue<Tpl<P, Promise<R>>>();
    bool running;

    public ASyncOneAtATimeQueue(string name, Act<P, Promise<R>> run) { this.run = run; }

    public Future<R> query(P p) =>
      Future<R>.async(promise => {
        queue.Enqueue(F.t(p, promise));
        // A query made while another runs only waits in the queue.
        if (!running) next();
      });

    void next() {
      running = queue.Count != 0;
      if (!running) return;
      var t = queue.Dequeue();
      Future<R>.async(p => run(t._1, p)).onComplete(r => {
        t._2.complete(r);
        next();
      });
    }
  }
}
