/*
 * Lets the player withdraw analytics consent later. The opt-out button is interactable only while
 * the "Analytics Opted In" PlayerPref is 1 or more. OptOut tells Unity Analytics, clears that pref
 * and rechecks the button.
 */
using Unity.Services.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class AnalyticsOptOutPanel : MonoBehaviour
{
    [SerializeField]
    private Button _optOutButton;

    [SerializeField]
    private GameObject _areYouSurePanel;

    private void OnEnable() =>  CheckActivity();
    

    public void OpenAreYouSurePanel() => _areYouSurePanel.SetActive(true);
    

    public void OptOut()
    {
        try
        {
            AnalyticsService.Instance.OptOut();
            // This sits inside the try, so a ConsentCheckException from OptOut leaves the pref,
            // and with it the button, unchanged.
            PlayerPrefs.SetInt("Analytics Opted In", 0);
            
        }
        catch (ConsentCheckException e)
        {
            Debug.LogException(e);
        }
        CheckActivity();
    }
    

    public void CheckActivity()
    {
        if (PlayerPrefs.GetInt("Analytics Opted In", 0) >= 1)
        {
            _optOutButton.interactable = true;
        }
        else
        {
            _optOutButton.interactable = false;
        }
    }
}
