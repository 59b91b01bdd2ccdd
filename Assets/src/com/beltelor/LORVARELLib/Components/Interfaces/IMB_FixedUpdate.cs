/*
 * Declares the parameterless FixedUpdate method that Unity calls on components.
 */
namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_FixedUpdate { void FixedUpdate(); }
}
