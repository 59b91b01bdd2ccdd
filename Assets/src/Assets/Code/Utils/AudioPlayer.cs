/*
 * Static gateway for one-shot sounds: init registers the player, after which play sends clips to
 * its audio source unless sounds are disabled.
 */
namespace Assets.Code.Utils {
  public class AudioPlayer {
    static AudioPlayer instance;

    readonly AudioBinding binding;

    public AudioPlayer(AudioBinding binding) {
      this.binding = binding;
    }

    public static void init(AudioPlayer player) {
      instance = player;
    }

    public static void play(Audio audio) {
      if (Settings.soundsEnabled.value) instance.binding.source.PlayOneShot(audio.clip, audio.volume);
    }
  }
}
