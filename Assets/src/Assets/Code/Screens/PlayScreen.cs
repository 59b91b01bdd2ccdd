/*
 * Runs one level of the driving game. init(carPrefab, carSprites, world, label) finds the level
 * and start position in the loaded scene, spawns the car, and subscribes to the car's finish,
 * coin, collision and wheel-touch streams before starting the world's game plugins. FixedUpdate
 * turns on-screen buttons, keys or a custom control panel into physics input, sets engine pitch,
 * and triggers camera shake on sudden velocity changes. Update moves the camera after the car and
 * ends the level when the car falls below the death line or reports itself lost. Loss and finish
 * both pass a PLAYING guard, so each play-through started by init pushes at most one
 * LevelCompletedData to finished.
 */
using Assets.Code.Advanced;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Noviciate;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Audio;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class PlayScreen : Screen, IMB_FixedUpdate, IMB_OnEnable {
    /// <summary>
    /// Set by the parameterless init; the screen initialized most recently is the one stored here.
    /// </summary>
    public static PlayScreen instance;

    [SerializeField] private GameObject defaultUIParent;
    [SerializeField] private Image goButtonImage;

    public new Camera camera;
    [NonSerialized]
    public BaseCar car;

    /// <summary>
    /// PLAYING lasts until the first loss or finish. FINISHED covers the finish delay and becomes
    /// WON when it ends.
    /// </summary>
    enum PlayState { PLAYING, FINISHED, LOST, WON }

    private PlayState state = PlayState.PLAYING;
    private int coins;
    private int achievementStars;
    /// <summary>
    /// The camera target never drops below this height above level.bottomLineZ.
    /// </summary>
    private const float MIN_CAMERA_Y = 4f;
    /// <summary>
    /// The car loses once it falls below level.bottomLineZ plus this value; with bottomLineZ 0,
    /// that is below -20.
    /// </summary>
    private const float DEATH_Y = -20f;
    /// <summary>
    /// Taken from the level when its useFinishDelay is set, otherwise 0.5 seconds.
    /// </summary>
    private float finishDelaySeconds;
    public Assets.Code.Utils.Audio coinAudio;

    [SerializeField] private AudioSource carDriveAudio;

    [SerializeField] private UIDownUp leftButton;
    [SerializeField] private UIDownUp rightButton;

    [SerializeField] private float cameraShakeMagnitude = 0.2f;
    /// <summary>
    /// Compared against the change in car velocity between two consecutive physics steps.
    /// </summary>
    [SerializeField] private float cameraShakeThreshold = 10;

    /// <summary>
    /// Counts down in Update; while it is positive, the camera target jitters.
    /// </summary>
    private float shakeSeconds;
    private Vector2 prevVelocity;

    private float startTime;

    /// <summary>
    /// Used to detect rising edges of forward input, so clickedGoTimes counts presses rather than
    /// held steps.
    /// </summary>
    private bool prevGoForward;
    private int clickedGoTimes;
    private GameObject levelGO;
    private Level level;
    private bool initialized;

    private readonly Subject<LevelCompletedData> _finished = new Subject<LevelCompletedData>();
    public Observable<LevelCompletedData> finished { get { return _finished; } }

    /// <summary>
    /// Toggled with the A key in the editor, debug builds and the Windows player, where it acts as
    /// a held forward button.
    /// </summary>
    private bool toggledGoButton = false;

    /// <summary>
    /// gotForce sets this to 5 and each FixedUpdate decrements it, so shake stays suppressed for
    /// the six steps that read 5 down to 0.
    /// </summary>
    private int pauseShake;

    private bool advancedMode;
    private Dictionary<int, SoundInfo> collisionSounds;

    public override bool useBackground { get { return false; } }
    public override bool recordInHistory { get { return false; } }

    /// <summary>
    /// Registers the instance and, once configuration loads, positions and scales the go button
    /// from the play-button subconfig; any exception is logged as a warning and leaves the prefab
    /// layout unchanged.
    /// </summary>
    protected override void init() {
      instance = this;
      camera.transparencySortMode = TransparencySortMode.Orthographic;

      com.beltelor.LORVARELGame.LORVARELGame.instance.configuration.onComplete(
        config => {
          F.doTry(
            () => {
              var playButtonConf = config.underlying.getSubConfig("game.play-button-pos-new");
              var vec = F.t(playButtonConf.getFloat("right"), playButtonConf.getFloat("top"));
              var rt = goButtonImage.GetComponent<RectTransform>();
              // right and top are scaled by -900 into an anchored offset; for example, right 0.1
              // and top 0.05 give (-90, -45).
              rt.anchoredPosition = new Vector2(
                x: -900 * vec._1, y: -900 * vec._2
              );
              // The scale is applied to both the rect and the SinusoidScale range, so the pulse
              // stays proportional to the new size.
              playButtonConf.optFloat("scale").each(s => {
                rt.localScale = Vector3.one * s;
                F.opt(goButtonImage.GetComponent<SinusoidScale>()).each(c => {
                  c.from *= s;
                  c.to *= s;
                });
              });
            }
          ).exception.each(Log.warn);
        }
      );
    }

    /// <summary>
    /// One physics step of controls produced by a custom UI; FixedUpdate clamps tilt to [-1, 1].
    /// </summary>
    public struct CarInput {
      public readonly bool forward;
      public readonly bool back;
      public readonly float tilt;

      public CarInput(bool forward, bool back, float tilt) {
        this.forward = forward;
        this.back = back;
        this.tilt = tilt;
      }
    }

    private bool goForwardTouching() {
      // In simple mode without a custom UI, either on-screen button drives forward; otherwise only
      // the right button does.
      return (!advancedMode && !customUI) ? leftButton.isDown || rightButton.isDown : rightButton.isDown;
    }

    private bool goBackTouching() {
      return leftButton.isDown;
    }

    /// <summary>
    /// Keyed by sound prefab instance ID. Each value is how many plays of that sound are still
    /// inside their delay window.
    /// </summary>
    readonly Dictionary<int, int> activeCollisionSounds = new Dictionary<int, int>();

    public void FixedUpdate() {
      if (!initialized) return;

      bool inputGoForward = goForwardTouching();
      inputGoForward |= UnityEngine.Input.GetKey(KeyCode.JoystickButton0);
      inputGoForward |= UnityEngine.Input.GetKey(KeyCode.RightArrow);
      inputGoForward |= UnityEngine.Input.GetKey(KeyCode.Space);

      // The A-key toggle only counts in the editor, debug builds and the Windows player.
      if ((UnityEngine.Application.isEditor || UnityEngine.Debug.isDebugBuild) || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer) {
        inputGoForward |= toggledGoButton;
      }

      bool inputGoBack = false;
      float tilt = 0;

      CarInput input;
      // A custom UI that hides the default button replaces every earlier forward source, including
      // keys and the toggle.
      if (customUI && !customUI.keepDefaultButton) {
        input = customUI.fixedUpdateControls();
        inputGoForward = input.forward;
        inputGoBack = input.back;
        tilt = input.tilt;
      }

      tilt = Mathf.Clamp(tilt, -1, 1);

      car.updatePhysics(inputGoForward, inputGoBack, tilt);

      var adv = car as AdvancedCar;
      if (adv != null) {
        // For an advanced car, the start time keeps moving until driving starts, so the reported
        // time is measured from the first drive.
        if (!adv.startedDriving) {
          startTime = Time.time;
        }
      }

      // Press, release, press gives clickedGoTimes 2.
      if (prevGoForward != inputGoForward) {
        prevGoForward = inputGoForward;
        if (inputGoForward) clickedGoTimes += 1;
      }

      bool driving = inputGoForward && !car.wheelPositionsLocked;
      if (car.carSprites && car.carSprites.customAudio) {
        car.carSprites.customAudio.fixedUpdate(driving);
      }
      else {
        float rigidBodyVelocity = car.body.velocity.magnitude;
        // Idle pitch is 0.8; driving at speed 10 gives 0.8 + 0.5 = 1.3.
        carDriveAudio.pitch = 0.8f + (driving ? rigidBodyVelocity * 0.05f : 0.0f);
      }

      var velocity = car.body.velocity;
      // A velocity jump from (12,0) to (0,0) has magnitude 12, above the default 10, so it shakes
      // for 0.5 s unless gotForce paused shaking.
      if (pauseShake < 0 && (prevVelocity - velocity).magnitude > cameraShakeThreshold) {
        shakeSeconds = 0.5f;
        onShake.push(default(Unit));
        if (world.carShakeSound) {
          world.carShakeSound.play();
        }
      }
      pauseShake--;
      prevVelocity = velocity;
    }

    /// <summary>
    /// Recreated in each init and pushed once per detected shake.
    /// </summary>
    public Subject<Unit> onShake;

    internal void Update() {
      // Debug keys: A toggles forward; holding S sets the time scale to 5, or 10 with left shift;
      // releasing S restores 1.
      if ((UnityEngine.Application.isEditor || UnityEngine.Debug.isDebugBuild) || UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer) {
        if (UnityEngine.Input.GetKeyDown(KeyCode.A)) toggledGoButton = !toggledGoButton;

        if (UnityEngine.Input.GetKeyDown(KeyCode.S)) UnityEngine.Time.timeScale = 5 + (UnityEngine.Input.GetKey(KeyCode.LeftShift) ? 5 : 0);
        if (UnityEngine.Input.GetKeyUp(KeyCode.S)) UnityEngine.Time.timeScale = 1;

      }

      var carPos = car.body.transform.position;

      // zoom out when going at higher speeds
      float cameraSpeedZOffset = world.initialCameraZoom - world.cameraSpeedZoom * car.body.velocity.magnitude;

      // The target z is initialCameraZoom minus cameraSpeedZoom times speed, so with a positive
      // cameraSpeedZoom a faster car moves z further down.
      Vector3 targetCameraPos = new Vector3(carPos.x, carPos.y, cameraSpeedZOffset);
      if (targetCameraPos.y < MIN_CAMERA_Y + level.bottomLineZ) targetCameraPos.y = MIN_CAMERA_Y + level.bottomLineZ;

      targetCameraPos.x += 7; // Initial camera offset from car.
      targetCameraPos.y += world.cameraY;

      // The random offset is a point on the unit sphere, so it shifts z as well as x and y.
      if (shakeSeconds > 0) {
        shakeSeconds -= Time.deltaTime;
        targetCameraPos += UnityEngine.Random.onUnitSphere * cameraShakeMagnitude;
      }

      // Each axis closes a fraction deltaTime × speed of the gap per frame; at 60 fps with speed
      // 5, about 8% per frame.
      Vector3 currentCameraPos = camera.transform.position;
      camera.transform.position = new Vector3(
        Mathf.Lerp(currentCameraPos.x, targetCameraPos.x, Time.deltaTime * world.cameraMoveChangeSpeed),
        Mathf.Lerp(currentCameraPos.y, targetCameraPos.y, Time.deltaTime * world.cameraMoveChangeSpeed),
        Mathf.Lerp(currentCameraPos.z, targetCameraPos.z, Time.deltaTime * world.cameraZoomChangeSpeed)
      );

      // lose is guarded by state, so calls after the first on later frames do nothing.
      if (carPos.y < DEATH_Y + level.bottomLineZ) lose();
      if (car.lost) {
        lose();
      }
    }

    /** Initializes PlayScreen from prefab. */
    public PlayScreen init(
      BaseCar carPrefab, CarSprites carSprites, WorldBinding world, string label
    ) {
      // Set true after the level lookup, so FixedUpdate never runs when the lookup below fails and
      // returns early.
      initialized = false;

      this.nameSuffix = label;
      this.world = world;
      advancedMode = world.advancedMode;

      levelGO = GameObject.Find("Level");
      level = levelGO != null ? levelGO.GetComponent<Level>() : null;
      // Falls back to 0.5 s when there is no Level component or it does not enable the delay.
      finishDelaySeconds = level != null && level.useFinishDelay ? level.finishDelaySeconds : 0.5f;
      var startPos = GameObject.Find("Level/Start Position");

      if (levelGO == null || startPos == null) {
        Log.error(
          "Can't initialize level. " +
          "[scene name={0}]".F(SceneManager.GetActiveScene().name) +
          "[levelGO={0}][startPos={1}]".F(levelGO, startPos)
        );
        return this;
      }
      initialized = true;

      onShake = new Subject<Unit>();
      prevGoForward = false;
      clickedGoTimes = 0;
      goButtonImage.sprite = world.playIcon;
      coins = 0;
      achievementStars = 0;
      toggledGoButton = false;

      startTime = Time.time;

      state = PlayState.PLAYING;

      car = UnityEngine.Object.Instantiate(carPrefab);
      // The car keeps the start marker's x and y but takes its depth from world.carZ.
      car.transform.position = startPos.transform.position.with3(z: world.carZ);
      if (carSprites) {
        car.addSprites(carSprites);
      }
      defaultUIParent.SetActive(true);

      // The custom UI is parented to this screen, and the default buttons stay visible only when
      // it keeps them.
      if (car.customGameUIPrefab) {
        customUI = UnityEngine.Object.Instantiate(car.customGameUIPrefab);
        customUI.transform.SetParent(transform, false);
        car.initCustomUI(customUI);
        defaultUIParent.SetActive(customUI.keepDefaultButton);
      }

      car.init(true);
      // The marker is hidden only after its position has seeded both the car and the camera.
      startPos.SetActive(false);
      camera.transform.position = startPos.transform.position.with3(z: world.initialCameraZoom);

      car.finishTrigger.subscribe(_ => this.finish());
      // Collected objects are deactivated so they cannot trigger again. Achievement stars are
      // counted silently; coins play the world's custom sound or coinAudio.
      car.coinTrigger.subscribe(
        c => {
          c.gameObject.SetActive(false);
          if (c.gameObject.GetComponent<AchievementStar>() != null) {
            achievementStars++;
          } else {
            coins++;
            var coinSound = world.customCoinSound;
            if (coinSound) {
              coinSound.play();
            } else {
              AudioPlayer.play(coinAudio);
            }
          }
        }
      );

      prevVelocity = Vector2.zero;
      collisionSounds = new Dictionary<int, SoundInfo>();
      // Maps sprite instance ID to hit sound. If two entries share a sprite, the later one wins.
      foreach (var hitSound in world.hitSoundData) {
        var spriteID = hitSound.sprite.GetInstanceID();
        collisionSounds[spriteID] = hitSound.sound;
      }
      car.collisions.subscribe(carCollision);

      {
        // One ContinuousSoundPlayer per ground sprite is added to the car body. On each
        // wheel-touch change the previous sound stops and the matching one starts at the
        // speed-ratio volume; an unmatched or empty touch leaves no sound playing.
        var driveSounds = new Dictionary<int, ContinuousSoundPlayer>();
        Option<ContinuousSoundPlayer> prevSound = F.none<ContinuousSoundPlayer>();

        foreach (var soundData in world.driveSoundData) {
          var spriteID = soundData.sprite.GetInstanceID();
          var contSoundPlayer = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
          contSoundPlayer.init(soundData.sound);
          driveSounds[spriteID] = contSoundPlayer;
        }

        car.wheelTouch
          .subscribe(
            opt => {
              prevSound.each(sp => sp.stop());
              prevSound =
                opt.flatMap(spr => driveSounds.get(spr.GetInstanceID())
                  .tap(sp => sp.playWithVolume(car.getCurrentSpeedRatio()))
                );
            }
          );

        // While a drive sound is active, its volume follows the car's speed ratio on every physics
        // step.
        car.onFixedUpdate.subscribe(_ => {
          if (prevSound.isSome) {
            prevSound.get.setVolume(car.getCurrentSpeedRatio());
          }
        });
      }

      // Engine audio is stopped when the car disables it or the sprites bring their own audio;
      // otherwise it plays only if sounds are enabled.
      if (car.disableCarAudio || (carSprites && carSprites.customAudio)) {
        carDriveAudio.Stop();
      } else if (Settings.soundsEnabled.value) {
        carDriveAudio.Play();
      }

      var finish = GameObject.Find("Level/Finish");
      if (finish != null) {
        finish.transform.localPosition = finish.transform.localPosition.with3(z: 0.1f);
      }

      // Interpolation smooths bodies between physics steps, matching the camera that moves every
      // frame in Update.
      var objects = SceneManager.GetActiveScene().findObjectsOfTypeAll<Rigidbody2D>();
      foreach (Rigidbody2D o in objects) {
        o.interpolation = RigidbodyInterpolation2D.Interpolate;
      }

      // Plugins start last, when the car and all its subscriptions exist.
      foreach (var plugin in world.gameObject.GetComponents<BaseGamePlugin>()) {
        plugin.init(world, this);
      }

      return this;
    }

    /// <summary>
    /// For the parental gate the level is only paused and the method returns true. Otherwise the
    /// custom UI is destroyed, the "Empty" scene loads, and recordInHistory (false) is returned.
    /// </summary>
    public override bool disable(Screen newScreen) {
      if (newScreen is ParentalGateScreen) {
        pause();
        return true;
      }

      if (customUI) {
        UnityEngine.Object.Destroy(customUI.gameObject);
      }

      SceneManager.LoadScene("Empty");
      return recordInHistory;
    }

    private float timeScaleBeforePause;
    bool paused;
    private WorldBinding world;
    private CustomPlayUI customUI;

    /// <summary>
    /// The saved time scale is restored by resume when OnEnable sees the screen again.
    /// </summary>
    void pause() {
      timeScaleBeforePause = Time.timeScale;
      paused = true;
      Time.timeScale = 0;
    }

    void resume() {
      paused = false;
      Time.timeScale = timeScaleBeforePause;
    }

    public void OnEnable() {
      if (paused) {
        resume();
      }
    }

    void lose() {
      if (state != PlayState.PLAYING) return;
      state = PlayState.LOST;
      levelEnded(won: false);
    }

    /// <summary>
    /// The finish sound is kept across scene loads. During the delay the state is FINISHED, so a
    /// fall cannot turn the finish into a loss.
    /// </summary>
    void finish() {
      if (state != PlayState.PLAYING) return;
      state = PlayState.FINISHED;

      if (world.finishSound) {
        UnityEngine.Object.DontDestroyOnLoad(world.finishSound.play().gameObject);
      }

      ASync.WithDelay(
        finishDelaySeconds, this, () => {
          state = PlayState.WON;
          levelEnded(won: true);
        }
      );
    }

    /// <summary>
    /// Time is measured from startTime. Flip counts and the perfect-run flag are included only when
    /// the car is an AdvancedCar.
    /// </summary>
    void levelEnded(bool won) {
      carDriveAudio.Stop();
      _finished.push(
        new LevelCompletedData(
          won: won, coins: coins, achievements: achievementStars, goClickedTimes: clickedGoTimes,
          timeSec: Time.time - startTime,
          advancedData: F.opt(car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(
            backflips: adv.backflips,
            frontflips: adv.frontflips,
            perfect: adv.perfectRun.value
          ))
        )
      );
    }

    public void gotForce() {
      pauseShake = 5;
    }

    /// <summary>
    /// True from gotForce until the countdown passes below zero.
    /// </summary>
    public bool shakeIsPaused() {
      return pauseShake >= 0;
    }

    /// <summary>
    /// The sprite comes from the collider's object first, then from the rigidbody's object; with no
    /// sprite the hit is silent.
    /// </summary>
    private void carCollision(Collision2D col) {
      Sprite spriteObject = null;
      if ((col.collider != null) && (col.collider.gameObject != null)) {
        spriteObject = getSpriteForSound(col.collider.gameObject);
      }
      if (!spriteObject) {
        if ((col.rigidbody != null) && (col.rigidbody.gameObject != null)) {
          spriteObject = getSpriteForSound(col.rigidbody.gameObject);
        }
      }
      if (!spriteObject) {
        return;
      }

      var relVelocity = col.relativeVelocity.magnitude;
      float colliderBounciness = col.collider.sharedMaterial ? col.collider.sharedMaterial.bounciness : 0.0f;
      // Bounciness discounts the impact: speed 6 on a 0.5-bounce material counts as 4, and
      // anything below 2 is silent.
      relVelocity /= (1.0f + colliderBounciness);
      if (relVelocity < 2.0f) {
        return;
      }

      var objectID = spriteObject.GetInstanceID();
      SoundInfo soundPrefab;
      if (collisionSounds.TryGetValue(objectID, out soundPrefab)) {
        int prevSimultaneousSounds = 0;
        int soundID = soundPrefab.GetInstanceID();
        activeCollisionSounds.TryGetValue(soundID, out prevSimultaneousSounds);
        // Because && binds tighter than ||, a sound plays while fewer than four copies are active.
        // Custom-delay sounds use maxSimultaneousSounds instead, still allowing one soft hit when
        // none is playing.
        bool playSound = relVelocity < 8 && prevSimultaneousSounds < 1 || prevSimultaneousSounds < 4;
        if (soundPrefab.customDelay) {
          playSound = relVelocity < 8 && prevSimultaneousSounds < 1 || prevSimultaneousSounds < soundPrefab.maxSimultaneousSounds;
        }
        if (playSound) {
          prevSimultaneousSounds++;
          var audioSource = soundPrefab.play();
          // Soft hits are scaled down; speed 4 gives half volume.
          if (relVelocity < 8) audioSource.volume *= (relVelocity / 8.0f);
          activeCollisionSounds[soundID] = prevSimultaneousSounds;
          float decrementDelay = 0.2f;
          if (soundPrefab.customDelay) {
            decrementDelay = soundPrefab.delayBetweenSounds;
          }
          // The count drops after 0.2 s, or after the sound's own delay, which frees a slot for
          // the next hit.
          ASync.WithDelay(decrementDelay, () => { activeCollisionSounds[soundID]--; });
        }
      }
    }

    /// <summary>
    /// Prefers the renderer's sprite and falls back to a SpriteSoundReference; returns null when
    /// neither exists.
    /// </summary>
    private static Sprite getSpriteForSound(GameObject go) {
      var spriteRenderer = go.GetComponent<SpriteRenderer>();
      if (spriteRenderer && spriteRenderer.sprite) {
        return spriteRenderer.sprite;
      }
      else {
        var reference = go.GetComponent<SpriteSoundReference>();
        if (reference) {
          return reference.sprite;
        }
      }
      return null;
    }

    /// <summary>
    /// Uses the world's distance curve and maximum distance when enabled, otherwise full volume 1.
    /// </summary>
    public float soundEffectVolume(Vector3 position) {
      if (world.useSoundEffectPlayerDistance) {
        return ContinuousSoundInfo.calculateVolume(position, world.soundDistanceCurve, world.soundMaxDistance);
      }
      else return 1.0f;
    }
  }
}
