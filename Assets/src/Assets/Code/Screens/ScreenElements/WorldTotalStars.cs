/*
 * Shows a world's total star count in a text field, updating whenever that count changes while
 * this object lives.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements
{
  class WorldTotalStars : MonoBehaviour, IScreenElement
  {
    public Text text;

    public void init(WorldModel world) {
      world.totalStars.subscribeWhileAlive(this, num => text.text = num.ToString());
    }
  }
}
