/*
 * Times a wash from StartWashingAnimal to EndWashingAnimal by adding frame time in Update, and
 * unlocks the achievement if the wash ends within 60 seconds. Both handlers listen to
 * PassActionEvent and each filters for its own action. The component disables itself on enable if
 * the achievement is already held.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza osiągnięciem szybkie mycie (Umyj zwierzaka pod wodą w 60 sekund)
/// </summary>
public class QuickWashAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Quick Wash";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private bool _washing;

    private float _timer;

    private void OnEnable()
    {
        if(_steamCommunicator.GetAchievement(_achievementName))
        {
            // Disabling here calls OnDisable before anything was subscribed, which is why it uses
            // TryUnsubscribe.
            this.enabled = false;
            return;
        }

        _signalBus.Subscribe<PassActionEvent>(StartWash);
        _signalBus.Subscribe<PassActionEvent>(EndWash);
    }

    private void OnDisable()
    {
        _signalBus.TryUnsubscribe<PassActionEvent>(StartWash);
        _signalBus.TryUnsubscribe<PassActionEvent>(EndWash);
    }

    void Update()
    {
        WhileWashing();
    }

    private void StartWash(PassActionEvent myEvent)
    {
        if(myEvent.Action != PlayerAction.StartWashingAnimal)
        {
            return;
        }

        _washing = true;
        // Resetting the timer makes each wash timed from its own start.
        _timer = 0;
    }

    private void WhileWashing()
    {
        if(!_washing)
        {
            return;
        }

        // Time is added only while washing and only while the component is enabled, since Update
        // does not run otherwise.
        _timer += Time.deltaTime;
    }

    private void EndWash(PassActionEvent myEvent)
    {
        if(myEvent.Action != PlayerAction.EndWashingAnimal)
        {
            return;
        }

        _washing = false;

        // The limit is inclusive, so a wash of exactly 60 seconds still counts.
        if(_timer <= 60)
        {
            _steamCommunicator.SetAchievement(_achievementName);
        }
    }
}
