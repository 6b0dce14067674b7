/*
 * Serializable snapshot of one saved game: the player's position and stats, enemy positions and
 * health, owned upgrades, play time, a screenshot as raw bytes and the save time as text.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Positions are stored as separate float components, and each enemy's position is split across
    /// three float arrays.
    /// </summary>
    public float playerX, playerY, playerZ;
    public float[] enemyPositionsX, enemyPositionsY, enemyPositionsZ;
    public int[] enemyHealths;
    public int playerHealth;
    public int playerKills;
    public int playerSkinIndex;
    public bool hasDoubleBarrel;
    public bool hasImprovedTracks;
    public bool hasReinforcedArmor;
    public bool hasRedButton;
    public float playTime;
    public byte[] screenshotBytes;
    public string saveTime;
}
