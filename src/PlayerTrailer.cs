using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTrailer : MonoBehaviour 
{
    private Terrain ter;
    float[,,] trailSplat;
    int x, y;

    float terSizex;
    float terSizey;

    InputManager inputmanager;
    readonly HashSet<int> paintedCells = new HashSet<int>();


    public ParticleSystem par;

    void Start () 
    {
        ter = FindObjectOfType(typeof(Terrain)) as Terrain;
        inputmanager = GetComponent<InputManager>();

        // A 1x1 splat patch with 7 layers: layer 0 at 0.8 and layer 6 at 0.2, the rest 0. The
        // terrain must have exactly 7 alpha layers for SetAlphamaps to accept it.
        trailSplat = new float[1, 1, 7];

        terSizex = ter.terrainData.size.x;
        terSizey = ter.terrainData.size.z;

        trailSplat[0, 0, 0] = 0.8f;
        trailSplat[0, 0, 6] = 0.2f;
        StartCoroutine(updater());
    }

    void FixedUpdate()
    {
        if(InputManager.isMoving)
        {
            // Play is only called when stopped, so the particles don't restart every physics step.
            if (par.isStopped)
                par.Play();
        }
        else
        {
            par.Stop();
        }
    }

    IEnumerator updater()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(0.01f);
            PaintRoad();
        }
    }

    void PaintRoad()
    {
        if (InputManager.isMoving)
        {
            // Maps the world offset to a splat-map index. A 512-unit terrain with alphamap width 512
            // and the player 256.5 in gives 256.5, which Convert.ToInt32 rounds to the even 256.
            x = System.Convert.ToInt32(((transform.position.x - ter.transform.position.x) / terSizex * ter.terrainData.alphamapWidth));
            y = System.Convert.ToInt32(((transform.position.z - ter.transform.position.z) / terSizey * ter.terrainData.alphamapHeight));
            StartCoroutine(PaintAndRestore(x, y, ter.terrainData.GetAlphamaps(x, y, 1, 1)));
        }
    }

    /// <summary>
    /// The trail is temporary: the sample is painted after 0.05 s and the earlier sample is written
    /// back 0.5 s later. Until then a cell takes no other sample, which could hold the paint itself.
    /// </summary>
    IEnumerator PaintAndRestore(int x, int y, float[, ,] splat)
    {
        int cell = y * ter.terrainData.alphamapWidth + x;
        if (!paintedCells.Add(cell))
            yield break;
        yield return new WaitForSeconds(0.05f);
        ter.terrainData.SetAlphamaps(x, y, trailSplat);
        yield return new WaitForSeconds(0.5f);
        ter.terrainData.SetAlphamaps(x, y, splat);
        paintedCells.Remove(cell);

    }
}
