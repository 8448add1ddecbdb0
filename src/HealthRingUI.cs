/*
 * Shows health as the fill of the attached Image; for example, 3 of 10 gives 0.3.
 */
using UnityEngine;
using UnityEngine.UI;
public class HealthRingUI : MonoBehaviour {
    Image HealthBar;
    private void Start()
    {
        HealthBar = GetComponent<Image>();
    }
    public void UpdateHealthBar(float TotalHealth,float RemainingHealth)
    {
        HealthBar.fillAmount = RemainingHealth / TotalHealth;
    }
	
}
