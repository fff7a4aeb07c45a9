/*
 * Shows an analytics consent panel once, stores the player's choice in PlayerPrefs and passes it
 * to Unity Analytics. Start hides the panel when the shown flag is already set. Otherwise
 * Initialize starts Unity Services and keeps the first required consent identifier. Accept and
 * Decline use that identifier to report opt-in consent or to opt out, then set the shown flag and
 * trigger the hide animation. If they catch a ConsentCheckException, they log it and close the
 * panel instead.
 */
using Unity.Services.Core;
using Unity.Services.Analytics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AnalyticsAcceptancePanel : MonoBehaviour
{
	#region Temporary Pict
	[SerializeField]
	private Animator _animator;
	#endregion

	private string consentIdentifier;

	private bool isOptInConsentRequired;

	private void Start()
	{
		if (PlayerPrefs.GetInt("Analytics Acceptance Shown", 0) >= 1)
		{
			Close();
		}
        else
        {
			Initialize();
        }
	}

	private async void Initialize()
	{
		try
		{
			await UnityServices.InitializeAsync();
			var consentIdentifiers = await AnalyticsService.Instance.CheckForRequiredConsents();

			if (consentIdentifiers.Count > 0)
			{
				consentIdentifier = consentIdentifiers[0];
				// Only an identifier equal to "pipl" sends Accept and Decline to
				// ProvideOptInConsent. Any other identifier, or none at all, leaves this false, so
				// Decline calls OptOut and Accept reports nothing to the service.
				isOptInConsentRequired = consentIdentifier == "pipl";
			}
		}
		catch (ConsentCheckException e)
		{
			Debug.LogException(e);
			Close();
		}
		// This runs after both the success path and the caught-exception path, so the opted-in
		// flag starts at 0 until Accept sets it to 1.
		PlayerPrefs.SetInt("Analytics Opted In", 0);
	}

	#region Temporary Pict
	public void StartHide()
    {
        _animator.SetTrigger("Hide");
    }

	public void Close()
	{
		gameObject.SetActive(false);
	}

	[ContextMenu("Show Panel Again")]
	void ResetPanel()
	{
		PlayerPrefs.SetInt("Analytics Acceptance Shown", 0);
    }
    #endregion

    public void Accept()
	{	
		try
		{
            if (isOptInConsentRequired)
            {
                AnalyticsService.Instance.ProvideOptInConsent(consentIdentifier, true);
            }
			
		}
		catch (ConsentCheckException e)
		{
			Debug.LogException(e);
			Close();
			// Returning here leaves the shown flag unset, so Start initializes the panel again
			// next time instead of closing it.
			return;
		}
		PlayerPrefs.SetInt("Analytics Acceptance Shown", 1);
		PlayerPrefs.SetInt("Analytics Opted In", 1);

        #region Temporary Pict
        StartHide();
		#endregion
    }

	public void Decline()
	{
		try
        {
            if (isOptInConsentRequired)
            {
                AnalyticsService.Instance.ProvideOptInConsent(
                    consentIdentifier,  // "pipl"
                    false
                  );
            }
			else
			{
				AnalyticsService.Instance.OptOut();
            }		
		}
		catch (ConsentCheckException e)
        {
            Debug.LogException(e);
            Close();
            return;
        }
        PlayerPrefs.SetInt("Analytics Acceptance Shown", 1);
        #region Temporary Pict
        StartHide();
		#endregion
    }
}
