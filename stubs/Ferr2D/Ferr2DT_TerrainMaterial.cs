// Stand-in for Ferr2D: a terrain material asset (the look of a path terrain).
using UnityEngine;

public class Ferr2DT_TerrainMaterial : ScriptableObject { }
