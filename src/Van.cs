/*
 * Runs the delivery van that holds an animal carrier, honks to call the player and turns its
 * wheels from its own movement. A player-tagged trigger cancels honking, and leaving it
 * reschedules the horn after 300 seconds unless the van is done. Horn reschedules itself while the
 * player is away. GoAway and DestroyCarrier both retry every second while the player is near
 * before telling _takeInController to go. PutTransporter pauses the animator at speed 0, and
 * CloseDoor resumes it 3 seconds after VanCanGo.
 */
using System;
using DG.Tweening;
using Ranch.Sound;
using UnityEngine;
using Zenject;

[RequireComponent(typeof (SoundIndicatorSourceObject))]
public class Van : MonoBehaviour
{
	[SerializeField]
	private TakeInController _takeInController;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private AudioSource _audio;

	[SerializeField]
	private float _speedOfWheelsRotation = 120f;

	[SerializeField]
	private Transform _targetFrontWheelsRotate;

	[SerializeField]
	private Transform[] _wheels;

	[SerializeField]
	private Transform[] _frontWheels;

	[SerializeField]
	private float _hornDelay = 20f;

	[SerializeField]
	private AnimalType[] _animalTypes = Array.Empty<AnimalType>();
	
	/// <summary>
	/// The animator trigger fired by StartAnimation.
	/// </summary>
	private string _startPuttingAnimal = "PutCarrier";

	public Transform CarrierPoint;

	public BaseCarrier Carrier => _carrier;

	[Inject]
	private readonly SignalBus _signalBus;

	[Inject]
    private AudioClipDataBase _audioClipDataBase;

	[Inject]
	protected DiContainer _container;

	protected BaseCarrier _carrier;

	private SoundIndicatorSourceObject _indicatorSource;

	private float _yOfWheels;

	private Vector3 _oldPos;

	private bool _playerIsNear;

	private bool _done;

	private void Start()
	{
		// Wheel height is taken once from the first wheel, and UpdateWheels pins every wheel to
		// it.
		_yOfWheels = _wheels[0].position.y;
		_oldPos = base.transform.position;
		_indicatorSource = GetComponent<SoundIndicatorSourceObject>();
	}

	private void Update()
	{
		UpdateWheels();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			_playerIsNear = true;
			CancelHorn();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			_playerIsNear = false;
			if (!_done)
			{
				// Invoke and CancelInvoke find methods by name string, so renaming Horn, GoAway,
				// CloseDoor or DestroyCarrier breaks these calls.
				Invoke("Horn", 300f);
			}
		}
	}

	public virtual void CreateCarrierAnimal(AnimalToTakeInfo animal)
	{
		// Enum.Parse throws if animal.Type is not an AnimalType name, and _carrier must already be
		// set.
		AnimalType type = (AnimalType)Enum.Parse(typeof(AnimalType), animal.Type);
		_carrier.VehicleObject = base.gameObject;
		_carrier.transform.localPosition = Vector3.zero;
		_carrier.transform.localRotation = default(Quaternion);
		_carrier.PassAnimalToTake(animal);
		_carrier.SetMaterialByAnimalType((AnimalType)Enum.Parse(typeof(AnimalType), animal.Type));
	}

	public virtual void OnArrived()
	{
	}

	public virtual void VanCanGo()
	{
		Invoke("CloseDoor", 3f);
	}

	private void CloseDoor()
	{
		_animator.speed = 1f;
	}

	public void PutTransporter()
	{
		_animator.speed = 0f;
	}

	public void StartAnimation()
	{
		// Without a carrier nothing happens, not even the animation.
		if (!(_carrier == null))
		{
			_carrier.VehicleObject = base.gameObject;
			if (!(_animator == null))
			{
				_animator.SetTrigger(_startPuttingAnimal);
			}
		}
	}

	public virtual void Finished()
	{
		_done = true;
		Invoke("GoAway", 2f);
	}

	public void DestroyCarrier()
	{
		CancelHorn();
		// Waits for the player to move away, checking once a second.
		if (_playerIsNear)
		{
			Invoke("DestroyCarrier", 1f);
			return;
		}
		_takeInController.GoAway();
		_indicatorSource.HideSoundIndicator();
		// Unity's bool conversion treats a destroyed carrier as absent.
		if ((bool)_carrier)
		{
			UnityEngine.Object.Destroy(_carrier.gameObject);
		}
		_carrier = null;
	}

	public void StartHorn()
	{
	}

	public void StartHornInAWhile()
	{
		if (IsInvoking("Horn"))
		{
			CancelHorn();
		}
		_done = false;
		Invoke("Horn", _hornDelay);
	}

	private void GoAway()
	{
		CancelHorn();
		if (_playerIsNear)
		{
			Invoke("GoAway", 1f);
		}
		else
		{
			_takeInController.GoAway();
		}
	}

	private void Horn()
	{
		if (!_playerIsNear)
		{
			_indicatorSource.ShowSoundIndicator();
			_audio.clip = _audioClipDataBase.GetClip(SoundID.Vehicle_Horn);
			_audio.pitch = UnityEngine.Random.Range(0.95f, 1f);
			_audio.volume = UnityEngine.Random.Range(0.7f, 0.8f);
			_audio.Play();
			// The int Range excludes 25, so the next honk comes 20 to 24 seconds later.
			Invoke("Horn", UnityEngine.Random.Range(20, 25));
		}
	}

	public void CancelHorn()
	{
		CancelInvoke("Horn");
		_indicatorSource.HideSoundIndicator();
	}

	private void UpdateWheels()
	{
		bool flag = true;
		// A negative dot between the reversed movement direction and the van's direction from the
		// world origin flips the spin sign below.
		if (Vector3.Dot(-(base.transform.position - _oldPos).normalized, base.transform.position.normalized) < 0f)
		{
			flag = false;
		}
		for (int i = 0; i < _frontWheels.Length; i++)
		{
			// Front wheels take the steering target's yaw, keep their own spin angle and drop any
			// roll.
			Vector3 euler = new Vector3(_frontWheels[i].eulerAngles.x, _targetFrontWheelsRotate.eulerAngles.y, 0f);
			_frontWheels[i].eulerAngles = euler;
		}
		for (int j = 0; j < _wheels.Length; j++)
		{
			int num = ((!flag) ? 1 : (-1));
			_wheels[j].transform.position = new Vector3(_wheels[j].transform.position.x, _yOfWheels, _wheels[j].transform.position.z);
			// Spin grows with distance moved this frame: at 120, moving 0.5 units turns a wheel 60
			// degrees about its local X.
			_wheels[j].Rotate(new Vector3(_speedOfWheelsRotation * num * (_oldPos - base.transform.position).magnitude, 0f, 0f), Space.Self);
		}
		// Stored so the next frame can measure movement.
		_oldPos = base.transform.position;
	}
}
