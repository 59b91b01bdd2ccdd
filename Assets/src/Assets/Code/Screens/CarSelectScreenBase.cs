/*
 * Abstract screen base that offers a car-click stream, which subclasses push into through the
 * protected subject.
 */
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  public abstract class CarSelectScreenBase : Screen {
    protected readonly Subject<CarSprites> _carClick = new Subject<CarSprites>();

    public Observable<CarSprites> carClick { get { return _carClick; } }
  }
}
