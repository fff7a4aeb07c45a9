/*
 * Shows and hides a floating tutorial arrow in response to signal bus events. An arrow is matched
 * either by its _target object or by the ItemID read from a parent ItemInfo in Awake. While
 * visible, the arrow's world rotation is reset every frame. Every frame the model is also kept on
 * the arrow layer and its outline enabled. Hiding plays the animator's "Hide" trigger and
 * deactivates the content after _hideDelay, and showing again cancels that pending deactivation.
 */
using UnityEngine;
using Zenject;
using Knife.HDRPOutline.Core;

public class TutorialArrow : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;

    [Header("Set this")]
    [SerializeField] private GameObject _target;

    [Header("Internal")]
    [SerializeField] private LayerMask _arrowLayer = 1;
    [SerializeField] private GameObject _content;
    [SerializeField] private GameObject _arrowModel;
    [SerializeField] private Animator _animator;
    [SerializeField] private OutlineObject _outline;
    [SerializeField] private float _hideDelay = 0.2f;

    private ItemID itemID;

    private void Awake()
    {
        if (transform.parent)
        {
            var info = transform.parent.GetComponent<ItemInfo>();

            if (info)
            {
                itemID = info.ID;
            }
        }
    }

    private void Start()
    {

    }


    private void Update()
    {
        KeepArrowUp();
        KeepLayer();
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleTutorialArrowEvent>(ToggleArrow);
        _signalBus.Subscribe<HideAllTutorialArrowsEvent>(HideArrowByEvent);
        _signalBus.Subscribe<ToggleTutorialArrowTransparencyEvent>(ToggleTransparency);
        
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleTutorialArrowEvent>(ToggleArrow);
        _signalBus.Unsubscribe<HideAllTutorialArrowsEvent>(HideArrowByEvent);
        _signalBus.Unsubscribe<ToggleTutorialArrowTransparencyEvent>(ToggleTransparency);
    }

    private void KeepLayer()
    {
        int layerIndex = LayerIndex(_arrowLayer);
        if(_arrowModel.layer != layerIndex)
        {
            _arrowModel.layer = layerIndex;
        }

        if (!_outline.enabled)
        {
            _outline.enabled = true;
        }
    }

    /// <summary>
    /// Returns the position of the highest set bit: mask 256 gives 8, while masks 0 and 1 both give
    /// 0. With several bits set, only the highest is used.
    /// </summary>
    private static int LayerIndex(LayerMask mask)
    {
        int index = 0;
        uint value = (uint)mask.value;
        while (value > 1)
        {
            value >>= 1;
            index++;
        }
        return index;
    }

    private void KeepArrowUp()
    {
        if(!_content.activeSelf) {
            return; 
        }

        transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// A targeted event matches only this arrow's target object; a targetless event matches by item
    /// ID.
    /// </summary>
    private void ToggleArrow(ToggleTutorialArrowEvent tutorialArrowEvent)
    {
        if(tutorialArrowEvent.Target && tutorialArrowEvent.Target == _target
            || (!tutorialArrowEvent.Target && tutorialArrowEvent.itemID == itemID)
            ) {
            Toggle(tutorialArrowEvent.Show);
        }
        else if(!tutorialArrowEvent.Target && tutorialArrowEvent.itemID == ItemID.UNASSIGNED && !tutorialArrowEvent.Show)
        {
            // A targetless hide event with an unassigned ID, when not matched above, hides this
            // arrow too.
            Toggle(false); 
        }
    }

    private void HideArrowByEvent() => Toggle(false);

    /// <summary>
    /// Showing cancels a pending Hide so a quick hide-then-show stays visible.
    /// </summary>
    private void Toggle(bool isOn)
    {
        if (isOn)
        {
            CancelInvoke(nameof(Hide));
            _content.SetActive(true);
        }
        else
        {
            // The trigger is sent only when the animator's object is active; the delayed
            // deactivation is scheduled either way.
            if(_animator.gameObject.activeInHierarchy)
            {
               _animator.SetTrigger("Hide");
            }

            Invoke(nameof(Hide), _hideDelay);
        }
    }

    private void Hide() => _content.SetActive(false);

    private void ToggleTransparency(ToggleTutorialArrowTransparencyEvent myEvent)
    {
        // Transparency is done by switching the model off; the content root stays active.
        _arrowModel.SetActive(!myEvent.Transparent);
    }
    
}
