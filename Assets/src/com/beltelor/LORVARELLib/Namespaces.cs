// Namespaces the game imports that hold no library type.
namespace com.beltelor.LORVARELLib.Audio {}
namespace com.beltelor.LORVARELLib.Algorithms {}
namespace com.beltelor.LORVARELLib.Attributes {}
namespace com.beltelor.LORVARELLib.Android {}
