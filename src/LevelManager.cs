/*
 * Reads the level number from the scene name and, when the static level-finished event fires,
 * writes scores through GameManager.
 */
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour {

    public int total_Seeds;
    public int total_Collectible;
    public int total_Slaves;

    bool isPause = false;
    int currentLevel;
    int levelScore;
    int var_enemiesKilled;
    int var_seedsCollected;
    int var_collectibleColleted;
    int var_slavesFreed;

    public static Action Event_OnLevelFinished;

    public static void Raise_LevelFinished ()
    {
        if (Event_OnLevelFinished != null)
            Event_OnLevelFinished();
    }

	void Start () {
        // Scene names look like "Level_3": the part after the first underscore is parsed, giving
        // 3. A name without an underscore or number throws.
        currentLevel=int.Parse(Application.loadedLevelName.Split('_')[1]);
        // OnDestroy removes the handler, so a destroyed manager is not called.
        Event_OnLevelFinished += OnGameFinished;
	}
    void OnDestroy()
    {
        Event_OnLevelFinished -= OnGameFinished;
    }

    void OnGameFinished()
    {
        // currentLevel is 1-based, so level 3 writes index 2. Index currentLevel, the next level,
        // is set to 0 unless it already holds 1.
        if (GameManager.gameManager.LevelsScore[currentLevel-1] <= levelScore)
        {
            GameManager.gameManager.SetLevelScore(currentLevel-1, 1);
        }
        if (GameManager.gameManager.LevelsScore[currentLevel] != 1)
        {

            GameManager.gameManager.SetLevelScore(currentLevel, 0);
        }
    }
}
