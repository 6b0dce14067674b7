/*
 * Plays a one-off celebration: the camera background turns pink and a large number of petal
 * prefabs stream from the left screen edge. Spawning is spread over frames, and after
 * effectDuration the background is restored and any petals still alive are destroyed. Each petal
 * gets a PetalMovement component at spawn with a random speed and spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoseEffect : MonoBehaviour
{
    public GameObject petalPrefab;
    public int petalCount = 2000;
    public float effectDuration = 20f;
    
    private Camera mainCamera;
    private Color originalBackgroundColor;
    /// <summary>
    /// Keeps every spawned petal so StopRoseEffect can remove those still alive.
    /// </summary>
    private List<GameObject> activePetals = new List<GameObject>();
    
    void Start()
    {
        mainCamera = Camera.main;
        if (mainCamera != null)
        {
            // The background is captured once here, so StopRoseEffect restores the color the
            // camera had at Start.
            originalBackgroundColor = mainCamera.backgroundColor;
        }
    }
    
    public void StartRoseEffect()
    {
        if (AchievementsManager.Instance != null)
        {
            // The achievement check runs every time the effect starts, before any petals spawn.
            AchievementsManager.Instance.CheckAchievement_Romantic();
        }
        
        StartCoroutine(RoseEffectCoroutine());
    }
    
    IEnumerator RoseEffectCoroutine()
    {
        if (mainCamera != null)
        {
            mainCamera.backgroundColor = new Color(1f, 0.8f, 0.9f);
        }
        
        for (int i = 0; i < petalCount; i++)
        {
            SpawnPetal();
            
            // Yields one frame at i = 0, 100, 200 and so on, so the default 2000 petals spawn over
            // 20 frames instead of one.
            if (i % 100 == 0)
            {
                yield return null;
            }
        }
        
        yield return new WaitForSeconds(effectDuration);
        StopRoseEffect();
    }
    
    void SpawnPetal()
    {
        if (petalPrefab == null || mainCamera == null) return;
        
        // Screen point (0,0) converted to world space gives the left edge of the view.
        float spawnX = mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
        float spawnY = Random.Range(-3f, 3f);
        Vector3 spawnPos = new Vector3(spawnX, spawnY, 0f);
        
        GameObject petal = Instantiate(petalPrefab, spawnPos, Quaternion.identity);
        
        // Movement is added at runtime, so the prefab itself needs no PetalMovement.
        PetalMovement movement = petal.AddComponent<PetalMovement>();
        movement.speed = Random.Range(1f, 3f);
        movement.rotationSpeed = Random.Range(-100f, 100f);
        
        activePetals.Add(petal);
    }
    
    void StopRoseEffect()
    {
        if (mainCamera != null)
        {
            mainCamera.backgroundColor = originalBackgroundColor;
        }
        
        foreach (GameObject petal in activePetals)
        {
            // Petals that already destroyed themselves compare equal to null in Unity and are
            // skipped.
            if (petal != null)
            {
                Destroy(petal);
            }
        }
        
        activePetals.Clear();
    }
}
