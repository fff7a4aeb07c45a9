/*
 * Fires a random mischief event when the player hasn't seen the animal for a while. Update adds up
 * the time unseen and resets it to zero whenever VisibleByPlayer reports the animal as visible.
 * Every 10 seconds from start, the curve turns that time into a probability, and TryFireEvent
 * rolls against it.
 */
using UnityEngine;
using Zenject;

public class Misckievousness : MonoBehaviour
{
    /// <summary>
    /// By default the chance is zero up to 10 seconds unseen and rises to 0.1 per check at 600
    /// seconds.
    /// </summary>
    [SerializeField] private AnimationCurve _proprability = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(10, 0), new Keyframe(600, 0.1f)});
    [Inject] private readonly SignalBus _signalbus;
    private VisibleByPlayer _visibleByPLayer;
    private float _timeSinceLastSeen;
    // Start is called before the first frame update
    void Start()
    {
        _visibleByPLayer = GetComponent<VisibleByPlayer>();
        InvokeRepeating("InvokeTest", 0, 10);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        if(_visibleByPLayer.Visible)
        {
            _timeSinceLastSeen = 0;
            return;
        }

        _timeSinceLastSeen += Time.deltaTime;
    }
    void InvokeTest()
    {
        TryFireEvent(_proprability.Evaluate(_timeSinceLastSeen), _timeSinceLastSeen);
    }
    void InvokeSimulatedProprability() // variation zeby obliczyc, jaka wartosc curve powinna osiagnac, aby bylo git
    {
        // Steps simulated time from 0 to 9990 in 10-second steps, 1000 evaluations in all; each
        // hit also resets the real unseen timer.
        float timeInterval = 10; //czas miedzy eventami
        float timeSimulatedTo = timeInterval * 1000;
        float timeSimulated = 0;
        while(timeSimulated < timeSimulatedTo)
        {
            TryFireEvent(_proprability.Evaluate(timeSimulated), timeSimulated);
            timeSimulated += timeInterval;
        }
    }
    void TryFireEvent(float proprability, float timeSinceLastSeen)
    {
        if(Random.value <= proprability)
        {
            int rng = Random.Range(0, 3);
            // A hit resets the unseen timer, so the next chance starts again from the low end of
            // the curve.
            _timeSinceLastSeen = 0;
            // Range(0, 3) gives 0, 1 or 2: case 0 fires CleanedToPercentEvent with Percent 0,
            // while cases 1 and 2 both fire BrakeSomethingAroundEvent, making that event twice as
            // likely.
            switch(rng)
            {
                case 0:
                    _signalbus.Fire(new CleanedToPercentEvent() { Percent = 0});
                    print("Zwierzak coś zrobił za plecami Case 0");
                break;
                case 1:
                    _signalbus.Fire(new BrakeSomethingAroundEvent());
                    print("Zwierzak coś zrobił za plecami Case 1"); 
                break;
                case 2:
                    _signalbus.Fire(new BrakeSomethingAroundEvent());
                    print("Zwierzak coś zrobił za plecami Case 2");
                break;
                default: break;
            }
        }
    }
}
