/*
 * Lists the photos marked visible on the computer as a grid of clickable panels, with animal-type
 * filtering, name or time sorting, and a delete mode. GeneratePanels rebuilds _panels from the
 * photos database. UpdateListByFilter turns each panel on or off according to the dropdown's flag
 * filter. UpdateListBySortingOrders reorders both the list and the scene hierarchy. Clicking a
 * panel either opens the preview or, in delete mode, hides that photo and rebuilds the grid.
 * WaitingForImageComputerEvent and CancelSend let another screen request a photo and be told when
 * the request is cancelled.
 */
using Code.Helpers;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerPhotosList : MonoBehaviour
{
    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private Transform _panelParent;

    [SerializeField]
    private PhotoPreviewScreen _previewScreen;

    [SerializeField]
    private GameObject _previewScreenObj;

    [SerializeField]
    private GameObject _cancelButton;

    [SerializeField]
    private GameObject _backButton;

    [SerializeField]
    private GameObject _deleteModeText;

    [SerializeField]
    private GameObject _enableDeleteModeText;

    [SerializeField]
    private GameObject _disableDeleteModeText;

    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Color _backgroundDeleteModeColor = Color.red;

    [SerializeField]
    private Color _backgroundNormalModeColor = Color.green;

    [SerializeField]
    private QueryDropdown _queryDropdown;

    [SerializeField]
    private SortingPanel _sortingPanel;

    [Inject]
    private PhotosDatabase _myPhotosDataBase;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly PhotosDatabase _photos;

    [Inject]
    private readonly MyAnimalsDataBase _myAnimalsDataBase;

    private List<ImagePanel> _panels = new List<ImagePanel>();

    private AnimalTypeFilter _currentFilter;

    private void OnEnable()
    {
        // Panels are rebuilt on every enable, and the screen always reopens in normal mode with no
        // type filter. ResetQueryFilter also registers the dropdown listener that OnDisable
        // removes.
        GeneratePanels();
        _deleteModeText.SetActive(false);
        _backgroundImage.color = _backgroundNormalModeColor;
        _enableDeleteModeText.SetActive(true);
        _disableDeleteModeText.SetActive(false);
        _signalBus.Subscribe<UpdateListOfPhotosEvent>(RegeneratePanels);
        _signalBus.Subscribe<WaitingForImageComputerEvent>(SomethingWantImage);
        if (_sortingPanel != null)
            _sortingPanel.OnAlphabeticalOrderChange.AddListener(UpdateListBySortingOrders);
        if (_sortingPanel != null)
            _sortingPanel.OnTimeOrderChange.AddListener(UpdateListBySortingOrders);

        ResetQueryFilter();

        UpdateListBySortingOrders();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateListOfPhotosEvent>(RegeneratePanels);
        _signalBus.Unsubscribe<WaitingForImageComputerEvent>(SomethingWantImage);
        if (_sortingPanel != null)
            _sortingPanel.OnAlphabeticalOrderChange.RemoveListener(UpdateListBySortingOrders);
        if (_sortingPanel != null)
            _sortingPanel.OnTimeOrderChange.RemoveListener(UpdateListBySortingOrders);
        _queryDropdown.OnAnimalTypeFilterSet.RemoveListener(SetQueryFilter);
    }

    private void ResetQueryFilter()
    {
        // The listener is added only after ResetQuery, so anything that reset raises does not
        // reach SetQueryFilter.
        _currentFilter = AnimalTypeFilter.None;

        if (_queryDropdown != null)
            _queryDropdown.ResetQuery();

        _queryDropdown.OnAnimalTypeFilterSet.AddListener(SetQueryFilter);
    }

    private void SetQueryFilter(AnimalTypeFilter query)
    {
        // Both branches store the query as given, so None clears filtering and any combination of
        // flags is kept as is.
        if (query != AnimalTypeFilter.None)
            _currentFilter = query;
        else
            _currentFilter = AnimalTypeFilter.None;

        UpdateListByFilter();
    }

    private void UpdateListByFilter()
    {
        // A panel whose photo has no resolved animal gets a lookup first, so a photo loaded with
        // only an AnimalKey can still match a type.
        foreach (ImagePanel panel in _panels)
        { 
            if (panel.Photo.Animal == null)
            { 
                TryToFindAnimalFromPhoto(panel);
            }

            // With no filter every panel is shown. Otherwise a panel stays visible only when its
            // animal's type matches a set flag, with Kitten and Puppy both under PuppiesKittens.
            // For example, Dog | Horses shows dog and horse photos and hides cats, young animals,
            // and photos whose animal was not found.
            if (_currentFilter == AnimalTypeFilter.None)
                panel.gameObject.SetActive(true);
            else
            {
                bool b = panel.Photo.Animal != null;
                if (b && panel.Photo.Animal.Type == AnimalType.Dog && _currentFilter.HasFlag(AnimalTypeFilter.Dog))
                    panel.gameObject.SetActive(true);
                else if (b && panel.Photo.Animal.Type == AnimalType.Cat && _currentFilter.HasFlag(AnimalTypeFilter.Cat))
                    panel.gameObject.SetActive(true);
                else if (b && panel.Photo.Animal.Type == AnimalType.Kitten && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens))
                    panel.gameObject.SetActive(true);
                else if (b && panel.Photo.Animal.Type == AnimalType.Puppy && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens))
                    panel.gameObject.SetActive(true);
                else if (b && panel.Photo.Animal.Type == AnimalType.Horse && _currentFilter.HasFlag(AnimalTypeFilter.Horses))
                    panel.gameObject.SetActive(true);
                else
                    panel.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateListBySortingOrders()
    {
        if (_sortingPanel == null)
            return;

        // Alphabetical order takes priority when both sort modes are on. When neither is on, the
        // current list order is kept.
        if (_sortingPanel.UsesAlphabeticalOrder)
        {
            SortPanels(ref _panels, true, false, _sortingPanel.AlphabeticalOrder, _sortingPanel.TimeOrder);
        }
        else
        {
            if (_sortingPanel.UsesTimeOrder)
            {
                SortPanels(ref _panels, false, true, _sortingPanel.AlphabeticalOrder, _sortingPanel.TimeOrder);
            }
        }

        // Setting the sibling index from the list order makes the layout group draw the panels in
        // sorted order.
        for (int i = 0; i < _panels.Count; i++)
            _panels[i].transform.SetSiblingIndex(i);
    }

    private void TryToFindAnimalFromPhoto(ImagePanel panel)
    {
        // Writes the lookup result back into the PhotoInfo, so later filter passes skip the lookup
        // once it has succeeded, and copies the animal's type onto the photo.
        panel.Photo.Animal = _myAnimalsDataBase.GetAnimalByKey(panel.Photo.AnimalKey);

        if (panel.Photo.Animal != null)
        { 
            panel.Photo.Type = panel.Photo.Animal.Type;
        }
    }

    /// <summary>
    /// Bubble-sorts the list in place over n passes, swapping adjacent panels only when the chosen
    /// comparer returns 1, so equal keys keep their order. For example, Max, Bella, Coco in
    /// alphabetical mode becomes Bella, Coco, Max after the first pass, because Max is swapped past
    /// both names.
    /// </summary>
    private void SortPanels(ref List<ImagePanel> panels, bool alpha, bool time, AlphabeticalSortingOrder alphaOrder, TimeSortingOrder timeOrder)
    {
        int size = panels.Count;
        ImagePanel temp = null;

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size - 1; j++)
            {
                bool swap = false;

                // Only one key is used per call, with alpha taking priority over time. When
                // neither flag is set, nothing is swapped.
                if (alpha)
                {
                    if (alphaOrder == AlphabeticalSortingOrder.Alphabetical && CompareAnimalNamesAlphabet(panels[j], panels[j + 1]) == 1)
                        swap = true;
                    if (alphaOrder == AlphabeticalSortingOrder.ReverseAlphabetical && CompareAnimalNamesReverseAlphabet(panels[j], panels[j + 1]) == 1)
                        swap = true;
                }
                else if (time)
                {
                    if (timeOrder == TimeSortingOrder.NewestFirst && CompareTimesOfMakingNewerWins(panels[j], panels[j + 1]) == 1)
                        swap = true;
                    if (timeOrder == TimeSortingOrder.OldestFirst && CompareTimesOfMakingOlderWins(panels[j], panels[j + 1]) == 1)
                        swap = true;
                }

                if (swap)
                {
                    temp = panels[j + 1];
                    panels[j + 1] = panels[j];
                    panels[j] = temp;
                }
            }
        }
    }

    private int CompareTimesOfMakingNewerWins(ImagePanel panel1, ImagePanel panel2)
    {
        DateTime left = panel1.Photo.TimeOfMaking;
        DateTime right = panel2.Photo.TimeOfMaking;
        // DateTime.CompareTo yields -1, 0 or 1, which fits the exact 1 that SortPanels checks for.
        return panel1.Photo.TimeOfMaking.CompareTo(panel2.Photo.TimeOfMaking);
    }

    private int CompareTimesOfMakingOlderWins(ImagePanel panel1, ImagePanel panel2)
    {
        DateTime left = panel1.Photo.TimeOfMaking;
        DateTime right = panel2.Photo.TimeOfMaking;
        // Negating the result makes SortPanels swap in exactly the opposite cases from
        // CompareTimesOfMakingNewerWins.
        return -panel1.Photo.TimeOfMaking.CompareTo(panel2.Photo.TimeOfMaking);
    } 

    private int CompareAnimalNamesAlphabet(ImagePanel panel1, ImagePanel panel2)
    {
        // A missing panel, photo or name compares as greater, so in alphabetical order such panels
        // bubble to the end of the list.
        if (panel1 == null || panel1.Photo == null)
            return 1;
        if (panel2 == null || panel2.Photo == null)
            return -1;
        if (panel1.Photo.Name == null)
            return 1;
        if (panel2.Photo.Name == null)
            return -1;
        return panel1.Photo.Name.CompareTo(panel2.Photo.Name);
    }

    private int CompareAnimalNamesReverseAlphabet(ImagePanel panel1, ImagePanel panel2)
    {
        // This mirrors CompareAnimalNamesAlphabet: results are negated and missing panels, photos
        // or names compare as smaller, so they bubble to the front.
        if (panel1 == null || panel1.Photo == null)
            return -1;
        if (panel2 == null || panel2.Photo == null)
            return 1;
        if (panel1.Photo.Name == null)
            return -1;
        if (panel2.Photo.Name == null)
            return 1;
        return -panel1.Photo.Name.CompareTo(panel2.Photo.Name);
    }

    private void SomethingWantImage(WaitingForImageComputerEvent value)
    {
        // While another screen waits for a photo, the back button is replaced by a cancel button.
        _cancelButton.SetActive(value.IsWaiting);
        _backButton.SetActive(!value.IsWaiting);
    }

    private void GeneratePanels()
    {
        // Old panels are destroyed first, so an empty database leaves an empty grid.
        ClearList();

        if (_myPhotosDataBase.GetPhotos().Count == 0)
            return;

        foreach (PhotoInfo photo in _myPhotosDataBase.GetPhotos())
        {
            // Photos hidden through delete mode are skipped here but remain in the database.
            if(photo.ComputerVisible)
            {
                ImagePanel panel = Instantiate(_panel, _panelParent).GetComponent<ImagePanel>();
                panel.SetImage(photo);
                // The lambda captures this panel, so each button passes its own photo to
                // EnterPreview, which chooses between previewing and hiding.
                panel.GetComponent<Button>().onClick.AddListener(() => { EnterPreview(panel.Photo); });
                _panels.Add(panel);
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid and applies the filter and sorting the controls show to the new panels.
    /// </summary>
    private void RegeneratePanels()
    {
        GeneratePanels();
        UpdateListByFilter();
        UpdateListBySortingOrders();
    }

    private void ClearList()
    {
        if (_panels.Count == 0)
            return;
        // The loop walks backwards so that RemoveAt does not shift entries still to be visited.
        // Destroy takes effect at the end of the frame.
        for (int i = _panels.Count - 1; i > -1; i--)
        {
            Destroy(_panels[i].gameObject);
            _panels.RemoveAt(i);
        }
    }

    private void EnterPreview(PhotoInfo photo)
    {
        // The active state of _deleteModeText serves as the delete-mode flag. In delete mode the
        // photo is only marked invisible on the computer, and the rebuild drops it because
        // GeneratePanels skips invisible photos.
        if (_deleteModeText.activeSelf)
        {
            _photos.SetVisibleInComputerByKey(photo.Key, false);
            RegeneratePanels();
        }
        else
        {
            _previewScreenObj.gameObject.SetActive(true);
            _previewScreen.SetData(photo);
        }
    }

    public void SwitchDeleteMode()
    {
        // Toggles the mode indicator, swaps which of the enable and disable labels is shown, and
        // switches the background colour.
        if (_deleteModeText.activeSelf)
        {
            _deleteModeText.SetActive(false);
            _enableDeleteModeText.SetActive(true);
            _disableDeleteModeText.SetActive(false);
            _backgroundImage.color = _backgroundNormalModeColor;
        }
        else
        {
            _deleteModeText.SetActive(true);
            _enableDeleteModeText.SetActive(false);
            _disableDeleteModeText.SetActive(true);
            _backgroundImage.color = _backgroundDeleteModeColor;
        }
    }

    public void CancelSend()
    {
        // A null photo tells the waiting screen that the request was cancelled, and
        // ComputerOfferForAdoptionScreen then unsubscribes and shows its form again. The second
        // signal restores the back button here.
        _signalBus.Fire<SendSelectedPhotoEvent>(new SendSelectedPhotoEvent() { Photo = null });
        _signalBus.Fire<WaitingForImageComputerEvent>(new WaitingForImageComputerEvent() { IsWaiting = false });
    }
}
