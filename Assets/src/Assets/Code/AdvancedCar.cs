/*
 * Drives a multi-wheeled car or motorcycle on each physics step from accelerate, reverse and tilt
 * input. It caps speed, sets speed and torque on every motorized hinge joint, applies tilt torque,
 * and marks the run lost when the car stays flipped and stuck. Collision subscriptions created in
 * init reset the wheel, left-wheel, right-wheel and head frame counters to zero.
 * updatePhysicsInner reads those counters to decide air or ground and wheelie state, and counts
 * flips by tracking rotation quadrants, then increments every counter at its end. uiBinding must
 * be assigned through initCustomUI before any updatePhysicsInner call, including the one base.init
 * makes.
 */
using System;
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Random= System.Random;

namespace Assets.Code {
  public class AdvancedCar : BaseCar {
    /// <summary>
    /// BACK means only the left wheel is touching; FRONT means only the right wheel is.
    /// </summary>
    public enum WheelieState { NONE, FRONT, BACK }
    [SerializeField] private float wheelSpeed = 1500;
    [SerializeField] private float wheelForce = 50;
    /// <summary>
    /// Fed only for a motorcycle driven by the real player, from a force reporter attached to every
    /// child body.
    /// </summary>
    [System.NonSerialized] public Subject<float> collisionForcesWithTerrain = new Subject<float>();
    /// <summary>
    /// Only joints that already had useMotor enabled when init ran.
    /// </summary>
    private HingeJoint2D[] hingeJoints;
    private Rigidbody2D[] wheels;
    [SerializeField] private float cantMoveDelaySeconds = 4;
    [SerializeField] private float movingVelocityThreshold = 3;
    [SerializeField] private bool isMotorcycle = false;
    [SerializeField] private bool disableMotorOnHighSpeed = false;
    [SerializeField] private float tiltStrength = 1;
    [SerializeField] private float maxTiltSpeed = 1;
    /// <summary>
    /// Physics steps since any wheel collision: a collision subscription sets it to 0, and each
    /// updatePhysicsInner adds 1 at its end.
    /// </summary>
    [System.NonSerialized] public int framesSinceWheelCollision = 0;
    /// <summary>
    /// Reset only by the biker-head subscription; without one it keeps rising from 0, so the head
    /// check in inAir passes after two steps.
    /// </summary>
    [System.NonSerialized] public int framesSinceHeadCollision = 0;
    private bool flippedOver;
    private float lastMoveTime;
    /// <summary>
    /// -1 means no quadrant history, so no flip can complete on the next upright reading.
    /// </summary>
    private int previousQuadrant = -1;
    private bool backflipStarted = false;
    private bool frontflipStarted = false;
    private bool previousInAir = false;
    private WheelieState previousWheelie = WheelieState.NONE;
    public float wheelieStart { get; private set; }
    public int backflips { get; private set; }
    public int frontflips { get; private set; }
    /// <summary>
    /// When true, the motors hold the wheels at speed 0 until the first accelerate or reverse
    /// input.
    /// </summary>
    [SerializeField] private bool breakAtStart = false;
    public bool startedDriving { get; private set; }
    [SerializeField] private Rigidbody2D bikerHead = null;
    [SerializeField] private Advanced.BikerJointSettings jointSettings = null;

    /// <summary>
    /// Pushes (true, 1) for a backflip and (false, 1) for a frontflip.
    /// </summary>
    public Subject<Tpl<bool, int>> flipPerformed = new Subject<Tpl<bool, int>>();
    public RxRef<WheelieState> wheelieState = new RxRef<WheelieState>(WheelieState.NONE);
    /// <summary>
    /// Turns false on the first head contact with any layer other than 9, 8 or 15, and is never set
    /// back here.
    /// </summary>
    public readonly RxRef<bool> perfectRun = new RxRef<bool>(true);

    public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
      var velocity = body.velocity.magnitude;
      // Only rightward motion is capped; moving left above the cap still allows acceleration.
      if(body.velocity.x > 0 && velocity > calculatedMaxSpeed) accelerate = false;

