/*
 * Provides the shared setup and per-step entry point for the vehicles. init sets the centre of
 * mass and merges trigger streams from all non-kinematic child bodies into coin and finish
 * observables. It also turns on continuous collision detection and, for the real player, forwards
 * wheel and body collisions and records the sprite a wheel touched. updatePhysics gates
 * acceleration by controlsActive and delegates to the overridable updatePhysicsInner. For the real
 * player it then publishes the touched sprite and an onFixedUpdate tick.
 */
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Random= System.Random;
using Screens= Assets.Code.Screens;
using Utils= Assets.Code.Utils;

namespace Assets.Code {
  public class BaseCar : MonoBehaviour {
    [SerializeField] private Transform centerOfMass = null;
    public Rigidbody2D body;
    public Rigidbody2D leftWheel;
    public Rigidbody2D rightWheel;
    [SerializeField] private float maxSpeed = 20;
    public Screens.CustomPlayUI customGameUIPrefab;
    public CarSprites carSprites { get; private set; }
    /// <summary>
    /// Example: maxSpeed 20 with speedBoost(1.5, 3) returns 30 until 3 s have passed, then 20.
    /// boostEndTime starts at float.MinValue, so there is no boost initially.
    /// </summary>
    public float calculatedMaxSpeed {
      get {
        if(Time.time < boostEndTime) {
            return maxSpeed * boostSpeedMultiplier;
        }
        return maxSpeed;
      }
    }

    private readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();
    public IObservable<Unit> onFixedUpdate => _onFixedUpdate;

    public IObservable<Collider2D> finishTrigger, coinTrigger;
    public IObservable<Collision2D> collisions;

    private bool controlsActive = true;
    public bool lost { get; protected set; }
    public bool wheelPositionsLocked = false;
    /// <summary>
    /// Holds a sprite only if a wheel contact was recorded since the previous update, because the
    /// pending value is cleared after each publish.
    /// </summary>
    private RxRef<Option<Sprite>> _wheelTouch = new RxRef<Option<Sprite>>(F.none<Sprite>());
    private float boostSpeedMultiplier = 1;
    private float boostEndTime = float.MinValue;
    public IRxVal<Option<Sprite>> wheelTouch => _wheelTouch;
    private Option<Sprite> wheelTouchSprite;
    public virtual bool disableCarAudio => false;

    private bool realPlayer;

    public void updatePhysics(bool accelerate, bool goBack = false, float tilt = 0f) {
      // controlsActive masks only acceleration; reverse and tilt still pass through.
      updatePhysicsInner(accelerate && controlsActive, goBack, tilt);

      if(realPlayer) {
        _wheelTouch.value = wheelTouchSprite;
        wheelTouchSprite = F.none<Sprite>();
        _onFixedUpdate.push(default(Unit));
      }
    }

    public virtual void updatePhysicsInner(bool accelerate, bool goBack, float tilt) { }

    internal void LateUpdate() {
      if (carSprites) {
        carSprites.lateUpdate(wheelPositionsLocked);
      }
    }

