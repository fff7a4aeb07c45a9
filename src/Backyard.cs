/*
 * Picks a random position between four serialized points: it lerps point 1 toward 2 and point 3
 * toward 4 by separate random factors, then lerps between those two results.
 */
using UnityEngine;

public class Backyard : MonoBehaviour
{
    [SerializeField] private Transform _point1;
    [SerializeField] private Transform _point2;
    [SerializeField] private Transform _point3;
    [SerializeField] private Transform _point4;

    public Vector3 GetRandomPos()
    {
        Vector3 v1 = Vector3.Lerp(_point1.position, _point2.position, Random.value);
        Vector3 v2 = Vector3.Lerp(_point3.position, _point4.position, Random.value);

        return Vector3.Lerp(v1, v2, Random.value);
    }

}
