/*
 * Finds the PlayerHP once in Start and moves toward it at speed units a second, staying put if
 * there is none. While touching the player it calls TakeDamage. When health reaches zero, the
 * enemy adds one kill to GameStats and is destroyed.
 */
using UnityEngine;

/// <summary>
/// Враг: едет к игроку и ранит его при касании.
/// </summary>
public class Enemy : MonoBehaviour
{
    public int health = 3;
    public float speed = 1f;

    private Transform target;

    void Start()
    {
        PlayerHP player = FindObjectOfType<PlayerHP>();
        if (player != null)
        {
            target = player.transform;
        }
    }

    void Update()
    {
        if (target != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
    }

    // PlayerHP's invulnerability spaces the hits while the two keep touching.
    void OnTriggerStay2D(Collider2D other)
    {
        PlayerHP player = other.GetComponent<PlayerHP>();
        if (player != null)
        {
            player.TakeDamage();
        }
    }

    public void TakeDamage(int damage)
    {
        // Destroy waits until the end of the frame, so a second hit in the same frame returns here
        // instead of counting another kill.
        if (health <= 0) return;

        health -= damage;
        if (health <= 0)
        {
            if (GameStats.Instance != null)
            {
                GameStats.Instance.killCount++;
            }
            Debug.Log("Враг уничтожен!");
            Destroy(gameObject);
        }
    }
}
