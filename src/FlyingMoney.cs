/*
 * Moves an object along an arc from a start point to an end point over a set duration, spinning it
 * on the way, then destroys it. Motion starts only when Initialize is called.
 */
using UnityEngine;
using System.Collections;

public class FlyingMoney : MonoBehaviour
{
    public float duration = 1.5f;      // 1–2 секунды
    private float arcHeight = 2f;

    private Vector3 startPoint;
    private Vector3 endPoint;
    private float timer;

    public void Initialize(Vector3 start, Vector3 end)
    {
        startPoint = start;
        endPoint = end;
        // Each coin gets its own arc height.
        arcHeight = Random.Range(1.5f, 3f); // лёгкая вариативность дуги
        StartCoroutine(MoveCoroutine());
    }

    private IEnumerator MoveCoroutine()
    {
        timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Mathf.Lerp clamps t, while the sine bump peaks at t = 0.5; for example, start and
            // end y of 0 with height 2 put the coin 2 units up halfway.
            float t = timer / duration;

            float x = Mathf.Lerp(startPoint.x, endPoint.x, t);
            float y = Mathf.Lerp(startPoint.y, endPoint.y, t) + arcHeight * Mathf.Sin(t * Mathf.PI);
            transform.position = new Vector3(x, y, 0);
            // At 360 degrees per second, a 1.5 s flight turns the coin one and a half times.
            transform.Rotate(0, 0, 360 * Time.deltaTime);

            yield return null;
        }
        Destroy(gameObject);
    }
}
