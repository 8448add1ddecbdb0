/*
 * Tracks an NPC's health. It loses one point for each EnemyWeapon trigger entry, shows the
 * percentage in the main quest UI, and raises PlayerManager.Raise_PlayerDied when health reaches
 * zero.
 */
using UnityEngine;

public class NPCHealth : MonoBehaviour {

    public float MaxHealth = 10;
    protected float CurrHealth = 10;
    private float Cooldown = 1;
    private float Interval = 1;
    private void Start()
    {
        CurrHealth = MaxHealth;
    }
    private void Update()
    {
        // Once the main quest is past step 1, the percentage is shown again each second; for
        // example, 7 of 10 shows "70 %".
        if (FlowManager.instance.MainQuest.CurrentStep > 1)
        {
            Cooldown -= Time.deltaTime;
            if (Cooldown <= 0)
            {
                Cooldown = Interval;
                UIFlowManager.instance.UpdateMainQuest(((CurrHealth / MaxHealth) * 100) + " %");
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "EnemyWeapon")
        {
            CurrHealth -= 1;
            UIFlowManager.instance.UpdateMainQuest(((CurrHealth / MaxHealth) * 100).ToString());
            if (CurrHealth <= 0)
                PlayerManager.Raise_PlayerDied();
        }
    }
}
