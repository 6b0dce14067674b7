using UnityEngine;

/// <summary>
/// Красная кнопка: по R уничтожает всех врагов на сцене.
/// </summary>
public class RedButton : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Through TakeDamage, so each enemy counts as a kill.
            foreach (Enemy enemy in FindObjectsOfType<Enemy>())
            {
                enemy.TakeDamage(enemy.health);
            }
            Debug.Log("Красная кнопка нажата!");
        }
    }
}
