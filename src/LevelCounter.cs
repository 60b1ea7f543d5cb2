/*
 * Writes LevelManager.CurrentLevel into a label whenever OnLevelChange fires; the label keeps its
 * prior text until the first change.
 */
using TMPro;
using UnityEngine;

public class LevelCounter : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI levelText;
    private void OnEnable(){
        LevelManager.OnLevelChange += UpdateLevel;
    }

    private void OnDisable(){
        LevelManager.OnLevelChange -= UpdateLevel;
    }

    private void UpdateLevel(){
        levelText.text = LevelManager.CurrentLevel.ToString();
    }
}
