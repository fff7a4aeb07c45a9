/*
 * Simulates soap bubbles from a particle system that stick to an animal's bones and later fall
 * off. Every LateUpdate, RefreshBubbles reads all particles and gives each one an ID stored in the
 * x of its custom data. It raycasts free bubbles toward the parent to attach them to the nearest
 * bone, keeps attached ones moving with that bone, and pushes washed ones away and down. The
 * per-ID arrays carry state between frames. _bubbleIDToFall, set during the refresh, is what
 * FallOff and WashingOffHelper wash next, so FallOff must run after RefreshBubbles.
 */
using Managers;
using UnityEngine;
using Zenject;
using System.Collections.Generic;

public class BubbleManager : MonoBehaviour
{
    /// <summary>
    /// Layer mask for the stick raycast; ~0 includes every layer.
    /// </summary>
    [SerializeField] private LayerMask _mask = ~0;
    /// <summary>
    /// Seconds added to an attached bubble's remaining lifetime each refresh, before clamping.
    /// </summary>
    [SerializeField] private float _refreshTime = 0.2f;
    [SerializeField] private float _fallingSpeed = 0.1f;
    /// <summary>
    /// At or below this world height a bubble counts as grounded: its velocity is zeroed and its
    /// attached and washed flags are cleared.
    /// </summary>
    [SerializeField] private float _washingModuleHeightGround = 0.05f;
    /// <summary>
    /// Length of the raycast that decides whether a free bubble touches the animal.
    /// </summary>
    [SerializeField] private float _bubbleSize = 0.007f;
    /// <summary>
    /// Split evenly between the left and right sides by the sign of the bone-local x, so 70 allows
    /// 35 per side.
    /// </summary>
    [SerializeField] private float _maxBubblesOnDog = 70f;
    /// <summary>
    /// x and y are the minimum and maximum of the random delay between FallOff washes.
    /// </summary>
    [SerializeField] Vector3 _bubblesFallingOffTime = new Vector3(0f, 0.8f);

    [SerializeField] private ParticleSystem _bubbles;

    [Inject] readonly BonesListAnimal _bonesList;
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly AnimalInfo _animal;
    [Inject] readonly PlayerHandle _player;
    [Inject] readonly GameTimeController _timeController;

    /// <summary>
    /// Indexed by bubble ID rather than particle index, so state follows a bubble even when
    /// particle order changes.
    /// </summary>
    private Vector3[] _localPos;
    private Transform[] _bones;
    private bool[] _washedBubbles;
    private bool[] _onAnimal;
    private List<Vector4> _customData = new List<Vector4>();

    private bool _stopped;
    private float _timer;
    /// <summary>
    /// -1 when no bubble was attached at the last refresh; otherwise the ID of the last attached
    /// bubble met in particle order.
    /// </summary>
    private int _bubbleIDToFall = -1;
    private int _numberOfBubbles;

    ParticleSystem.Particle[] _tempParticles;
    List<Vector4> _tempCustomData = new List<Vector4>();

    private void Awake()
    {
        _bubbles.Stop();
    }

    private void Start()
    {
        // Sized maxParticles + 1 because IDs start at 1, while 0 in custom data means no ID has
        // been assigned yet.
        _localPos = new Vector3[_bubbles.main.maxParticles + 1];
        _bones = new Transform[_bubbles.main.maxParticles + 1];
        _washedBubbles = new bool[_bubbles.main.maxParticles + 1];
        _onAnimal = new bool[_bubbles.main.maxParticles + 1];
        ParticleSystem.EmissionModule temp = _bubbles.emission;
        // Turns off distance-based emission, leaving the rate over time set in SetupEmission as
        // the emission source.
        temp.rateOverDistanceMultiplier = 0f;
    }

    private void LateUpdate()
    {
        RefreshBubbles();
        FallOff();
    }

    public void SetupEmission(float emission)
    {
        ParticleSystem.EmissionModule emissionTemp = _bubbles.emission;
        // Scales the rate over time; passing 0 stops new bubbles from being emitted.
        emissionTemp.rateOverTimeMultiplier = emission;
    }

    /// <summary>
    /// Make some of bubbles falling off when animal is not in the shower
    /// </summary>
    private void FallOff()
    {
        if (_bubbleIDToFall == -1) return;
        if (_animal.Interaction.IsOnModule(ModuleFunctionType.Shower)) return;
        if (_bubbles.particleCount == 0) return;

        // When the timer runs out, the last attached bubble is washed and a new delay is drawn;
        // with the defaults it is between 0 and 0.8 s, and AnimalIsSoaped gets 0.81.
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            return;
        }

        _animal.AnimalConditionController.AnimalIsSoaped(_bubblesFallingOffTime.y + 0.01f);
        _timer = Random.Range(_bubblesFallingOffTime.x, _bubblesFallingOffTime.y);

