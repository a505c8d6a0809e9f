using UnityEngine;

/// <summary>
/// One plane of TerrainGenerator's grid and the tile coordinates it stands on.
/// </summary>
public class Tile
{
    public GameObject gameObject;
    public int tileX;
    public int tileZ;
}
