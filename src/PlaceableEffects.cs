/*
 * Plays the feedback for placing or selling an object: an animator trigger, a spawned copy of a
 * particle system, a Cinemachine camera impulse and a sound. Place schedules all four through
 * Invoke, each with its own delay. Sell spawns the particles at once, and SellAdditionalEffects
 * plays the impulse and sound at once, so callers choose which sell effects they want.
 */
using Cinemachine;
using UnityEngine;

public class PlaceableEffects : MonoBehaviour
{
	[Header("Animation")]
	[SerializeField] private Animator _animator;
	[SerializeField] private float _animationDelay;
	/// <summary>
	/// The trigger name is hashed once, so SetTrigger does not need a string lookup each time.
	/// </summary>
	private int           _animationToTrigger = Animator.StringToHash("Place");
	
	[Header("Particles")]
	[SerializeField] private ParticleSystem _particles;
	[SerializeField] private float _particlesDelay = 0.1f;
	
	[Header("Shake")]
	[SerializeField] private CinemachineImpulseSource _impulse;
	[SerializeField] private float _impulseDelay = 0.1f;
	
	[Header("Sound")]
	[SerializeField] private SoundPlayer _sound;
	[SerializeField] private float _soundDelay = 0.1f;
		
	private void Start() {
		
	}

	public void Place() {
		
		Invoke("FireAnimation",  _animationDelay);
		Invoke("FireParticles",  _particlesDelay);
		Invoke("FireImpulse", _impulseDelay);
		Invoke("FireSound", _soundDelay);
	}

	public void Sell() {
		FireParticles();
	}

	public void SellAdditionalEffects() {
		FireImpulse();
		FireSound();
	}

	private void FireAnimation() {
		_animator.SetTrigger(_animationToTrigger);
	}

	private void FireParticles() {
		// A new instance is spawned at the template's pose, so overlapping placements each get
		// their own particles; the template itself is never played.
		var particles = Instantiate(_particles.gameObject, _particles.gameObject.transform.position, 
					_particles.gameObject.transform.rotation);
		particles.GetComponent<ParticleSystem>().Play();
	}

	private void FireImpulse() {
		_impulse.GenerateImpulse();
	}
	
	private void FireSound() {
		_sound.Play();
	}
}
