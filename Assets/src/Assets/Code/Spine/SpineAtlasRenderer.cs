using UnityEngine;

namespace Assets.Code.Spine {
  /// <summary>
  /// Draws one region of a Spine atlas, tinted with two colours. Nothing is drawn here; it keeps
  /// what it is given.
  /// </summary>
  public class SpineAtlasRenderer : MonoBehaviour {
    public string atlasRegion;
    public Color colorDark;
    public Color colorLight;
    public Material material;

    /// <summary>
    /// An empty region shows nothing.
    /// </summary>
    public void setAtlasRegion(string region) {
      atlasRegion = region;
    }

    public void set2Colors(Color dark, Color light) {
      colorDark = dark;
      colorLight = light;
    }

    public void setMaterialPrototype(Material material) {
      this.material = material;
    }
  }
}
