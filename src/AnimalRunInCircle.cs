/*
 * Moves the object forward and turns it steadily every frame, so it runs in a circle.
 */
using UnityEngine;

public class AnimalRunInCircle : MonoBehaviour
{
    [SerializeField] private float _speed = 4.76f;
    [SerializeField] private float _rotateSpeed = 0.84f;
    
    private void Update()
    {
        MoveForward();
        RotateAnimal();
    }

    private void MoveForward()
    {
        transform.position += transform.forward * _speed * Time.deltaTime;
    }

    private void RotateAnimal()
    {
        // Slerping a fraction deltaTime*0.84 toward a 90° yaw step turns it about 75.6° per
        // second, a circle of roughly 3.6 units radius at speed 4.76.
        Vector3 rotationVector = new Vector3(0, 90, 0);
        Quaternion quaterFrom = transform.rotation;
        Quaternion quaterTo = quaterFrom * Quaternion.Euler(rotationVector);
        transform.rotation = Quaternion.Slerp(quaterFrom, quaterTo, Time.deltaTime * _rotateSpeed);
    }
}
