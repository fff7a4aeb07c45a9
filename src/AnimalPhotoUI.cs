/*
 * Sets up the photo-mode UI for the current animal, which may be null, and its pose actions.
 * Initialize shows the canvas and picks the table or animal rotation controls. It hides every
 * decoration panel, then re-enables only those whose decoration type has elements in the database
 * for this animal. It shows colors and exit, and shows poses only when there is an animal and a
 * non-empty pose list. The main panel is activated last and its layout groups are rebuilt at once,
 * so the changed children are laid out immediately.
 */
using Zenject;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AnimalPhotoUI : MonoBehaviour
{
    [Inject]
    private readonly DecorationDatabase _decorationDatabase;

    [Header("UI Panels")]

    [Tooltip("Main UI \"Canvas\"")]
    [SerializeField]
    private GameObject _canvas;
       
    [Tooltip("Main UI \"Panel\" (not \"Canvas\")")]
    [SerializeField]
    private GameObject _panel;

    [Tooltip("\"Table Rotation\" UI")]
    [SerializeField]
    private GameObject _tableRotation;

    [Tooltip("\"Animal Rotation\" UI")]
    [SerializeField]
    private GameObject _animalRotation;

    [Tooltip("\"Animal Decorations\" panel - parent of the Head/Eyes/Mouth/Neck/Feet panels with buttons to control decorations.")]
    [SerializeField]
    private GameObject _animalDecorations;

    [Tooltip("\"Backgrounds\" panel - parent of the \"Colors\" and \"Poses\" panels with buttons.")]
    [SerializeField]
    private GameObject _backgrounds;

    [Tooltip("\"Colors\" panel - child of the \"Backgrounds\" panel.")]
    [SerializeField]
    private GameObject _colors;

    [Tooltip("\"Poses\" panel - child of the \"Backgrounds\" panel.")]
    [SerializeField]
    private GameObject _poses;

    [Tooltip("Main \"Exit\" panel - parent object with \"Exit button\" child.")]
    [SerializeField]
    private GameObject _exit;

    [Tooltip("Is this object a Photo Table? Determines what type of rotation UI will be shown.")]
    [SerializeField, Space(10)]
    private bool _isTable;


    [Header("Animal Decorations Panels")]

    [Tooltip("Panels controlling animal decorations (with buttons).")]
    [SerializeField, Space(10)]
    private List<DecorationsPanel> _decorationsPanels = new List<DecorationsPanel>();


    private bool _activateAnimalDecorations;


    public void Initialize(AnimalInfo animalInfo, PoseAction poseAction)
    {
        EnablePanel(_canvas, true);
        SetUpRotationUI(animalInfo != null);
        // Turning off every decoration panel first clears any panels left from a previous animal.
        // SetUpAnimalDecorationsPanels then turns back on only the matching ones.
        EnablePanelsAndButtons(_decorationsPanels.Select(panel => panel.Panel).ToList(), false);
        EnablePanelsAndButtons(new List<GameObject>{ _colors, _exit}, true);
        EnablePanel(_backgrounds, true);
        SetUpAnimalDecorationsPanels(animalInfo);
        EnablePanelsAndButtons(_poses, poseAction != null && !poseAction.IsPoseActionListEmpty() && animalInfo != null);
        EnablePanel(_panel, true);
        RebuildLayoutGroups(_panel);
    }

    
    private void SetUpRotationUI(bool isAnimalInfo)
    {
        EnablePanel(_animalRotation, false);
        EnablePanel(_tableRotation, false);

        // A table always gets table rotation, even when an animal is given. Otherwise animal
        // rotation appears only when animal info exists, and with neither condition both stay
        // hidden.
        if (_isTable) { EnablePanel(_tableRotation, true); return; }

        if (isAnimalInfo) { EnablePanel(_animalRotation, true); return; }
    }

    
    private void SetUpAnimalDecorationsPanels(AnimalInfo animalInfo)
    {
        _activateAnimalDecorations = false;
        EnablePanel(_animalDecorations, _activateAnimalDecorations);

        if (animalInfo == null) { return; }

        // Decorations are first narrowed by the animal's type and the available DLC. They are then
        // narrowed to collections whose AnimalType equals the animal's decoration type.
        var decorations = _decorationDatabase
        .GetDecorationsByAnimalTypeAndAvailableDLC(animalInfo.Type)
            .Where(x => x.AnimalType == animalInfo.AnimalDecorationType)
            .ToList();

        if (!decorations.Any())
        {
            return;
        }

        
        foreach (var decorationsPanel in _decorationsPanels)
        {
            foreach(var collection in decorations)
            {
                // A panel is enabled when any collection has elements for its type, and a null
                // result skips that collection. For example, with two collections where only the
                // second has Head elements, the Head panel is enabled on the second pass.
                if (collection.GetDecorationElements(decorationsPanel.Type, animalInfo.AnimalDecorationType) == null)
                {
                    continue;
                }

                EnablePanelsAndButtons(decorationsPanel.Panel, true);
                _activateAnimalDecorations = true;
            }    
        }

        // The parent decorations panel stays hidden unless the loop above enabled at least one
        // child panel.
        EnablePanel(_animalDecorations, _activateAnimalDecorations);
    }

    
    private static void EnablePanel(GameObject panel, bool enabled)
    {
        if (panel == null) { return; }
        panel.SetActive(enabled);
    }

    
    private static void EnablePanelsAndButtons(GameObject panel, bool enabled)
    {
        if (panel == null) { return; }

        // Button interactability is set before the panel is activated or hidden, so hidden panels
        // also leave their buttons disabled (a hidden panel's buttons are found too, to be enabled).
        var buttons = panel.GetComponentsInChildren<Button>(true);
        if (buttons == null) { return; }

        foreach (var button in buttons)
        {
            button.interactable = enabled;   
        }

        panel.SetActive(enabled);
    }

    
    private static void EnablePanelsAndButtons(List<GameObject> panels, bool enabled)
    {
        if (panels == null) { return; }

        foreach (var panel in panels)
        {
            EnablePanelsAndButtons(panel, enabled);
        }
    }

    
    private static void RebuildLayoutGroups(GameObject root)
    {
        // Inactive layout groups are included so that hidden parts are also rebuilt. The root's
        // own group is then rebuilt as well, if it has one.
        var groups = root.GetComponentsInChildren<LayoutGroup>(true);
        if (groups != null)
        {
            foreach (var group in groups)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(group.GetComponent<RectTransform>());
            }
        }

        var rootGroup = root.GetComponent<LayoutGroup>();
        if (rootGroup == null) return;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rootGroup.GetComponent<RectTransform>());
    }



    /// <summary>
    /// This inspector entry pairs a panel with the DecorationType whose elements decide whether the
    /// panel is shown.
    /// </summary>
    [System.Serializable]
    public class DecorationsPanel
    {       
        public GameObject Panel;
        public DecorationType Type;
    }
}
