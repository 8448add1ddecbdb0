/*
 * Holds per-area enemy wave lists and wall objects; PlayerEntered switches the entry trigger
 * object off and every listed wall on, closing the area around the player.
 */
using UnityEngine;

public class AreaFightManager : MonoBehaviour
{
    [Header("Waves Enemies")]
    public waves[] wavesEnemies;

    [Header("Wave Settings")]
    public float timeBetweenEachWave;
    private float timeBetweenEachEnemy = 1;
    public GameObject[] walls;

    public GameObject areaCollider;
    public GameObject spwanPoint;
    // Use this for initialization
    void Start()
    {

    }

    public void PlayerEntered()
    {
        areaCollider.SetActive(false);
        foreach(GameObject wall in walls)
        {
         wall.SetActive(true);
        }
    }

    [System.Serializable]
    public struct waves
    {
        [SerializeField]
        public GameObject[] enemies;

    }
  

}