      var maxTorquePercent = 1f;
      var wheelAngularSpeedCoefficient = 1f;
      var negativeWheelSpeed = -wheelSpeed * maxTorquePercent * wheelAngularSpeedCoefficient;
      if(!accelerate && goBack) negativeWheelSpeed = -negativeWheelSpeed;
      if(!accelerate && !goBack) negativeWheelSpeed = 0;

      var computedAccelerate = accelerate || goBack;
      // startedDriving latches true and is not cleared anywhere in this class.
      if(computedAccelerate || !breakAtStart) {
        startedDriving = true;
      }

      if(startedDriving) {
        // Torque is added only while the spin in the tilt direction is below maxTiltSpeed. A tilt
        // of exactly 0 takes the else branch and adds zero torque.
        if(tilt > 0) {
          if(body.angularVelocity < maxTiltSpeed) {
            body.AddTorque(tilt * tiltStrength, ForceMode2D.Force);
          }
        } else {
          if(body.angularVelocity > -maxTiltSpeed) {
            body.AddTorque(tilt * tiltStrength, ForceMode2D.Force);
          }
        }

        if(jointSettings) {
          // The ±0.3 band leaves the biker in the NORMAL pose for small tilt values.
          if(tilt > 0.3f) {
            jointSettings.setJointTarget(Advanced.BikerJointSettings.TargetType.BACK);
          } else if(tilt < -0.3f) {
            jointSettings.setJointTarget(Advanced.BikerJointSettings.TargetType.FORWARD);
          } else {
            jointSettings.setJointTarget(Advanced.BikerJointSettings.TargetType.NORMAL);
          }
        }
      }

      for(var i = 0; i < hingeJoints.Length; i++) {
        var joint = hingeJoints[i];

        var motor = joint.motor;
        motor.motorSpeed = -negativeWheelSpeed;
        motor.maxMotorTorque = wheelForce;

        // With no input the motor is released and the wheel spins freely.
        var useMotor = computedAccelerate || goBack;

        // jointSpeed beyond the target motor speed, in the direction the motor drives, means the
        // wheel already spins faster than the motor would drive it, so the motor is released
        // instead of holding it back.
        if(disableMotorOnHighSpeed && joint.jointSpeed * Mathf.Sign(motor.motorSpeed) > Mathf.Abs(motor.motorSpeed)) {
          useMotor = false;
        }

        // Before driving starts, the motor is enabled at speed 0 with wheelForce torque, so it
        // holds the wheels still.
        if(!startedDriving) {
          useMotor = true;
          motor.motorSpeed = 0;
        }

        // JointMotor2D is a struct, so the modified copy must be written back for it to take
        // effect.
        joint.motor = motor;
        joint.useMotor = useMotor;
      }

      var zRotation = body.transform.eulerAngles.z;
      
      if(!isMotorcycle) {
        // eulerAngles.z lies in [0, 360); the motorcycle uses a narrower upside-down band than the
        // car.
        flippedOver = zRotation >= 90 && zRotation <= 270;
      } else {
        flippedOver = zRotation >= 100 && zRotation <= 240;
      }

      if(body.velocity.magnitude >= movingVelocityThreshold) {
        lastMoveTime = Time.time;
      }

      // framesSinceWheelCollision counts updates since contact, so multiplying by fixedDeltaTime
      // gives seconds. The loss fires only once both that value and time since last movement exceed
      // cantMoveDelaySeconds.
      if(flippedOver && System.Math.Min(framesSinceWheelCollision * Time.fixedDeltaTime, Time.time - lastMoveTime) > cantMoveDelaySeconds) {
          lost = true;
      }

