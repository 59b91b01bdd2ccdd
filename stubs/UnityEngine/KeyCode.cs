// Stand-in for Unity: KeyCode (the keys the code reads; Escape is the phone's back key).
namespace UnityEngine {
  public enum KeyCode { A, S, Space, Escape, BackQuote, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, JoystickButton0 }
}
