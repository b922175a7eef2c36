/*
 * Builds a height-by-width grid of tile prefabs at start, picking, rotating and tinting each tile
 * at random. All tiles are parented under one new GameObject, and the grid is centred on the world
 * origin.
 */
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    public int height;
    public int width;
    public GameObject[] tilePrefabs;

    void Start()
    {
        var tileBucket = new GameObject();
        tileBucket.name = "Tile Bucket";

        // Spacing comes from the first prefab's x scale, and every tile is placed one such unit
        // from its neighbours.
        var tileSize = tilePrefabs[0].transform.localScale.x;

        // Half the grid extent minus half a tile: with width 4 and tileSize 1 this is 1.5, so the
        // columns land at -1.5, -0.5, 0.5 and 1.5.
        float topRightCornerTileX = (width / 2f - 0.5f) * tileSize;
        float topRightCornerTileY = (height / 2f - 0.5f) * tileSize;

        for (int tileY = 0; tileY < height; tileY++) {
            for (int tileX = 0; tileX < width; tileX++) {
                int prefabIndex = Random.Range(0, tilePrefabs.Length);
                var tile = Instantiate<GameObject>(tilePrefabs[prefabIndex]);
                tile.transform.parent = tileBucket.transform;
                var tileSpriteRenderer = tile.GetComponent<SpriteRenderer>();

                float posX = tileX * tileSize - topRightCornerTileX;
                float posY = tileY * tileSize - topRightCornerTileY;

                tile.transform.position = new Vector2(posX, posY);
                // The integer Random.Range excludes its max, so rotations are 0, 90, 180 or 270.
                tile.transform.Rotate(0, 0, Random.Range(0, 4) * 90);
				// Each colour channel is drawn separately between 0.25 and 0.75, which gives muted
				// random tints.
				tileSpriteRenderer.material.color = new Color (Random.Range(0.25f, 0.75f), Random.Range(0.25f, 0.75f), Random.Range(0.25f, 0.75f));
            }
        }
    }
}
