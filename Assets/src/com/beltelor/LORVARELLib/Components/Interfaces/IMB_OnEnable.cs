/*
 * Declares the parameterless OnEnable method that Unity calls on components.
 */
namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_OnEnable { void OnEnable(); }
}
