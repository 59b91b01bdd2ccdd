/*
 * Moves a boat-style vehicle with forces instead of wheel motors. While accelerating and upright,
 * it pushes along the motor trigger's right axis when that trigger is active, and adds a
 * horizontal push unless the boat is spinning fast. With smoothMaxSpeed, both forces fade out near
 * the speed cap. When the boat stays flipped and slow longer than cantMoveDelaySeconds, its
 * rotation is tweened back to 0 over one second.
 */
using Assets.Code.Utils;
using DG.Tweening;
using UnityEngine;
using Random= System.Random;

namespace Assets.Code {
  internal class BoatCar : BaseCar {
    [SerializeField] private Trigger2DStay motorTrigger = null;
    [SerializeField] private float forceRight = 100;
    [SerializeField] private float motorForce = 100;
    [SerializeField] private bool smoothMaxSpeed = false;
    [SerializeField] private float smoothMaxSpeedWindow = 5;
    [SerializeField] private float rotationThreshold = 80;
    [SerializeField] private float cantMoveDelaySeconds = 4;
    [SerializeField] private float movingVelocityThreshold = 5;
    [SerializeField] private ParticleSystem motorParticles = null;
    [SerializeField] private Transform particlesParent = null;

    private bool flippedOver;
    private float lastMoveTime;
    private float lastOK;

    public override void updatePhysicsInner(bool accelerate, bool backwards, float tilt) {
      var velocity = body.velocity.magnitude;
      if(body.velocity.x > 0 && velocity > calculatedMaxSpeed) accelerate = false;

      var speedMultiplier = 1f;
      if(accelerate && smoothMaxSpeed) {
        // Example: cap 20 and window 5 give min 15. At speed 17.5 the multiplier is Lerp(1, 0,
        // 0.5) = 0.5, and at 20 it reaches 0.
        var min = calculatedMaxSpeed - smoothMaxSpeedWindow;
        if(velocity > min) {
          speedMultiplier = Mathf.Lerp(1f, 0f, (velocity - min) / smoothMaxSpeedWindow);
        }
      }

      var zRotation = body.transform.eulerAngles.z;
      flippedOver = zRotation >= 90 && zRotation <= 270;

      if(accelerate && motorTrigger.triggerActive && !flippedOver) {
        Vector2 dir = motorTrigger.transform.TransformDirection(Vector3.right);
        dir.Normalize();
        body.AddForceAtPosition(dir * (motorForce * speedMultiplier), motorTrigger.transform.position);
        motorParticles.enableEmission = true;
      } else {
        motorParticles.enableEmission = false;
      }

      // Keeps the particle parent at world Z rotation 0 whatever the hull's angle.
      var eulerAngles = particlesParent.eulerAngles;
      eulerAngles.z = 0;
      particlesParent.eulerAngles = eulerAngles;

      // Rigidbody2D angular velocity is in degrees per second, so the default 80 suppresses the
      // horizontal push during fast spins.
      var overThreshold = Mathf.Abs(body.angularVelocity) > rotationThreshold;
      if (accelerate && !flippedOver && !overThreshold) {
        body.AddForce(new Vector2(forceRight * speedMultiplier, 0));
      }

      if(body.velocity.magnitude >= movingVelocityThreshold) {
        lastMoveTime = Time.time;
      }

      if(!flippedOver) {
        lastOK = Time.time;
      } else {
        // Recovery needs both the last upright time and the last moving time to be older than the
        // delay. Resetting lastOK stops the tween from being restarted on every step while it
        // runs.
        if(Time.time - Mathf.Max(lastOK, lastMoveTime) > cantMoveDelaySeconds) {
          lastOK = Time.time;
          DOTween.To(
            () => body.rotation % 360, body.MoveRotation, 0, 1
          );
        }
      }
    }

    public override void init(bool realPlayer = false) {
      // Seeds lastOK so the flip delay counts from init.
      lastOK = Time.time;
      base.init(realPlayer);
    }
  }
}
