/*
 * Checks one-shot sounds from SoundInfo.play, whose picks must stay in their ranges and whose
 * sources go away once the clip is over. It also checks a ContinuousSoundHelper that plays a
 * preloop and then a loop for a followed object, with the volume falling to zero near maxDistance
 * and the helper gone once the object is destroyed.
 */
using System.Linq;
using AdvancedInspector;
using Assets.Code.Sounds;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests.Game {
  public class SoundTests : GameTest {
    static AudioClip clip(string name, float seconds = 0.5f) => new AudioClip { name = name, length = seconds };

    static ContinuousSoundInfo engine() => new ContinuousSoundInfo {
      optionalPreloop = clip("start"), loop = clip("loop", 2), maxDistance = 50,
      curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0))
    };

    [Fact]
    public void soundPicksClipPitchAndVolumeInItsRangesAndIsRemovedAfterTheClip() {
      var info = new SoundInfo {
        clips = new[] { clip("a"), clip("b"), clip("c") },
        pitchRange = new RangeFloat(0.8f, 1.2f), volumeRange = new RangeFloat(0.2f, 0.6f)
      };
      // Sixty plays make it all but certain that each of the three clips is picked.
      var sources = Enumerable.Range(0, 60).Select(_ => info.play(0.5f)).ToList();
      Assert.All(sources, s => {
        Assert.InRange(s.pitch, 0.8f, 1.2f);
        // The volume range 0.2 to 0.6, scaled by the 0.5 passed to play, gives 0.1 to 0.3.
        Assert.InRange(s.volume, 0.1f, 0.3f);
      });
      Assert.Equal(info.clips, sources.Select(s => s.clip).Distinct().OrderBy(c => c.name));
      Assert.Equal(sources.Select(s => s.clip), Host.played);
      // The clips last 0.5 s: the sources outlive 30 frames and are gone 14 frames later.
      Host.runFrames(30);
      Assert.All(sources, s => Assert.True(s.gameObject));
      Host.runFrames(14);
      Assert.All(sources, s => Assert.False(s.gameObject));
    }

    [Fact]
    public void continuousSoundPlaysPreloopThenLoopAndFadesWithDistance() {
      new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
      var car = new GameObject("Car");
      car.transform.position = new Vector3(25, 0, 0);
      var info = engine();
      var helper = new GameObject("Sound").AddComponent<ContinuousSoundHelper>();
      helper.init(car, info, 0.8f);
      var sources = helper.gameObject.GetComponents<AudioSource>();
      Assert.Equal(new[] { info.optionalPreloop, info.loop }, Host.played);
      // Only the second source, the loop, repeats; the preloop plays once before it.
      Assert.Equal(new[] { false, true }, sources.Select(s => s.loop));
      // 0.4 is the 0.8 given to init times 0.5, the curve's value at its midpoint.
      Assert.All(sources, s => Assert.Equal(0.4f, s.volume, 3));
      // 49.5 lies just inside maxDistance 50.
      car.transform.position = new Vector3(0, 49.5f, 0);
      Host.frame();
      Assert.All(sources, s => Assert.Equal(0f, s.volume));
      Object.Destroy(car);
      // Destroying the followed car must remove the helper's object within two frames.
      Host.runFrames(2);
      Assert.False(helper.gameObject);
    }
  }
}
