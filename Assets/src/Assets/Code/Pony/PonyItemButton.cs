/*
 * Shows one item slot. Setting item pushes the item's atlas region, two colours, material and
 * scaled icon size into the Spine atlas renderer. The equipped, lock-badge and sparkle visuals are
 * driven separately through their own calls.
 */
using UnityEngine;
using Assets.Code.Spine;
using Assets.Code.Screens.PonyCustomizeScreen;

namespace Assets.Code.Pony {
  public class PonyItemButton : MonoBehaviour {
    public SpineAtlasRenderer atlasRenderer;
    public GameObject equippedImage, getFreeImage, getPremiumImage;
    public ParticleSystem sparkles;
    public enum LockType { UNLOCKED, GET_FREE, GET_PREMIUM }

    #region Item
    ItemWithColor _item;
    public ItemWithColor item {
      get { return _item; }
      set {
        _item = value;

        // A null item clears the icon region and hides both lock badges, but leaves the equipped
        // marker in whatever state it was in.
        if (_item == null) {
          atlasRenderer.setAtlasRegion(string.Empty);
          setLockType(LockType.UNLOCKED);
        }
        else {
          atlasRenderer.setAtlasRegion(_item.item.atlasRegion);
          atlasRenderer.set2Colors(_item.colorData.colorDark, _item.colorData.colorLight);
          atlasRenderer.setMaterialPrototype(_item.colorData.material);

          // The icon scale is 20 times the item's iconScale, so an iconScale of 0.5 gives a local
          // scale of 10 on every axis.
          atlasRenderer.transform.localScale = Vector3.one * 20 * _item.item.iconScale;
        }
      }
    }
    #endregion

    #region Visuals
    public void setEquipped(bool equipped) {
      equippedImage.SetActive(equipped);
    }

    public void setLockType(LockType lockType) {
      getFreeImage.SetActive(lockType == LockType.GET_FREE);
      getPremiumImage.SetActive(lockType == LockType.GET_PREMIUM);
    }

    /// <summary>
    /// Plays only when a particle system is assigned, so slots without sparkles ignore the call.
    /// </summary>
    public void sparkle() { if (sparkles) sparkles.Play(); }
    #endregion
  }
}
