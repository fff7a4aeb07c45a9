/*
 * Window for entering a pet name: SetDefault prefills the field, Apply raises OnNameChangeApplied
 * with the text and hides, and Cancel hides without raising it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class SetPetNamePanel : AppWindow
{
    [SerializeField] TMP_InputField _enterNameNotificationInputField;

    public UnityEvent<string> OnNameChangeApplied = new UnityEvent<string>();

    private void OnDisable()
    {
        // Disabling through a parent leaves activeSelf true; setting it false keeps the panel
        // hidden when the parent is reactivated.
        gameObject.SetActive(false);
    }

    public void SetDefault(string name)
    {
        _enterNameNotificationInputField.text = name;
    }

    public void Apply()
    {
        OnNameChangeApplied?.Invoke(_enterNameNotificationInputField.text);
        Hide();
    }

    public void Cancel()
    {
        Hide();
    }
}
