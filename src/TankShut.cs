/*
 * When Space goes down, copies bulletPrefab at the tank, or twice, offset sideways by
 * barrelOffset, when hasDoubleBarrel is set; each copy takes the tank's rotation and bulletSpeed.
 */
using UnityEngine;

/// <summary>
/// Стрельба танка по пробелу.
/// </summary>
public class TankShut : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float bulletSpeed = 10f;
    public bool hasDoubleBarrel = false;
    public float barrelOffset = 0.2f;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (hasDoubleBarrel)
            {
                // Two barrels side by side, across the tank's heading.
                Vector3 side = new Vector3(transform.up.y, -transform.up.x, 0) * barrelOffset;
                // With up (0, 1) and offset 0.2, side is (0.2, 0): shots leave 0.2 right and left
                // of centre.
                Fire(transform.position + side);
                Fire(transform.position - side);
            }
            else
            {
                Fire(transform.position);
            }
        }
    }

    void Fire(Vector3 position)
    {
        GameObject bullet = Instantiate(bulletPrefab, position, transform.rotation);
        bullet.GetComponent<Bullet>().speed = bulletSpeed;
    }
}
