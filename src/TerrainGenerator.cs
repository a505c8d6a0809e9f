/*
 * Keeps a square grid of (2 × buffer + 1)² terrain tiles centred on the tile under target. Start
 * records the target's tile and builds the grid. Each frame, Update calls Cull for every changed
 * axis, which destroys the trailing row, creates a leading one and re-indexes the array. Generate
 * and destroyAll rebuild everything.
 */
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    public float planeSize = 60f;
    public float altitude = 400f;
    public float offset = 100f;

    public Transform target;
    public Object terrainPlane;

    public int buffer;

    public float detailScale;
    public float heightScale;

    private int planeCount;
    private int tileX;
    private int tileZ;

    private Tile[, ] terrainTiles;

    // Use this for initialization
    void Start() {
        // With buffer 2 the grid is 5×5, or 25 tiles.
        planeCount = buffer * 2 + 1;

        // A tile index is the world position over planeSize, rounded: x 95 with size 60 gives
        // 1.58, so tile 2.
        tileX = Mathf.RoundToInt(target.position.x / planeSize);
        tileZ = Mathf.RoundToInt(target.position.z / planeSize);

        Generate();
    }

    public void Generate(float detailScale, float heightScale) {
        this.detailScale = detailScale;
        this.heightScale = heightScale;

        Generate();
    }

    public void Generate() {
        if (terrainTiles != null)
            foreach (Tile tile in terrainTiles)
                Destroy(tile.gameObject);

        // Slot [i, j] holds tile (tileX − buffer + i, tileZ − buffer + j), and Cull depends on
        // this layout.
        terrainTiles = new Tile[planeCount, planeCount];
        for (int i = 0; i < planeCount; i++) {
            for (int j = 0; j < planeCount; j++)
                terrainTiles[i, j] = GenerateTile(tileX - buffer + i, tileZ - buffer + j);
        }
    }

    private Tile GenerateTile(int x, int z) {
        GameObject obj = (GameObject) Instantiate(terrainPlane, new Vector3(x * planeSize, altitude, z * planeSize + offset), Quaternion.identity);
        // Scaling by planeSize × 0.1 makes a 10-unit mesh, such as Unity's built-in plane, span
        // exactly planeSize.
        obj.transform.localScale = new Vector3(planeSize * 0.1f, 1, planeSize * 0.1f);

        obj.transform.parent = transform; // Attach this to the object that generates the tile environment (make that empty, this object if you want, whatever).

        return new Tile {gameObject = obj, tileX = x, tileZ = z};
    }

    /// <summary>
    /// The indexing assumes a change of −1 or +1 on one axis. With buffer 2 and a change of +1,
    /// slot 0 is destroyed and new tiles are made at tileX + 3.
    /// </summary>
    private void Cull(int changeX, int changeZ) {
        Tile[] newTiles = new Tile[planeCount];
        if (changeX != 0) { // Check to see if we have moved in the x direction.
            for (int i = 0; i < planeCount; i++) {
                // Destroy the old tiles moving off the range.
                Destroy(terrainTiles[buffer - buffer * changeX, i].gameObject);
                terrainTiles[buffer - buffer * changeX, i] = null;

                newTiles[i] = GenerateTile(tileX + buffer * changeX + changeX, tileZ - buffer + i);
            }
        }

        if (changeZ != 0) { // Check to see if we moved in the Z direction.
            for (int i = 0; i < planeCount; i++) {
                Destroy(terrainTiles[i, buffer - buffer * changeZ].gameObject);
                terrainTiles[i, buffer - buffer * changeZ] = null;

                newTiles[i] = GenerateTile(tileX - buffer + i, tileZ + buffer * changeZ + changeZ);
            }
        }

        // Move all tiles to their new locations.

        Tile[, ] sorted = new Tile[planeCount, planeCount];
        System.Array.Copy(terrainTiles, sorted, planeCount * planeCount);

        // Each surviving tile moves to its coordinate minus the new centre plus buffer; after a +1
        // step from 0, tile 1 moves from slot 3 to slot 2.
        for (int i = 0; i < planeCount; i++)
            for (int j = 0; j < planeCount; j++) {
                Tile tile = terrainTiles[i, j];
                if (tile != null)
                    sorted[-tileX - changeX + buffer + tile.tileX, -tileZ - changeZ + buffer + tile.tileZ] = tile;
            }

        // Insert new tiles into their new locations.
        for (int i = 0; i < newTiles.Length; i++) {
            // New tiles fill the vacated leading edge: slot 2 × buffer for +1, or 0 for −1.
            Tile tile = newTiles[i];
            sorted[-tileX - changeX + buffer + tile.tileX, -tileZ - changeZ + buffer + tile.tileZ] = tile;
        }

        terrainTiles = sorted;
    }

    // Update is called once per frame
    void Update() {
        int newTileX = Mathf.RoundToInt(target.position.x / planeSize);
        int newTileZ = Mathf.RoundToInt(target.position.z / planeSize);
        // X is culled and tileX updated before Z, because the Z pass creates tiles from the
        // current tileX.
        if (newTileX != tileX) {
            Cull(newTileX - tileX, 0);
            tileX = newTileX;
        }
        if (newTileZ != tileZ) {
            Cull(0, newTileZ - tileZ);
            tileZ = newTileZ;
        }
    }

    public void destroyAll()
    {
        if (terrainTiles != null)
            foreach (Tile tile in terrainTiles)
                Destroy(tile.gameObject);

        // Re-reads buffer and the target's tile before rebuilding, so changes to either take
        // effect.
        planeCount = buffer * 2 + 1;

        tileX = Mathf.RoundToInt(target.position.x / planeSize);
        tileZ = Mathf.RoundToInt(target.position.z / planeSize);

        Generate();
    }
}
