/*
 * Reads the bonus flags from a DailyBonusSystem found in the scene and applies each active one to
 * the tank's movement, shooting, health and RedButton components on the same object.
 * ApplyAllUpgrades adds to the current values rather than setting them, so each call with a flag
 * set raises them again.
 */
using UnityEngine;

/// <summary>
/// Применяет улучшения игрока из системы бонусов.
/// </summary>
public class PlayerUpgrades : MonoBehaviour
{
    private DailyBonusSystem bonusSystem;
    private TankMove tankMove;
    private TankShut tankShoot;
    private PlayerHP playerHP;
    
    void Start()
    {
        bonusSystem = FindObjectOfType<DailyBonusSystem>();
        tankMove = GetComponent<TankMove>();
        tankShoot = GetComponent<TankShut>();
        playerHP = GetComponent<PlayerHP>();
        
        ApplyAllUpgrades();
    }
    
    public void ApplyAllUpgrades()
    {
        // With no DailyBonusSystem found at Start, nothing is applied and only a warning is
        // logged.
        if (bonusSystem == null)
        {
            Debug.LogWarning("DailyBonusSystem не найден!");
            return;
        }
        
        if (bonusSystem.hasImprovedTracks)
        {
            if (tankMove != null)
            {
                // Improved tracks add 3 to move speed and 5 to bullet speed, e.g. speed 5 becomes
                // 8.
                tankMove.speed += 3f;
                Debug.Log($"Скорость танка увеличена до {tankMove.speed}");
            }
            if (tankShoot != null)
            {
                tankShoot.bulletSpeed += 5f;
                Debug.Log($"Скорость пули увеличена до {tankShoot.bulletSpeed}");
            }
        }
        
        if (bonusSystem.hasReinforcedArmor)
        {
            if (playerHP != null)
            {
                // Raises the maximum by 5, refills health to it and redraws the bar, e.g. 3
                // becomes 8 at full health.
                playerHP.maxHealth += 5;
                playerHP.currentHealth = playerHP.maxHealth;
                playerHP.UpdateHealthBar();
                Debug.Log($"HP увеличено до {playerHP.maxHealth}");
            }
        }
        
        if (bonusSystem.hasDoubleBarrel)
        {
            if (tankShoot != null)
            {
                tankShoot.hasDoubleBarrel = true;
                Debug.Log("Минное поле активировано!");
            }
        }
        
        if (bonusSystem.hasRedButton)
        {
            // Reuses an existing RedButton or adds one, then enables it in case it was disabled.
            RedButton redButtonComponent = GetComponent<RedButton>();
            if (redButtonComponent == null)
            {
                redButtonComponent = gameObject.AddComponent<RedButton>();
            }
            redButtonComponent.enabled = true;
            Debug.Log("Красная кнопка активирована!");
        }
    }
}
