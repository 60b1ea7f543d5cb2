/*
 * Sets a slider to current health as a fraction of maximum health on each hit event; for example,
 * 30 of 120 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPFill : MonoBehaviour
{
    [SerializeField] Slider slider;

    private void OnEnable(){
        PlayerHit.OnPlayerHit += UpdateHealth;
    }
    private void OnDisable(){
        PlayerHit.OnPlayerHit -= UpdateHealth;
    }

    private void UpdateHealth(float health){
        slider.value = health / DataManager.Instance.PlayerData.health;
    }
}
