/*
 * Gives a carClick stream that does not depend on the world, over the world-specific car select
 * screen. The screen comes from the world binding's prefab, and initScreen pipes its clicks into a
 * subject owned here, so subscribers keep a single stream.
 */
using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens
{
    public class CarSelectScreenForwarder : ScreenForwarder<CarSelectScreenBase>
    {
        private readonly Subject<CarSprites> _carClick = new Subject<CarSprites>();

        public Observable<CarSprites> carClick
        {
            get { return _carClick; }
        }

        protected override String screenName
        {
            get { return "Car Select"; }
        }

        protected override CarSelectScreenBase getScreen(WorldModel world)
        {
            return world.binding.carSelectScreenPrefab;
        }

        protected override void initScreen()
        {
            currentScreen.carClick.subscribe(_carClick.push);
        }
    }
}
