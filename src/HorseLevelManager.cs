/*
 * Runs a chase level. A timer counts down, and each enemy weapon hit costs one health point and
 * ten seconds. The level ends when the rider touches an Objective, when health reaches zero, or
 * when the distance between ralleria and darkRidder goes past the maximum. The distance also sets
 * the animator speed of darkRiders and shows or hides a warning. The static isGame flag, cleared
 * by Raise_PlayerDied and Raise_LevelFinished and reset in Start, stops Update's checks once the
 * level has ended.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class HorseLevelManager : MonoBehaviour {

    private float currHealth;
    public Transform ralleria;
    public Transform darkRidder;
    public List<HorseController> darkRiders;
    public GameObject warningTxt;
    public GameObject _joystickObj;
    public float playerHealth = 10f;
    public float maxDistanceBetweenBilalandDarkridders = 50f;
    public float levelTimer = 300f;
    private float currTimer;
    private static bool isGame = true;//used to check always while playing that is the game is still going or its ended
    #region Events
    public static event Action Event_TimeUp;
    public static event Action<float> Event_HorseTakeHit;
    public static event Action Event_PlayerDied;
    public static event Action Event_LevelFinished;
    #endregion
    public float CurrHealth
    {
        get { return currHealth;  }
        set {
            // Clamped to the range 0 to playerHealth. Each set that lands on 0 hides the joystick
            // and raises PlayerDied.
            currHealth = Mathf.Clamp(value, 0, playerHealth);
            if (currHealth == 0)
            {
                _joystickObj.SetActive(false);
                Raise_PlayerDied();
            }
        }
    }
    public float CurrTimer
    {
        get { return currTimer; }
        set
        {
            // Clamped to the range 0 to levelTimer, and each set that lands on 0 raises TimeUp.
            // Update stops counting once the timer is at 0, but a hit at 0 sets it to 0 again.
            currTimer = Mathf.Clamp(value, 0, levelTimer);
            if (currTimer == 0)
                Raise_TimeEnd();
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "EnemyWeapon")//every thing with this tag cause damge
        {
            CurrTimer -= 10;
            CurrHealth -= 1;
            // Sends the remaining fraction; for example, after three hits from 10 health it sends
            // 0.7.
            Raise_HorseTakeHit((currHealth / playerHealth));
        }
        if (other.tag == "Objective")
        {
            _joystickObj.SetActive(false);
            warningTxt.SetActive(false);
            gameObject.SetActive(false);
            Raise_LevelFinished();
        }
    }
    // Use this for initialization
    void Start ()
    {
        isGame = true;
        // The timer is set through the field, so starting the level cannot raise TimeUp. Health
        // goes through the property so its clamp applies.
        currTimer = levelTimer;
        CurrHealth = playerHealth;
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isGame)
        {
            if (currTimer > 0) CurrTimer -= Time.deltaTime;
            float distance = Mathf.Abs((ralleria.position - darkRidder.position).magnitude);
            if (distance > maxDistanceBetweenBilalandDarkridders)
            {
                _joystickObj.SetActive(false); //stop the movement of ralleria if he is far away
                Raise_PlayerDied();
                warningTxt.SetActive(false);
            }
            // Trace with a maximum of 50. At a distance of 40 the ratio is 0.8, so the warning
            // shows and the riders slow to 0.5. At 25 the ratio is 0.5 and nothing changes. At 15
            // the ratio is 0.3, so the speed becomes 1.25 and the warning hides. Between 0.6 and
            // 0.7 the warning keeps its last state.
            if ((distance / maxDistanceBetweenBilalandDarkridders) > 0.7)
            {
                warningTxt.SetActive(true);
                ChangeHorseRiddersSpeed(0.5f);// slow down the movement of worrirers if he is far from them
            }
            if ((distance / maxDistanceBetweenBilalandDarkridders) < 0.4)
                ChangeHorseRiddersSpeed(1.25f);// speed them up again if he is close to them
            if ((distance / maxDistanceBetweenBilalandDarkridders) < 0.6)
                warningTxt.SetActive(false);
        }
        else
            warningTxt.SetActive(false);
    }

    private void ChangeHorseRiddersSpeed(float newSpeed)
    {
        foreach(var item in darkRiders)
        {
            item.AnimatorSpeed = newSpeed;
        }
    }


    #region Raise Events
    public static void Raise_TimeEnd()
    {
        if (Event_TimeUp != null)
            Event_TimeUp();
    }
    public static void Raise_HorseTakeHit(float ratio)
    {
        if (Event_HorseTakeHit != null)
            Event_HorseTakeHit(ratio);
    }
    public static void Raise_PlayerDied()
    {
        isGame = false;
        if (Event_PlayerDied != null)
            Event_PlayerDied();
    }
    public static void Raise_LevelFinished()
    {
        isGame = false;
        if (Event_LevelFinished != null)
            Event_LevelFinished();
    }
    #endregion
}
