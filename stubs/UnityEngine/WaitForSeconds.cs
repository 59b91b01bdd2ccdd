// Stand-in for Unity: WaitForSeconds, a coroutine yield that waits in scaled time.
namespace UnityEngine {
  public class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
}
