/*
 * A warning panel row that shows an animal's name and type icon, plus a row of icons that callers
 * rebuild with ClearIcons and then AddIcon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnimalWarningPanel : MonoBehaviour
{
    public AnimalWarningPanel()
    {
    }

    [SerializeField]
    private TextMeshProUGUI _animalName= null;

    [SerializeField]
    private Transform _iconsLayout = null;

    [SerializeField]
    private Image _animalTypeIcon = null;

    public void Initialize(string animalName,Sprite animalTypeIcon)
    {
        _animalName.text = animalName;
        _animalTypeIcon.sprite = animalTypeIcon;
    }

    public void ClearIcons()
    {
        // Children are destroyed from last to first. Destroy takes effect at the end of the frame,
        // so icons added in the same frame sit beside the old ones until then.
        for (int i = _iconsLayout.childCount - 1; i >= 0; i--)
        {
            Destroy(_iconsLayout.GetChild(i).gameObject);
        }
    }

    public void AddIcon(GameObject icon)
    {
        // Adds a new copy of the given object under the layout. The passed object itself is not
        // moved.
        Instantiate(icon, _iconsLayout);
    }

    private void Awake()
    {
    }
}
