using UnityEngine;

/// <summary>
/// Кружок у кнопки выхода: летит в случайную сторону и исчезает через lifetime секунд.
/// </summary>
public class CircleMovement : MonoBehaviour
{
    public float speed = 1f;
    public float lifetime = 2f;

    private Vector2 direction;

    void Start()
    {
        direction = Random.insideUnitCircle.normalized;
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        transform.position += (Vector3)(direction * speed * Time.deltaTime);
    }
}
