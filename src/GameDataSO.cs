/*
 * Defines the asset that GameDataManager copies its starting values from when no save exists; it
 * is created through the Game Data > Initial Data menu. The field initializers set the defaults
 * for a new asset and match the fallbacks in LoadFromPlayerPrefs, so changes belong in both
 * places.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InitialGameData", menuName = "Game Data/Initial Data")]
public class GameDataSO : ScriptableObject
{
    [Header("プレイヤーの初期ステータス")]
    public int currentScore;
    public int clickPower = 10;
    public int autoClickPower;
    public float autoClickInterval = 1f;
    public int criticalRate;
    public float criticalMultiplier = 1.5f;

    [Header("アイテムの初期価格")]
    public int clickPowerUpPrice = 20;
    public int autoClickPowerUpPrice = 35;
    public int autoClickSpeedUpPrice = 150;
    public int criticalRateUpPrice = 500;
    public int timeSkipPrice = 1000;
    public int bigClickPowerUpPrice = 20000;
    public int bigAutoClickPowerUpPrice = 35000;
    public int criticalMultiplierUpPrice = 40000;
    /// <summary>
    /// One billion still fits in an int, whose maximum is 2,147,483,647.
    /// </summary>
    public int superUpgradePrice = 1000000000;

    [Header("アイテムの初期所持数")]
    public int clickPowerUpCount;
    public int autoClickPowerUpCount;
    public int autoClickSpeedUpCount;
    public int criticalRateUpCount;
    public int bigClickPowerUpCount;
    public int bigAutoClickPowerUpCount;
    public int criticalMultiplierUpCount;
    public int superUpgradeCount;
}
