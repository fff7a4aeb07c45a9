/*
 * On each enable, sets the Animator's "Blend" float to the inspector index, passing the int as a
 * float.
 */
using UnityEngine;
using Zenject;

public class PlayTestAnimation : MonoBehaviour
{
	[SerializeField] private int animationBlendTreeIndex = 1;

	private Animator animator;
	
	private void OnEnable()
	{
		animator = GetComponent<Animator>();
		animator.SetFloat("Blend", animationBlendTreeIndex);
	}

}
