namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit {}
}
