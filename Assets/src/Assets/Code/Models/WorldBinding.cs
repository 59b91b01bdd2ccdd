using System;
using Assets.Code.Screens;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>
  /// A world (level pack) as set up in its prefab: store item, look, music, cars, camera and sounds.
  /// </summary>
  public class WorldBinding : MonoBehaviour {
    [Serializable]
    public class HitSound {
      public Sprite sprite;
      public SoundInfo sound;
    }

    [Serializable]
    public class DriveSound {
      public Sprite sprite;
      public ContinuousSoundInfo sound;
    }

    /** Store item of the world; empty when it cannot be bought. */
    public string androidSKU = "";
    /** Names the world: level scenes are "<prefix> <n>". */
    public string prefix;
    public Sprite background, playIcon;
    public Ferr2DT_TerrainMaterial terrain;
    public AudioClip levelPackBackgroundAudio;
    public float levelPackBackgroundAudioVolume = 1;
    public BaseCar customCar;
    public CarSprites[] cars;
    public float gravity = -9.81f;
    public bool advancedMode;
    public CarSelectScreenBase carSelectScreenPrefab;
    /** Achievement stars to collect on each level, [level - 1]. */
    public int[] achievements;

    public float carZ;
    public float initialCameraZoom = -20, cameraSpeedZoom, cameraY;
    public float cameraMoveChangeSpeed = 5, cameraZoomChangeSpeed = 1;

    public SoundInfo carShakeSound, customCoinSound, finishSound;
    public HitSound[] hitSoundData;
    public DriveSound[] driveSoundData;
    public bool useSoundEffectPlayerDistance;
    public AnimationCurve soundDistanceCurve;
    public float soundMaxDistance = 50;
  }
}