        WashedBubble(_bubbleIDToFall);
    }

    /// <summary>
    /// Make remaining bubbles falling off when washing off with hose
    /// </summary>
    private void WashingOffHelper()
    {
        // Only finishes the wash when three or fewer particles remain, the animal is on the shower
        // and the player holds a GardenHose.
        if (_bubbles.particleCount > 3) return;
        if (_bubbleIDToFall == -1) return;
        if (!_animal.Interaction.IsOnModule(ModuleFunctionType.Shower)) return;
        if (!(_player.HeldInteractable() as GardenHose)) return;

        WashedBubble(_bubbleIDToFall);
    }

    private void RefreshBubbles()
    {
        if (_timeController.TimeIsStopped()) return;

        if (_bubbles.particleCount == 0) return;
        if (_stopped) return;
        if (_bubbles.particleCount == 0 && _numberOfBubbles == 0)
        {
            _signalBus.Fire(new PassBubblesCountEvent() { Value = 0 });
            return;
        }

        if (_numberOfBubbles != 0 && _bubbles.particleCount == 0)
        {
            if (_tempParticles == null) return;
            if (_tempCustomData == null) return;
            if (_animal.Interaction.OnStation != ModuleFunctionType.Shower) return;

            _bubbles.SetParticles(_tempParticles, _numberOfBubbles);
            _bubbles.SetCustomParticleData(_tempCustomData, 0);
            RefreshBubbles();
        }

        // Particles are copied into this array, edited in the loop, then written back with
        // SetParticles at the end.
        ParticleSystem.Particle[] myBubbles = new ParticleSystem.Particle[_bubbles.particleCount];

        int numOfBubbles = _bubbles.GetParticles(myBubbles, _bubbles.particleCount);
        _bubbles.GetCustomParticleData(_customData, 0);

        int numOfBubblesOnMySide = 0;
        int right = 0, left = 0;

        _bubbleIDToFall = -1;

        for (int i = 0; i < numOfBubbles; i++)
        {
            // The custom data x holds the bubble ID; 0 marks a freshly emitted particle that has
            // none yet.
            int id = (int)_customData[i].x;
            if (id == 0)
            {
                // The new ID may belong to an earlier bubble, so both of its flags are reset
                // before reuse.
                id = GetIndividualID(myBubbles, _customData);
                _customData[i] = new Vector4(id, 0f, 0f, 0f);
                _washedBubbles[id] = false;
                _onAnimal[id] = false;
            }

            if (myBubbles[i].position.y <= 0 + _washingModuleHeightGround)
            {
                _washedBubbles[id] = false;
                _onAnimal[id] = false;
                myBubbles[i].velocity = Vector3.zero;
                continue;
            }
            // A washed bubble with no bone only gains downward velocity.
            if (_washedBubbles[id] && !_bones[id])
            {
                myBubbles[i].velocity += Vector3.down * _fallingSpeed * Time.deltaTime;
            }
            else if (_washedBubbles[id])
            {
                // Pushes the bubble horizontally away from its bone with strength 1.3 / squared
                // distance, capped at 50. At 0.2 units the strength is 1.3 / 0.04 = 32.5. Below
                // about 0.161 units it hits the cap, and then no extra fall is added.
                Vector3 dir = myBubbles[i].position - _bones[id].position;
                float size = 1.3f / Vector3.SqrMagnitude(dir);
                dir = new Vector3(dir.x, 0, dir.y);
                dir = dir.normalized;
                size = Mathf.Clamp(size, 0, 50);

                Vector3 testVelocity = dir * size * Time.deltaTime;
                myBubbles[i].velocity = new Vector3(testVelocity.x, myBubbles[i].velocity.y, testVelocity.z);
                if (size < 50f)
                {
                    myBubbles[i].velocity += Vector3.down * _fallingSpeed * Time.deltaTime;
                }
            }
            else if (_onAnimal[id])
            {
                // Bubbles whose ID is a multiple of 5 are marked washed here, so they detach on
                // the next refresh.
                if (id % 5 == 0) _washedBubbles[id] = true;
                // Keeps an attached bubble alive: its lifetime is extended and clamped between 2
                // and startLifetime - 1.5.
                myBubbles[i].remainingLifetime = Mathf.Clamp(myBubbles[i].remainingLifetime += _refreshTime, 2f, myBubbles[i].startLifetime - 1.5f);
                // Reapplies the stored bone-local offset through the bone's current transform, so
                // the bubble follows the animation.
                myBubbles[i].position = LocalToWorld(_localPos[id], _bones[id]);
                numOfBubblesOnMySide++;

                // These side counts only include bubbles handled earlier in this pass, and newly
                // sticking bubbles are checked against them.
                if (_localPos[id].x < 0) left++;
                else right++;

                _bubbleIDToFall = id;

                continue;
            }
            else
            {
                // A free bubble casts a ray toward the parent, starting just behind itself. It
                // sticks only on a hit while at least 2 s of lifetime remain.
                Vector3 dir = transform.parent.transform.position - myBubbles[i].position;
                if (Physics.Raycast(new Ray(myBubbles[i].position - dir.normalized * 0.002f, dir), _bubbleSize, _mask, QueryTriggerInteraction.Ignore) && myBubbles[i].remainingLifetime >= 2)
                {
                    _bones[id] = _bonesList.GetNearestBoneForBubble(myBubbles[i].position);
                    if (_bones[id] == null) 
                    {
                        _washedBubbles[id] = true;
                        continue;
                    }
                    _localPos[id] = WorldToLocal(myBubbles[i].position, _bones[id]);

                    // With the default of 70, a side accepts a new bubble only while fewer than 35
                    // are counted; the rest are marked washed and fall.
                    if (_localPos[id].x < 0)
                    {
                        if(left < _maxBubblesOnDog/2) left++;
                        else
                        {
                            _washedBubbles[id] = true;
                            continue;
                        }
                        
                    }
                    else
                    {
                        if (right < _maxBubblesOnDog/2) right++;
                        else
                        {
                            _washedBubbles[id] = true;
                            continue;
                        }
                    }

                    _onAnimal[id] = true;

                    myBubbles[i].velocity = Vector3.zero;
                    myBubbles[i].remainingLifetime = Mathf.Clamp(myBubbles[i].remainingLifetime += _refreshTime, 2f, myBubbles[i].startLifetime - 1.5f);
                    // Fired once for each bubble at the moment it attaches.
                    _signalBus.Fire(new AddBubbleEvent());

                    continue;
                }
                else
                {
                    // Free bubbles fall at three times the washed falling speed.
                    myBubbles[i].velocity += Vector3.down * _fallingSpeed * Time.deltaTime * 3;
                }
            }
        }

        WashingOffHelper();

        // The count and these snapshots of particles and custom data are refreshed after every
        // pass.
        _numberOfBubbles = _bubbles.particleCount;
        // Reports only the bubbles currently attached, not every particle.
        _signalBus.Fire(new PassBubblesCountEvent() { Value = numOfBubblesOnMySide });
        _bubbles.SetCustomParticleData(_customData, 0);
        _bubbles.SetParticles(myBubbles, numOfBubbles);
        _tempParticles = new ParticleSystem.Particle[_numberOfBubbles];
        _bubbles.GetParticles(_tempParticles, _numberOfBubbles);
        _bubbles.GetCustomParticleData(_tempCustomData, 0);
    }

    /// <summary>
    /// Marks slot id - 1 for each used ID and returns the first free slot plus one. For example,
    /// with IDs 1, 2 and 4 in use it returns 3.
    /// </summary>
    int GetIndividualID(ParticleSystem.Particle[] bubbles, List<Vector4> data)
    {
        bool[] temp = new bool[_bubbles.main.maxParticles + 1];
        for (int i = 0; i < bubbles.Length; i++)
        {
            if ((int)data[i].x != 0) temp[(int)data[i].x - 1] = true;
        }

        for (int i = 0; i < temp.Length + 1; i++)
        {
            if (temp[i] == false) return i + 1;
        }

        return 0;
    }

    /// <summary>
    /// The default of 100 gives 50 bubbles per side.
    /// </summary>
    public void SetLimitOfBubbles(int value = 100)
    {
        _maxBubblesOnDog = value;
    }

    /// <summary>
    /// Marking a bubble washed also clears its attached flag, so the next refresh moves it as
    /// washed; repeat calls change nothing.
    /// </summary>
    public void WashedBubble(int i)
    {
        if (_washedBubbles[i]) return;
        _washedBubbles[i] = true;
        _onAnimal[i] = false;
    }

    /// <summary>
    /// Scales the local offset by the bone's localScale, rotates it, then adds the bone position; a
    /// missing bone gives the world origin.
    /// </summary>
    Vector3 LocalToWorld(Vector3 position, Transform myTransform)
    {
        if (!myTransform) return Vector3.zero;
        return myTransform.position + myTransform.rotation * Vector3.Scale(position, myTransform.localScale);
    }

    /// <summary>
    /// Inverse of LocalToWorld: subtracts the position, undoes the rotation, then divides by
    /// localScale.
    /// </summary>
    Vector3 WorldToLocal(Vector3 position, Transform myTransform)
    {
        var scale = myTransform.localScale;
        scale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
        return Vector3.Scale(Quaternion.Inverse(myTransform.rotation) * (position - myTransform.position), scale);
    }

    public ParticleSystem GetParticleSystem()
    {
        return _bubbles;
    }
}
