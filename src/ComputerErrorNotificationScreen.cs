/*
 * Holds a notification's text and background and can destroy its own object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ComputerErrorNotificationScreen : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public Image BackgroundImage;

    public void DestroyNotification()
    {
        Destroy(gameObject);
    }
}
