// Stand-in for the Kidoz SDK: only the panel settings the configuration names.
namespace KidozSDK {
  public class Kidoz {
    public enum PANEL_TYPE { BOTTOM, TOP, LEFT, RIGHT }
    public enum HANDLE_POSITION { START, CENTER, END }
  }
}
