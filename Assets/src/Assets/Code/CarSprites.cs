using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The look of a car: this object follows the car body, the wheel sprites follow the wheels.
  /// </summary>
  public class CarSprites : MonoBehaviour {
    public Transform leftWheel, rightWheel;
    public ParticleSystem particles;
    public CarAudio customAudio;

    BaseCar car;

    public void init(BaseCar car) {
      this.car = car;
      lateUpdate(false);
    }

    /// <summary>
    /// Locked wheels keep their place on the body sprite (their parent) and only turn.
    /// </summary>
    public void lateUpdate(bool wheelPositionsLocked) {
      follow(transform, car.body, true);
      follow(leftWheel, car.leftWheel, !wheelPositionsLocked);
      follow(rightWheel, car.rightWheel, !wheelPositionsLocked);
    }

    static void follow(Transform sprite, Rigidbody2D body, bool position) {
      if (!sprite || !body) return;
      if (position) sprite.position = body.transform.position;
      sprite.eulerAngles = body.transform.eulerAngles;
    }
  }
}
