/*
 * On click, sends a category-changed signal with its configured category and then a cancel-drag
 * signal. Start registers the click listener.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BuildModeCategoryButton : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus = null;

    [SerializeField]
    private CategoryObject _category = null;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { OnClick(); });
    }

    public void OnClick()
    {
        _signalBus.Fire(new BuildModeCategoryChangedEvent { Category = _category });
        _signalBus.Fire(new CancelDragEvent());
    }
}
