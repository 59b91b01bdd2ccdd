using UnityEngine;

namespace Assets.Code.Advanced {
  /// <summary>
  /// Leans the biker back or forward with the tilt, through the motor of the joint at his hips.
  /// </summary>
  public class BikerJointSettings : MonoBehaviour {
    public enum TargetType { BACK, FORWARD, NORMAL }

    [SerializeField] private HingeJoint2D joint = null;
    [SerializeField] private float leanSpeed = 100;
    [SerializeField] private float leanTorque = 50;

    /** NORMAL frees the joint, so the biker settles back by himself. */
    public void setJointTarget(TargetType target) {
      var motor = joint.motor;
      motor.motorSpeed = target == TargetType.BACK ? leanSpeed : -leanSpeed;
      motor.maxMotorTorque = leanTorque;
      joint.motor = motor;
      joint.useMotor = target != TargetType.NORMAL;
    }
  }
}
