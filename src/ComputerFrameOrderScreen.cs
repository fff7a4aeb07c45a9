/*
 * Lets the player choose a picture frame for an already chosen photo and order it. Inicialize
 * shows the photo and builds one clickable panel per frame item. Clicking a panel calls
 * SelectFrame, which stores the frame and its cost. Order checks funds, pays, fires an event
 * pairing the frame with the photo, asks the courier for the frame, then hides the screen.
 * Disabling the object clears all selection state and destroys the panels, so Inicialize must run
 * again each time the screen opens.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerFrameOrderScreen : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [Inject] private DiContainer _diContainer;
    [Inject] private ItemsFiles _items;
    [Inject] readonly private FundsManager _funds;
    [Inject] readonly private CourierManager _courier;

    [SerializeField] private Transform _panelsParent;
    [SerializeField] private GameObject _panelPrefab;
    [SerializeField] private Image _selectedPhotoImage;
    [SerializeField] private Image _selectedFrameIcon;
    [SerializeField] private TextMeshProUGUI _moneyText;
    [SerializeField] private Color[] _frameColors;

    private List<GameObject> _panelsList = new List<GameObject>();
    private PhotoInfo _selectedPhoto;
    /// <summary>
    /// ItemID.ANY means no frame is selected yet; Order does nothing while it holds this value.
    /// </summary>
    private ItemID _selectedFrame = ItemID.ANY;
    private float _cost;

    private void OnDisable()
    {
        _selectedPhoto = null;
        _selectedFrame = ItemID.ANY;
        _moneyText.text = "❤" + 0;
        _cost = 0;
        _selectedPhotoImage.sprite = null;
        _selectedFrameIcon.sprite = null;
        
        ClearPanels();
    }
    
    private void ClearPanels()
    {
        for (int i = 0; i < _panelsList.Count; i++)
        {
            Destroy(_panelsList[i]);
        }
        _panelsList.Clear();
    }

    public void Inicialize(PhotoInfo photo)
    {
        _moneyText.text = "❤" + 0;
        _selectedPhoto = photo;
        // Wraps the whole photo texture in a sprite with a centred pivot at 100 pixels per unit.
        _selectedPhotoImage.sprite = Sprite.Create(photo.photo, new Rect(0, 0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f), 100);

        GeneratePanels();
    }
    
    private void GeneratePanels()
    {
        List<Item> list = _items.GetListOfAllItemsOfType(ItemType.PictureFrame);
        if (list == null) return;
        if (list.Count == 0) return;

        for (int i = 0; i < list.Count; i++)
        {
            FramePanel panel = _diContainer.InstantiatePrefab(_panelPrefab, _panelsParent).GetComponent<FramePanel>();
            // Colours are matched to frames by list index, so _frameColors needs at least as many
            // entries as there are frame items.
            panel.Initialize(list[i].Id, list[i].Icon, list[i].Cost, _frameColors[i]);
            panel.GetComponent<Button>().onClick.AddListener(delegate { SelectFrame(panel.FrameId); });
            _panelsList.Add(panel.gameObject);
        }
    }

    public void SelectFrame(ItemID frameID)
    {
        _selectedFrame = frameID;
        Item item = _items.GetItem(frameID);
        _selectedFrameIcon.sprite = item.AdditionalIcon;
        _moneyText.text = "❤" + item.Cost;
        _cost = item.Cost;
    }

    public void Order()
    {
        if(_selectedPhoto == null || _selectedFrame == ItemID.ANY) return;

        if (_funds.AvailableFunds < _cost)
        {
            _signalBus.Fire(new SendComputerMessageEvent { ItsError = true, Message = TranslationKeys.CantAfford });
            return;
        }

        // The float cost is truncated to an int when charged, e.g. a cost of 12.7 would charge 12.
        _funds.Buy((int)_cost);
        
        _signalBus.Fire(new AddPhotoToFrameOrderHolderEvent { FrameID = _selectedFrame, Photo = _selectedPhoto });
        _courier.OrderItem(_selectedFrame);
	    // Deactivating triggers OnDisable, which resets the selection and destroys the panels.
	    gameObject.SetActive(false);
    }
}
