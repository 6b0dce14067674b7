/*
 * Flies a spawned fragment in a random world direction at 2–8 units per second, spinning it up to
 * 200 degrees per second either way. It is destroyed after 1.5 seconds, so it travels between 3
 * and 12 units.
 */
using UnityEngine;

public class ExplosionPiece : MonoBehaviour
{
    private Vector2 randomDirection;
    private float randomSpeed;
    private float randomRotation;

    void Start()
    {
        randomDirection = Random.insideUnitCircle.normalized;
        randomSpeed = Random.Range(2f, 8f);
        randomRotation = Random.Range(-200f, 200f);
        Destroy(gameObject, 1.5f);
    }

    void Update()
    {
        transform.Translate(randomDirection * randomSpeed * Time.deltaTime, Space.World);
        transform.Rotate(0, 0, randomRotation * Time.deltaTime);
    }
}
