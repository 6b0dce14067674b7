using UnityEngine;

/// <summary>
/// Drifts a sprite to the right while it bobs and spins, and destroys it once it passes the right
/// screen edge or after 30 seconds.
/// </summary>
public class PetalMovement : MonoBehaviour
{
    public float speed = 2f;
    public float rotationSpeed = 50f;
    public float floatAmplitude = 0.2f;
    public float floatFrequency = 2f;
    
    private Camera mainCamera;
    private float rightBoundary;
    private float startY;
    
    void Start()
    {
        mainCamera = Camera.main;
        if (mainCamera != null)
        {
            // With no main camera, rightBoundary stays 0 and the petal is destroyed as soon as x
            // passes 1.
            rightBoundary = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
        }
        
        startY = transform.position.y;
        Destroy(gameObject, 30f);
    }
    
    void Update()
    {
        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime;
        // The bob is computed from global time, not from spawn time, so every petal with the same
        // frequency and amplitude moves up and down in step around its own startY.
        pos.y = startY + Mathf.Sin(Time.time * floatFrequency) * floatAmplitude;
        transform.position = pos;
        
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
        
        // The extra world unit lets the petal leave the screen fully before it is removed.
        if (transform.position.x > rightBoundary + 1f)
        {
            Destroy(gameObject);
        }
    }
}
