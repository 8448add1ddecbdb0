/*
 * Saves the terrain's full heightmap and alphamaps in Start and writes them back in OnDestroy, so
 * runtime changes to its TerrainData, such as painted trail cells, are undone when this component
 * is destroyed.
 */
using UnityEngine;

public class ResetTerrainOnDestroy : MonoBehaviour {
    private Terrain Terrain;
    private float[,] originalHeights;
    private float[,,] terrianOriginalAlphaMaps;

    void OnDestroy () {
        Terrain.terrainData.SetHeights(0, 0, originalHeights);
        Terrain.terrainData.SetAlphamaps(0, 0, terrianOriginalAlphaMaps);
    }

    void Start()
    {
        Terrain = GetComponent<Terrain>();
        originalHeights = Terrain.terrainData.GetHeights(0, 0, Terrain.terrainData.heightmapWidth, Terrain.terrainData.heightmapHeight);
        terrianOriginalAlphaMaps = Terrain.terrainData.GetAlphamaps(0, 0, Terrain.terrainData.alphamapWidth, Terrain.terrainData.alphamapHeight);
    }
}
