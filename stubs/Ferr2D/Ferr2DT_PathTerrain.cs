// Stand-in for Ferr2D: the path terrain component; only its material is set by the game.
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Ferr2DT_TerrainMaterial TerrainMaterial;
}
