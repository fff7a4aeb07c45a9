using UnityEngine;
using Zenject; 

public class PlayerVisible : MonoBehaviour
{
    [Inject] private PlayerHandle _player; 
    [SerializeField] private float _minVisibleValue = 0.65f;



    /// <summary>
    /// The dot product is not normalised, so the threshold is in world units along forward: a
    /// player 1 unit straight ahead gives 1 and passes 0.65.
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
        return Vector3.Dot(_player.gameObject.transform.position - transform.position, transform.forward); 
    }
}
