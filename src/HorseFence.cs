/*
 * A fence that a ridden horse can jump. OnDetect passes the saddle's horse and speed to
 * CheckIfAbleToJump, which switches the fence's extra collider object and its layer depending on
 * whether the horse is fast enough and heading at the fence. SampleEndPosition finds a walkable
 * landing point ahead of the horse.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;


public class HorseFence : MonoBehaviour, HorseObstacle
{
    [SerializeField] private float _jumpHeight = 3f;
    [SerializeField] private float _jumpDistance = 4f; 
    [SerializeField] private float _minJumpSpeed = 5f;
    [SerializeField] private float _minimalJumpAngle = 15f;

    [SerializeField] private LayerMask _terrainMask;
    [SerializeField] private LayerMask _obstacleMask;
    [SerializeField] private LayerMask _nonInteractMask;

    [SerializeField] private GameObject _colliderObject;



    public float JumpHeight => _jumpHeight;
    /// <summary>
    /// Gives false and a zero vector unless the horse is at least _minJumpSpeed and within
    /// _minimalJumpAngle of facing the fence. The landing point is the terrain hit straight below a
    /// point _jumpDistance ahead, snapped to the Walkable NavMesh area within 1 unit.
    /// </summary>
    public bool SampleEndPosition(Transform horsePos, out Vector3 vector, float horseSpeed)
    {
        if (horseSpeed < _minJumpSpeed)
        {
            vector = Vector3.zero;
            return false;
        }

        var dirToFence = transform.position - horsePos.position;

        var angle = Vector3.Angle(horsePos.forward, dirToFence);


        if (angle > _minimalJumpAngle || angle < -_minimalJumpAngle)
        {
            vector = Vector3.zero;
            return false;
        }

        RaycastHit hit;
        if (Physics.Raycast(horsePos.position + horsePos.transform.forward * _jumpDistance + Vector3.up * 5f, Vector3.down, out hit,
                Mathf.Infinity, _terrainMask))
        {
            Debug.Log(hit.collider.gameObject.name);
            NavMeshHit navHit;
            if (!NavMesh.SamplePosition(hit.point, out navHit, 1f,
                    1 << NavMesh.GetAreaFromName("Walkable")))
            {
                vector = Vector3.zero;
                return false;
            }

            vector = navHit.position;
            return true;
        }

        vector = Vector3.zero;
        return false;
    }

    /// <summary>
    /// When the jump is possible, the collider object is enabled and the fence moves to the Ignore
    /// Animal layer. Otherwise the collider object is turned off and the fence returns to the
    /// Default layer. At exactly _minJumpSpeed this returns false.
    /// </summary>
    public bool CheckIfAbleToJump(Transform horsePos, float horseSpeed)
    {
        if (horsePos == null)
        {
            return false;
        }

        var dirToFence = (transform.position - horsePos.position).normalized;
        if (Vector3.Angle(horsePos.forward, dirToFence) >= _minimalJumpAngle)
        {
            _colliderObject.SetActive(false);
            gameObject.layer = LayerMask.NameToLayer("Default");
            return false;
        }

        if (horseSpeed <= _minJumpSpeed)
        {
            _colliderObject.SetActive(false);
            gameObject.layer = LayerMask.NameToLayer("Default");
            return false;
        }

        _colliderObject.SetActive(true);
        gameObject.layer = LayerMask.NameToLayer("Ignore Animal");
        return true;
    }

    public void OnDetect(Saddle saddle)
    {
        if (saddle == null)
        {
            return;
        }
        if(saddle.Animal == null)
        {
            return;
        }
        CheckIfAbleToJump(saddle.Animal.transform, saddle.CurrentSpeed);
    }
}
