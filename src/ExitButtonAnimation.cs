/*
 * Spawns circles from a set point at a fixed interval while the pointer hovers over this UI
 * element, and stops when it leaves. Entering starts one coroutine guarded by isSpawning, and
 * leaving clears the flag and stops it. Each circle gets a CircleMovement with the configured
 * speed and lifetime.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ExitButtonAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject circlePrefab;
    public float spawnInterval = 0.5f;
    public Transform spawnPoint;
    public float circleLifetime = 2f;
    public float circleSpeed = 1f;

    private bool isSpawning = false;
    private Coroutine spawnCoroutine;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The flag keeps a second enter event from starting a parallel spawner.
        if (!isSpawning)
        {
            isSpawning = true;
            spawnCoroutine = StartCoroutine(SpawnCircles());
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isSpawning)
        {
            isSpawning = false;
            if (spawnCoroutine != null)
            {
                StopCoroutine(spawnCoroutine);
            }
        }
    }

    void OnDisable()
    {
        // Disabling the object stops the coroutine, so the next hover must be able to start it again.
        isSpawning = false;
    }

    private System.Collections.IEnumerator SpawnCircles()
    {
        // The first circle appears at once on enter; with the 0.5 s default, a one-second hover
        // makes two or three.
        while (isSpawning)
        {
            GameObject circle = Instantiate(circlePrefab, spawnPoint.position, Quaternion.identity);
            CircleMovement movement = circle.AddComponent<CircleMovement>();
            movement.speed = circleSpeed;
            movement.lifetime = circleLifetime;
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
