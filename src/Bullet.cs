/*
 * Flies along its up axis at speed units a second and is destroyed after lifetime seconds. On
 * touching an Enemy it deals 1 damage and is destroyed; other contacts are ignored.
 */
using UnityEngine;

/// <summary>
/// Пуля танка: летит вперёд и наносит врагу 1 урона.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 10f;
    public float lifetime = 3f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        transform.position += transform.up * speed * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.TakeDamage(1);
            Destroy(gameObject);
        }
    }
}
