/*
 * Displays the current difficulty and lets buttons step it up or down through
 * DataManager.SetDifficulty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DifficultySetter : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI difficultyText;

    private void OnEnable(){
        UpdateVisuals();
    }

    void UpdateVisuals(){
        Difficulty difficulty = DataManager.Instance.PlayerOptions.difficulty;

        difficultyText.text = difficulty.ToString();
    }

    /// <summary>
    /// The label is read back from PlayerOptions afterwards, so it shows whatever value
    /// SetDifficulty stored, not the requested one.
    /// </summary>
    public void UpDiff(){
        DataManager.SetDifficulty(DataManager.Instance.PlayerOptions.difficulty + 1);
        UpdateVisuals();
    }

    public void DownDiff(){
        DataManager.SetDifficulty(DataManager.Instance.PlayerOptions.difficulty - 1);
        UpdateVisuals();
    }
}
