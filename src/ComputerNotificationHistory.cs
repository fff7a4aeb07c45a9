/*
 * Mirrors entries from the shared NotificationsHistory into a stack of UI panels. Each frame
 * Update takes at most one entry from NewNotifications, builds a panel from the prefab, fills its
 * localized text and moves it to sibling index 0 so the newest panel sits first. When more than
 * _maxNotifications panels exist, the oldest one is destroyed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

public class ComputerNotificationHistory : MonoBehaviour
{
    [Inject] private NotificationsHistory _notificationsHistory;

    private List<GameObject> _panels = new List<GameObject>();
    [SerializeField] private GameObject _notificationPanel;
    [SerializeField] private Transform _notificationPanelParent;
    
    /// <summary>
    /// With 6, creating a seventh panel gives a count of 7, which is over the limit, so _panels[0],
    /// the first panel created, is destroyed.
    /// </summary>
    private int _maxNotifications = 6;

    private void Start()
    {
    }

    private void Update()
    {
        GetNotifications();
    }

    private void GetNotifications()
    {
        if (_notificationsHistory.NewNotifications.Count > 0)
        {
            // The panel's text is found among the prefab's children. The text's parent transform
            // is treated as the panel root that is stored, reordered and later destroyed.
            var newPanel = Instantiate(_notificationPanel, _notificationPanelParent).GetComponentInChildren<TextMeshProUGUI>();
            ChangeText(_notificationsHistory.NewNotifications[0], newPanel.gameObject);
            // The entry is removed from the shared list, so it is consumed and handled only once.
            _notificationsHistory.NewNotifications.RemoveAt(0);
            _panels.Add(newPanel.transform.parent.gameObject);

            newPanel.transform.parent.SetSiblingIndex(0);

            if (_panels.Count > _maxNotifications)
            {
                Destroy(_panels[0]);
                _panels.RemoveAt(0);
            }
        }
    }

    private void ChangeText(NotificationInfo info, GameObject panel)
    {
        // Missing Localize and params components are added on the text object. The term is set
        // first, then each parameter.
        var localize = panel.GetComponent<I2.Loc.Localize>();
        var translationParams = panel.GetComponent<I2.Loc.LocalizationParamsManager>();
        
        if (localize == null)
        {
            localize = panel.AddComponent<I2.Loc.Localize>();
        }
        if (translationParams == null)
        {
            translationParams  = panel.AddComponent<I2.Loc.LocalizationParamsManager>();
        }
        
        localize.SetTerm(info.TranslationKey);
        foreach (TranslationParameter param in info.Parameters)
        {
            translationParams.SetParameterValue(param.Key, param.Value, true);
        }
    }
}
