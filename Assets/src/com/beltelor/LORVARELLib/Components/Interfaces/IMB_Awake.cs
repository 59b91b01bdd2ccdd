/*
 * Declares the parameterless Awake method that Unity calls on components.
 */
namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Awake { void Awake(); }
}
