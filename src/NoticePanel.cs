/*
 * Shows or hides the notice panel once at start, based on DataManager.ShowNotice.
 */
using UnityEngine;

public class NoticePanel : MonoBehaviour
{
    [SerializeField] GameObject noticePanel;
    void Start()
    {
        noticePanel.SetActive(DataManager.Instance.ShowNotice);
    }
}
