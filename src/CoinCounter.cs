/*
 * Shows the player's points in a text label. While enabled, the label is refreshed on each
 * DataManager.OnDataChanged event; Start also fills it once at launch.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI counterText;

    private void OnEnable(){
        DataManager.OnDataChanged += UpdateCounter;
    }

    private void OnDisable(){
        DataManager.OnDataChanged -= UpdateCounter;
    }

    private void Start(){
        StartCoroutine(Init());
    }

    /// <summary>
    /// Polls one frame at a time until PlayerData exists, so the first display never reads a null
    /// record before any change event has fired.
    /// </summary>
    IEnumerator Init(){
        while (DataManager.Instance.PlayerData == null){
            yield return null;
        }
        UpdateCounter(DataManager.Instance.PlayerData);
    }

    private void UpdateCounter(PlayerData data){
        counterText.text = Utils.Str(data.points, 0);
    }
}
