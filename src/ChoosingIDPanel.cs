/*
 * Steps an integer ID through 0 to MaxID with previous and next buttons, wrapping at both ends and
 * raising OnValueChanged after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoosingIDPanel : MonoBehaviour, IIDChooser
{
    [field: SerializeField] public int MaxID { get; set; }
    public int ID { get; set; }

    [SerializeField] private Button _previous;
    [SerializeField] private Button _next;

    public event IntEvent OnValueChanged;

    private void Start()
    {
        // Listeners are added only when both buttons are assigned.
        if (_previous == null) return;
        if (_next == null) return;

        _previous.onClick.AddListener(GetPrevious);
        _next.onClick.AddListener(GetNext);
    }

    private void GetNext()
    {
        ID++;
        // Example: MaxID 3 and ID 3, next gives 4, which wraps to 0; previous from 0 gives -1,
        // which wraps to 3.
        if (ID > MaxID)
            ID = 0;
        OnValueChanged?.Invoke(ID);
    }

    private void GetPrevious()
    {
        ID--;
        if (ID < 0)
            ID = MaxID;
        OnValueChanged?.Invoke(ID);
    }

    public void SetMaxID(int value)
    {
        MaxID = value;
    }

    public void SetValue(int value)
    {
        ID = value;
        OnValueChanged?.Invoke(ID);
    }
}
