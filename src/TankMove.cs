using UnityEngine;

/// <summary>
/// Движение танка стрелками или WASD.
/// </summary>
public class TankMove : MonoBehaviour
{
    public float speed = 5f;

    void Update()
    {
        Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
        transform.Translate(direction * speed * Time.deltaTime, Space.World);
    }
}
