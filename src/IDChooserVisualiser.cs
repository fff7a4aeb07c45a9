/*
 * Draws one image per selectable ID of the sibling chooser and tints the chosen one. Images are
 * built once in Start. Every later OnValueChanged from the chooser re-tints them while the object
 * is enabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(IIDChooser))]
public class IDChooserVisualiser : MonoBehaviour
{
    [SerializeField] private Image _idElementPref = default;
    [SerializeField] private Transform _layout = default;
    [SerializeField] private Color _chosed = default;
    [SerializeField] private Color _grayed = default;
    private List<Image> _imageList = new List<Image>();

    private IIDChooser _idChooser;

    private void Awake()
    {
        _idChooser = GetComponent<ChoosingIDPanel>();
    }

    private void Start()
    {
        // The bound is inclusive, so MaxID 3 creates four images, for IDs 0 to 3.
        for (int i = 0; i <= _idChooser.MaxID; i++)
        {
            _imageList.Add(Instantiate(_idElementPref, _layout));
        }
        Refresh(_idChooser.ID);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so this first Refresh finds an empty
        // list and does nothing. Start refreshes once the images exist.
        Refresh(_idChooser.ID);
        _idChooser.OnValueChanged += Refresh;
    }

    private void OnDisable()
    {
        _idChooser.OnValueChanged -= Refresh;
    }

    public void Refresh(int ID)
    {
        for (int i = 0; i < _imageList.Count; i++)
        {
            // SetUpdate(true) makes the 0.2 s fade ignore Time.timeScale, so it still plays while
            // the game is paused.
            _imageList[i].DOColor(i == ID ? _chosed : _grayed, 0.2f).SetUpdate(true);
        }
    }
}
