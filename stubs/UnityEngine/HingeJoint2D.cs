// Stand-in for Unity: HingeJoint2D, which only holds its motor (its speed is the motor's while in use).
namespace UnityEngine {
  public class HingeJoint2D : Behaviour {
    public JointMotor2D motor { get; set; }
    public bool useMotor { get; set; }
    public float jointSpeed => useMotor ? motor.motorSpeed : 0;
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }
}
