// Stand-in for Unity: Application; run as on an Android phone unless a test sets platform/isEditor.
namespace UnityEngine {
  public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    public static bool isEditor { get; set; }
    public static bool isPlaying => true;
    public static int targetFrameRate { get; set; }
    public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>
    /// Only logged here; Unity opens the URL in the browser or a matching app.
    /// </summary>
    public static void OpenURL(string url) => UnityStandIn.Host.log("OpenURL " + url);

    internal static void log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
  }

  public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

  public enum LogType { Error, Assert, Warning, Log, Exception }
}
