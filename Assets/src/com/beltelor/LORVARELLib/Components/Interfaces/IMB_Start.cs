/*
 * Declares the parameterless Start method that Unity calls on components.
 */
namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Start { void Start(); }
}
