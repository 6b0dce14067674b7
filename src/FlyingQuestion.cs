/*
 * Drifts a UI text element in a random direction through its anchored position, spinning it and
 * fading its alpha, and destroys it after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingQuestion : MonoBehaviour
{
    private Vector2 randomDirection;
    private float randomSpeed;
    private float randomRotation;
    private float fadeSpeed = 0.5f;

    void Start()
    {
        randomDirection = Random.insideUnitCircle.normalized;
        // Speed is in anchored-position units per second, not world units.
        randomSpeed = Random.Range(100f, 300f);
        randomRotation = Random.Range(-200f, 200f);
        Destroy(gameObject, 2f);
    }

    void Update()
    {
        // Components are looked up each frame; a missing Text only skips the fade.
        RectTransform rt = GetComponent<RectTransform>();
        rt.anchoredPosition += randomDirection * randomSpeed * Time.deltaTime;
        rt.Rotate(0, 0, randomRotation * Time.deltaTime);

        Text text = GetComponent<Text>();
        if (text != null)
        {
            Color c = text.color;
            // At 0.5 per second, a text that starts fully opaque reaches alpha 0 just as the
            // two-second Destroy fires.
            c.a -= fadeSpeed * Time.deltaTime;
            text.color = c;
        }
    }
}