      // Airborne means no wheel contact for at least 3 steps and no head contact for at least 2.
      var inAir = framesSinceWheelCollision >= 3 && !(framesSinceHeadCollision < 2);
      // Quadrants are centred on 0°, 90°, 180° and 270°. For example, 100° gives quadrant 1 and
      // 330° gives quadrant 0.
      var quadrant =
        zRotation < 45  ? 0 :
        zRotation < 135 ? 1 :
        zRotation < 225 ? 2 :
        zRotation < 315 ? 3 :
                          0;

      // On the ground the counter grows by 1 each step, or by 4 while the head touched within the
      // last 2 steps.
      if(inAir) {
        framesOnGround = 0;
      } else {
        framesOnGround++;

        if(framesSinceHeadCollision <= 2) {
          framesOnGround += 3;
        }
      }


      if(inAir) {
        if(!previousInAir) {
          airStart = Time.time;
        }

        if(quadrant == 1) {
          backflipStarted = true;
        }

        if(quadrant == 3) {
          frontflipStarted = true;
        }

        // A backflip passes through quadrants 0→1→2→3→0. Entering 1 sets backflipStarted, and the
        // step from 3 back to 0 counts it. Passing through 3 also sets frontflipStarted, but both
        // flags are cleared at 0, so only one flip is counted.
        if(quadrant == 0) {
          if(previousQuadrant == 3 && backflipStarted) {
            backflips++;
            flipPerformed.push(F.t(true, 1));
          }
          if(previousQuadrant == 1 && frontflipStarted) {
            frontflips++;
            flipPerformed.push(F.t(false, 1));
          }

          backflipStarted = false;
          frontflipStarted = false;
        }
      }

      // A wheel counts as grounded for up to 3 steps after its last contact.
      var leftWheelOnGround = framesSinceWheelLeftCollision <= 3;
      var rightWheelOnGround = framesSinceWheelRightCollision <= 3;

      var wheelieState = WheelieState.NONE;
      // The XOR is true only when exactly one wheel is grounded. wheelieStart is stamped on the
      // step that leaves NONE.
      if(leftWheelOnGround ^ rightWheelOnGround) {
        if(leftWheelOnGround) {
          wheelieState = WheelieState.BACK;
        } else if(rightWheelOnGround) {
          wheelieState = WheelieState.FRONT;
        }

        if(previousWheelie == WheelieState.NONE) {
          wheelieStart = Time.time;
        }
      }
     

      previousInAir = inAir;
      // previousQuadrant updates on the ground too, so the rotation at landing carries into the
      // next jump unless the reset below runs.
      previousQuadrant = quadrant;
      previousWheelie = wheelieState;

      // After more than 20 ground-step increments, flip tracking is discarded, so a partial
      // rotation before landing cannot be finished in a later jump.
      if(!inAir && framesOnGround > 20) {
        previousQuadrant = -1;
        backflipStarted = false;
        frontflipStarted = false;
      }

      // The debug text is rebuilt from scratch each step.
      uiBinding.text.text = string.Format("In air: {0}\n", inAir)
        + string.Format("Back Flips: {0}\n", backflips)
        + string.Format("Front Flips: {0}\n", frontflips);

      uiBinding.text.text += string.Format("Back Flip started {0}\n", backflipStarted);
      uiBinding.text.text += string.Format("Front Flip started {0}\n", frontflipStarted);
      uiBinding.text.text += string.Format("Frames on ground {0}\n", framesOnGround);

      if(inAir && Time.time - airStart > 0.5f) {
        uiBinding.text.text += string.Format("Air time: {0}\n", Time.time - airStart);
      }
      // A wheelie is published only after it has lasted more than 1.5 s; until then the public
      // value stays NONE.
      if(wheelieState != WheelieState.NONE && Time.time - wheelieStart > 1.5f) {
        this.wheelieState.value = wheelieState;
        var title = wheelieState == WheelieState.FRONT ? "Front Wheelie" : "Wheelie";
        uiBinding.text.text += string.Format("{0}: {1}\n", title, Time.time - wheelieStart);
      } else {
        this.wheelieState.value = WheelieState.NONE;
      }
      uiBinding.setTilt(tilt);

