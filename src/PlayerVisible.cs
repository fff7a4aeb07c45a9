using UnityEngine;
using Zenject; 

public class PlayerVisible : MonoBehaviour
{
    [Inject] private PlayerHandle _player; 
    [SerializeField] private float _minVisibleValue = 0.65f;



    /// <summary>
    /// The threshold is the cosine of the angle between forward and the direction to the player: 0.65
    /// passes a player within about 49 degrees of straight ahead, at any distance.
    /// </summary>
    public bool IsPlayerVisible()
    {
        if(CheckIfIsInFront() >= _minVisibleValue)
        {
            return true; 
        }

        return false; 
    }

    private float CheckIfIsInFront()
    {
        return Vector3.Dot((_player.gameObject.transform.position - transform.position).normalized, transform.forward); 
    }
}