    public virtual void init(bool realPlayer = false) {
      this.realPlayer = realPlayer;

      // The marker's localPosition is used as the body's centre of mass, so centerOfMass must be
      // assigned.
      body.centerOfMass = centerOfMass.localPosition;

      // The query is lazy and is enumerated twice, once to attach trigger components and once to
      // set collision detection.
      var rbsNonKinematic = gameObject.GetComponentsInChildren<Rigidbody2D>().Where(rb => !rb.isKinematic);
      var triggers = (
        from b in rbsNonKinematic
        select b.gameObject.AddComponent<Utils.TriggerEnter2D>().triggerEnter
      ).ToArray();

      var allTriggers = joinObs(triggers);
      // Coins count only while the coin's own GameObject is active.
      coinTrigger = allTriggers.filter(c => c.gameObject.activeSelf && c.CompareTag("coin"));
      finishTrigger = allTriggers.filter(c => c.CompareTag("finish"));
      
      foreach (var rb in rbsNonKinematic) {
        rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
      }

      // Emission is switched off for this frame and restarted on the next one.
      if(carSprites && carSprites.particles) {
        var particles = carSprites.particles;
        particles.enableEmission = false;
        particles.gameObject.SetActive(false);
        ASync.NextFrame(this, () => {
          particles.gameObject.SetActive(true);
          particles.enableEmission = true;
          particles.Play();
        });
      }

      // This stream receives pushes only for the real player; otherwise it never emits.
      var collisions = new Subject<Collision2D>();
      this.collisions = collisions;

      if(realPlayer) {
        if(leftWheel) {
          var leftObs = leftWheel.gameObject.EnsureComponent<Utils.Collision2DObs>();
          leftObs.collisionEnter.subscribe(collisions.push);
          leftObs.collisionEnterStay.subscribe(onWheelTouch);
        }
        if(rightWheel) {
          var rightObs = rightWheel.gameObject.EnsureComponent<Utils.Collision2DObs>();
          rightObs.collisionEnter.subscribe(collisions.push);
          rightObs.collisionEnterStay.subscribe(onWheelTouch);
        }
        body.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnter.subscribe(collisions.push);
      }

      // One update with no input runs immediately, so motors and state are set before the first
      // real step.
      updatePhysics(false, false);
    }

    /// <summary>
    /// Contacts without a GameObject, SpriteRenderer or sprite are skipped. The last valid contact
    /// in a step wins.
    /// </summary>
    private void onWheelTouch(Collision2D col) {
      if(!col.gameObject) return;
      var sr = col.gameObject.GetComponent<SpriteRenderer>();
      if(!sr) return;
      if(!sr.sprite) return;
      wheelTouchSprite = sr.sprite.some();
    }

    /// <summary>
    /// An empty array gives a fresh subject that never emits. Otherwise the streams are folded left
    /// to right: [a, b, c] becomes a.join(b).join(c).
    /// </summary>
    public static IObservable<A> joinObs<A>(IObservable<A>[] observables) {
      if(observables.Length == 0) {
        return new Subject<A>();
      } else {
        return observables
          .Skip(1)
          .Aggregate(observables[0], (a, enter) => a.join(enter));
      }
    }

    public virtual void addSprites(CarSprites carSpritesPrefab) {
      carSprites = Instantiate(carSpritesPrefab);
      carSprites.init(this);
    }

    public void setControlsActive(bool active) {
      controlsActive = active;
    }

    public void lockWheelPositions(bool locked) {
      wheelPositionsLocked = locked;
    }

    public void setMaterial(Material mat) {
      var renderers = carSprites.GetComponentsInChildren<SpriteRenderer>();
      foreach(var renderer in renderers) {
        // Only the first material seen is remembered, so later calls or a restore do not overwrite
        // it.
        if(!originalMaterial) {
          originalMaterial = renderer.sharedMaterial;
        }
        renderer.sharedMaterial = mat;
      }
    }

    private Material originalMaterial;
    public void restoreMaterial() {
      if(originalMaterial) {
        setMaterial(originalMaterial);
      }
    }

    public virtual void initCustomUI(Screens.CustomPlayUI customUI) { }

    // Public interface
    public float getCurrentSpeedRatio() {
      // Example: speed 10 with cap 20 gives 0.5; with a boosted cap of 30 it gives about 0.33. The
      // result is clamped to [0, 1].
      return Mathf.Clamp01(body.velocity.magnitude / calculatedMaxSpeed);
    }

    /// <summary>
    /// A new boost replaces the previous multiplier and end time instead of stacking.
    /// </summary>
    public void speedBoost(float speedMultiplier, float boostDuration) {
        boostSpeedMultiplier = speedMultiplier;
        boostEndTime = Time.time + boostDuration;
    }
  }
}
