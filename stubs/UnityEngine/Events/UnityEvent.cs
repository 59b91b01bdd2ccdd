// Stand-in for Unity: UnityEngine.Events.UnityEvent, a list of listeners.
namespace UnityEngine.Events {
  public delegate void UnityAction();

  public class UnityEvent {
    UnityAction listeners;

    public void AddListener(UnityAction call) => listeners += call;
    public void Invoke() => listeners?.Invoke();
  }
}