      // Counters grow at the end, so a collision callback's reset reads as 0 on the next call,
      // then 1, 2 and so on.
      framesSinceWheelLeftCollision++; framesSinceWheelRightCollision++;
      framesSinceWheelCollision++;
      framesSinceHeadCollision++;
    }

    private int framesSinceWheelLeftCollision;
    private int framesSinceWheelRightCollision;

    /// <summary>
    /// Collision subscriptions are made before base.init, because base.init already runs one
    /// physics update.
    /// </summary>
    public override void init(bool realPlayer = false) {
      hingeJoints = gameObject.GetComponentsInChildren<HingeJoint2D>()
        .Where(c => c.useMotor).ToArray();
      var rbs = gameObject.GetComponentsInChildren<Rigidbody2D>();
      // Wheels here are the child bodies on layers 8 or 17.
      wheels = rbs.Where(b => b.gameObject.layer == 8 || b.gameObject.layer == 17).ToArray();
      
      // Collision streams from all wheels are merged, so contact by any wheel resets
      // framesSinceWheelCollision.
      var wheelCollisions = BaseCar.joinObs(wheels.Select(b => b.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay).ToArray());
      if(isMotorcycle) {
        if(realPlayer) {
          // Attach utility that will detect forces from collisions with terrain
          foreach(var b in rbs) {
            b.gameObject.EnsureComponent<Utils.MotorcycleCollision2DForce>().collisionForce.subscribe(collisionForcesWithTerrain.push);
          }

          // Check if biker head didn't collide with something
          if(bikerHead) {
            bikerHead.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay.subscribe(c => {
              if(!c.gameObject) return;
              // Contacts on layers 9, 8 and 15 are ignored; any other layer counts as a head hit.
              if(c.gameObject.layer == 9 ||
                (c.gameObject.layer == 8) ||
                (c.gameObject.layer == 15)
              ) {}
              else {
                framesSinceHeadCollision = 0;
                perfectRun.value = false;
              }
            });
          }
        }
      }

      wheelCollisions.subscribe(c => framesSinceWheelCollision = 0);
      leftWheel.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay.subscribe(c => framesSinceWheelLeftCollision = 0);
      rightWheel.gameObject.EnsureComponent<Utils.Collision2DObs>().collisionEnterStay.subscribe(c => framesSinceWheelRightCollision = 0);
      
      base.init(realPlayer);
    }
    
    private int framesOnGround;
    /// <summary>
    /// The custom UI must carry an AdvancedCarUI component.
    /// </summary>
    public override void initCustomUI(Screens.CustomPlayUI customUI) {
      uiBinding = customUI.GetComponent<Screens.AdvancedCarUI>();
      uiBinding.init(this);
    }

    private Screens.AdvancedCarUI uiBinding;
    private float airStart;

    public override void addSprites(CarSprites carSpritesPrefab) {
      base.addSprites(carSpritesPrefab);

      // Runs only when the sprites prefab has a CarAdvancedStats component. Its maxSpeed feeds the
      // tilt-speed limit, not the driving speed cap.
      F.opt(carSpritesPrefab.GetComponent<CarAdvancedStats>()).each(st => {
          wheelForce = st.acceleration;
          maxTiltSpeed = st.maxSpeed;
          tiltStrength = st.tilt;
          changeMaterialFriction(st.wheelsFriction, leftWheel);
          changeMaterialFriction(st.wheelsFriction, rightWheel);
      });
    }

    /// <summary>
    /// Assigns a fresh copy of the shared physics material, so the new friction affects only this
    /// wheel's collider and not others using the same asset.
    /// </summary>
    private static void changeMaterialFriction(float newFriction, Rigidbody2D wheel) {
        var wheelCollider = wheel.GetComponent<Collider2D>();
        var materialInstance = Instantiate(wheelCollider.sharedMaterial);
        materialInstance.friction = newFriction;
        wheelCollider.sharedMaterial = materialInstance;
    }
  }
}
