/*
 * Component that exposes four tunable floats for a car as serialized public fields and has no
 * behaviour of its own.
 */
using UnityEngine;

namespace Assets.Code {
  public class CarAdvancedStats : MonoBehaviour {
    public float acceleration;
    public float maxSpeed;
    public float tilt;
    public float wheelsFriction;
  }
}
