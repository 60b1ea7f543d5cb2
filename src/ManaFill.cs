/*
 * Each frame, finds the PlayerController and shows its mana as a fraction of maximum mana.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaFill : MonoBehaviour
{
    [SerializeField] Slider slider;

    void Update()
    {
        float mana = FindAnyObjectByType<PlayerController>().mana;
        slider.value = mana / DataManager.Instance.PlayerData.mana;
    }
}
