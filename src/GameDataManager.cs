/*
 * Keeps the player's progress in one scene-surviving object and stores it in PlayerPrefs. Awake
 * keeps the first instance and fills its fields from a save if one exists, otherwise from the
 * initialData asset; later copies destroy themselves. Saves happen on a timer, on focus loss,
 * after unlocks and gambles, and on request; only automatic saves flash the indicator. The score
 * gamble halves or doubles the score, fades a result image in and out, refreshes CountUP and
 * saves. Deleting save data removes every known key, reloads defaults and reloads the active
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// LoadData overwrites isUnlocked in both of its branches, so a value set in the inspector does not
/// carry into play.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public string characterName;
    public int unlockScore;
    public Sprite characterSprite;
    public Sprite evolutionSprite;
    public bool isUnlocked = false;
    [Header("ボタン内レイアウト調整")]
    public Vector2 positionOffset;
    public float scale = 1f;
}

public class GameDataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; other scripts read it and null-check it before use.
    /// </summary>
    public static GameDataManager Instance;

    [Header("初期データファイル")]
    public GameDataSO initialData;

    public List<CharacterData> characterDatabase = new List<CharacterData>();

    [Header("バージョン設定")]
    public bool isTrialVersion = true;
    /// <summary>
    /// Together with isTrialVersion this blocks UnlockCharacter. It is never written to
    /// PlayerPrefs, so it starts false on each launch.
    /// </summary>
    [HideInInspector] public bool hasReachedTrialLimit = false;

    public GameObject autoSaveIndicator;
    [Header("オートセーブ設定")]
    public float autoSaveInterval = 60f;
    public bool isAutoSaveEnabled;
    /// <summary>
    /// Realtime seconds the result image stays fully shown between a 0.2 s fade-in and a 0.3 s
    /// fade-out, so 1.5 gives about 2 s in total.
    /// </summary>
    public float resultDisplayDuration = 1.5f;

    [Header("ギャンブル演出")]
    public GameObject winImageObject;
    public GameObject loseImageObject;

    [Header("プレイヤーのステータス")]
    public int currentScore;
    public int clickPower;
    public int autoClickPower;
    public float autoClickInterval;
    public int criticalRate;
    public float criticalMultiplier;
    /// <summary>
    /// Divides the gamble button's wait time. It is saved and loaded, but a fresh start sets it to
    /// 1 rather than taking it from the asset.
    /// </summary>
    public float buttonSpawnRateMultiplier = 1f;

    [Header("アイテムの価格")]
    public int clickPowerUpPrice;
    public int autoClickPowerUpPrice;
    public int autoClickSpeedUpPrice;
    public int criticalRateUpPrice;
    public int timeSkipPrice;
    public int bigClickPowerUpPrice;
    public int bigAutoClickPowerUpPrice;
    public int criticalMultiplierUpPrice;
    public int superUpgradePrice;

    [Header("アイテムの所持数")]
    public int clickPowerUpCount;
    public int autoClickPowerUpCount;
    public int autoClickSpeedUpCount;
    public int criticalRateUpCount;
    public int bigClickPowerUpCount;
    public int bigAutoClickPowerUpCount;
    public int criticalMultiplierUpCount;
    public int superUpgradeCount;

    [Header("アイテムの所持数上限")]
    public int clickPowerUpMaxCount = 9999;
    public int autoClickPowerUpMaxCount = 9999;
    public int autoClickSpeedUpMaxCount = 235;
    public int criticalRateUpMaxCount = 100;
    public int bigClickPowerUpMaxCount = 999;
    public int bigAutoClickPowerUpMaxCount = 999;
    public int criticalMultiplierUpMaxCount = 99;
    public int superUpgradeMaxCount = 1;

    /// <summary>
    /// Kept so that a new autosave can restart the 2-second indicator instead of running a second
    /// one alongside it.
    /// </summary>
    private Coroutine saveIndicatorCoroutine;
    private Coroutine autoSaveCoroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Loading in Awake makes the values ready before the scene's Start methods run and
            // read them.
            LoadData();
        }
        else if (Instance != this)
        {
            // A copy arriving with a reloaded scene removes itself, so the surviving instance
            // keeps its in-memory values.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (autoSaveIndicator != null)
        {
            autoSaveIndicator.SetActive(false);
        }
        // isAutoSaveEnabled was already set by LoadData in Awake.
        if (isAutoSaveEnabled)
        {
            autoSaveCoroutine = StartCoroutine(AutoSaveRoutine());
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus, for example when the app is sent to the background, saves the game if
        // autosave is on.
        if (!hasFocus && isAutoSaveEnabled)
        {
            AutoSave();
        }
    }

    public void SetAutoSave(bool isEnabled)
    {
        isAutoSaveEnabled = isEnabled;
        // Written right away, but not flushed to disk until the next PlayerPrefs.Save.
        PlayerPrefs.SetInt("IsAutoSaveEnabled", isEnabled ? 1 : 0);
        // Stopping the old timer first keeps a repeated call from running two autosave loops.
        if (autoSaveCoroutine != null) StopCoroutine(autoSaveCoroutine);
        if (isAutoSaveEnabled)
        {
            autoSaveCoroutine = StartCoroutine(AutoSaveRoutine());
        }
        Debug.Log("オートセーブ設定を " + isEnabled + " に変更しました。");
    }

    private IEnumerator AutoSaveRoutine()
    {
        while (true)
        {
            // Waits before saving, so the first autosave comes one full interval after the loop
            // starts.
            yield return new WaitForSeconds(autoSaveInterval);
            AutoSave();
        }
    }

    private IEnumerator ShowSaveIndicator()
    {
        if (autoSaveIndicator != null)
        {
            autoSaveIndicator.SetActive(true);
            yield return new WaitForSeconds(2f);
            autoSaveIndicator.SetActive(false);
        }
    }

    public void ManualSave()
    {
        SaveData(false);
        Debug.Log("手動でセーブしました。");
    }

    public void AutoSave()
    {
        SaveData(true);
        Debug.Log("オートセーブしました。");
    }

    private void SaveData(bool showIndicator)
    {
        // If the indicator is already showing, the old routine is stopped and a new one shows it
        // for a fresh 2 seconds.
        if (showIndicator && autoSaveIndicator != null)
        {
            if (saveIndicatorCoroutine != null) StopCoroutine(saveIndicatorCoroutine);
            saveIndicatorCoroutine = StartCoroutine(ShowSaveIndicator());
        }

        PlayerPrefs.SetInt("IsAutoSaveEnabled", isAutoSaveEnabled ? 1 : 0);
        PlayerPrefs.SetInt("CurrentScore", currentScore);
        PlayerPrefs.SetInt("ClickPower", clickPower);
        PlayerPrefs.SetInt("AutoClickPower", autoClickPower);
        PlayerPrefs.SetFloat("AutoClickInterval", autoClickInterval);
        PlayerPrefs.SetInt("CriticalRate", criticalRate);
        PlayerPrefs.SetFloat("CriticalMultiplier", criticalMultiplier);
        PlayerPrefs.SetFloat("ButtonSpawnRateMultiplier", buttonSpawnRateMultiplier);
        PlayerPrefs.SetInt("ClickPowerUpPrice", clickPowerUpPrice);
        PlayerPrefs.SetInt("AutoClickPowerUpPrice", autoClickPowerUpPrice);
        PlayerPrefs.SetInt("AutoClickSpeedUpPrice", autoClickSpeedUpPrice);
        PlayerPrefs.SetInt("CriticalRateUpPrice", criticalRateUpPrice);
        PlayerPrefs.SetInt("TimeSkipPrice", timeSkipPrice);
        PlayerPrefs.SetInt("BigClickPowerUpPrice", bigClickPowerUpPrice);
        PlayerPrefs.SetInt("BigAutoClickPowerUpPrice", bigAutoClickPowerUpPrice);
        PlayerPrefs.SetInt("SuperUpgradePrice", superUpgradePrice);
        PlayerPrefs.SetInt("CriticalMultiplierUpPrice", criticalMultiplierUpPrice);
        PlayerPrefs.SetInt("ClickPowerUpCount", clickPowerUpCount);
        PlayerPrefs.SetInt("AutoClickPowerUpCount", autoClickPowerUpCount);
        PlayerPrefs.SetInt("AutoClickSpeedUpCount", autoClickSpeedUpCount);
        PlayerPrefs.SetInt("CriticalRateUpCount", criticalRateUpCount);
        PlayerPrefs.SetInt("BigClickPowerUpCount", bigClickPowerUpCount);
        PlayerPrefs.SetInt("BigAutoClickPowerUpCount", bigAutoClickPowerUpCount);
        PlayerPrefs.SetInt("SuperUpgradeCount", superUpgradeCount);
        PlayerPrefs.SetInt("CriticalMultiplierUpCount", criticalMultiplierUpCount);

        // Each key is built from the character's name, so renaming a character leaves its old key
        // behind and loads the new name with its default. Two characters with the same name share
        // one key.
        foreach (var character in characterDatabase)
        {
            PlayerPrefs.SetInt("Character_" + character.characterName + "_Unlocked", character.isUnlocked ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    public void LoadData()
    {
        // The CurrentScore key alone decides whether a save exists.
        if (PlayerPrefs.HasKey("CurrentScore"))
        {
            Debug.Log("セーブデータを読み込みます。");
            LoadFromPlayerPrefs();
        }
        else
        {
            Debug.Log("初期データから読み込みます。");
            LoadFromInitialData();
        }
    }

    private void LoadFromInitialData()
    {
        // Needs initialData to be assigned. Autosave is always turned on for a fresh start.
        isAutoSaveEnabled = true;
        currentScore = initialData.currentScore;
        clickPower = initialData.clickPower;
        autoClickPower = initialData.autoClickPower;
        autoClickInterval = initialData.autoClickInterval;
        criticalRate = initialData.criticalRate;
        criticalMultiplier = initialData.criticalMultiplier;
        buttonSpawnRateMultiplier = 1f;
        clickPowerUpPrice = initialData.clickPowerUpPrice;
        autoClickPowerUpPrice = initialData.autoClickPowerUpPrice;
        autoClickSpeedUpPrice = initialData.autoClickSpeedUpPrice;
        criticalRateUpPrice = initialData.criticalRateUpPrice;
        timeSkipPrice = initialData.timeSkipPrice;
        bigClickPowerUpPrice = initialData.bigClickPowerUpPrice;
        bigAutoClickPowerUpPrice = initialData.bigAutoClickPowerUpPrice;
        criticalMultiplierUpPrice = initialData.criticalMultiplierUpPrice;
        superUpgradePrice = initialData.superUpgradePrice;
        clickPowerUpCount = initialData.clickPowerUpCount;
        autoClickPowerUpCount = initialData.autoClickPowerUpCount;
        autoClickSpeedUpCount = initialData.autoClickSpeedUpCount;
        criticalRateUpCount = initialData.criticalRateUpCount;
        bigClickPowerUpCount = initialData.bigClickPowerUpCount;
        bigAutoClickPowerUpCount = initialData.bigAutoClickPowerUpCount;
        criticalMultiplierUpCount = initialData.criticalMultiplierUpCount;
        superUpgradeCount = initialData.superUpgradeCount;

        foreach (var character in characterDatabase)
        {
            // Only the character named "Original" starts unlocked; every other character starts
            // locked.
            if (character.characterName == "Original")
            {
                character.isUnlocked = true;
            }
            else
            {
                character.isUnlocked = false;
            }
        }
    }

    private void LoadFromPlayerPrefs()
    {
        // These fallbacks match GameDataSO's initializers. They only apply when CurrentScore
        // exists but a particular key is missing.
        isAutoSaveEnabled = PlayerPrefs.GetInt("IsAutoSaveEnabled", 1) == 1;
        currentScore = PlayerPrefs.GetInt("CurrentScore", 0);
        clickPower = PlayerPrefs.GetInt("ClickPower", 10);
        autoClickPower = PlayerPrefs.GetInt("AutoClickPower", 0);
        autoClickInterval = PlayerPrefs.GetFloat("AutoClickInterval", 1f);
        criticalRate = PlayerPrefs.GetInt("CriticalRate", 0);
        criticalMultiplier = PlayerPrefs.GetFloat("CriticalMultiplier", 1.5f);
        buttonSpawnRateMultiplier = PlayerPrefs.GetFloat("ButtonSpawnRateMultiplier", 1f);

        clickPowerUpPrice = PlayerPrefs.GetInt("ClickPowerUpPrice", 20);
        autoClickPowerUpPrice = PlayerPrefs.GetInt("AutoClickPowerUpPrice", 35);
        autoClickSpeedUpPrice = PlayerPrefs.GetInt("AutoClickSpeedUpPrice", 150);
        criticalRateUpPrice = PlayerPrefs.GetInt("CriticalRateUpPrice", 500);
        timeSkipPrice = PlayerPrefs.GetInt("TimeSkipPrice", 1000);
        bigClickPowerUpPrice = PlayerPrefs.GetInt("BigClickPowerUpPrice", 20000);
        bigAutoClickPowerUpPrice = PlayerPrefs.GetInt("BigAutoClickPowerUpPrice", 35000);
        criticalMultiplierUpPrice = PlayerPrefs.GetInt("CriticalMultiplierUpPrice", 40000);
        superUpgradePrice = PlayerPrefs.GetInt("SuperUpgradePrice", 1000000000);

        clickPowerUpCount = PlayerPrefs.GetInt("ClickPowerUpCount", 0);
        autoClickPowerUpCount = PlayerPrefs.GetInt("AutoClickPowerUpCount", 0);
        autoClickSpeedUpCount = PlayerPrefs.GetInt("AutoClickSpeedUpCount", 0);
        criticalRateUpCount = PlayerPrefs.GetInt("CriticalRateUpCount", 0);
        bigClickPowerUpCount = PlayerPrefs.GetInt("BigClickPowerUpCount", 0);
        bigAutoClickPowerUpCount = PlayerPrefs.GetInt("BigAutoClickPowerUpCount", 0);
        superUpgradeCount = PlayerPrefs.GetInt("SuperUpgradeCount", 0);
        criticalMultiplierUpCount = PlayerPrefs.GetInt("CriticalMultiplierUpCount", 0);

        foreach (var character in characterDatabase)
        {
            // A missing key gives unlocked for "Original" and locked for everyone else, matching
            // the fresh-start rule.
            character.isUnlocked = PlayerPrefs.GetInt("Character_" + character.characterName + "_Unlocked", (character.characterName == "Original" ? 1 : 0)) == 1;
        }
    }

    public void DeleteAllSaveData()
    {
        // Must list every key that SaveData writes; a saved field left out here would survive a
        // delete.
        List<string> keysToDelete = new List<string>
        {
            "IsAutoSaveEnabled", "CurrentScore", "ClickPower", "AutoClickPower", "AutoClickInterval",
            "CriticalRate", "CriticalMultiplier", "ButtonSpawnRateMultiplier", "ClickPowerUpPrice",
            "AutoClickPowerUpPrice", "AutoClickSpeedUpPrice", "CriticalRateUpPrice", "TimeSkipPrice",
            "BigClickPowerUpPrice", "BigAutoClickPowerUpPrice", "SuperUpgradePrice",
            "CriticalMultiplierUpPrice", "ClickPowerUpCount", "AutoClickPowerUpCount",
            "AutoClickSpeedUpCount", "CriticalRateUpCount", "BigClickPowerUpCount",
            "BigAutoClickPowerUpCount", "SuperUpgradeCount", "CriticalMultiplierUpCount"
        };

        // Only names currently in the database are removed, so keys for characters taken out of
        // the list remain.
        foreach (var character in characterDatabase)
        {
            keysToDelete.Add("Character_" + character.characterName + "_Unlocked");
        }

        foreach (var key in keysToDelete)
        {
            PlayerPrefs.DeleteKey(key);
        }
        PlayerPrefs.Save();
        // With CurrentScore deleted, the following LoadData takes the initial-data branch, which
        // also turns autosave back on.
        Debug.Log("全セーブデータを削除しました。");

        // This singleton survives the reload, so its in-memory values are reset from the initial
        // data first; the reloaded scene then reads them.
        LoadData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void UnlockCharacter(string characterNameToUnlock)
    {
        if (isTrialVersion && hasReachedTrialLimit) return;
        // Find returns the first match or null, so an unknown name does nothing.
        CharacterData character = characterDatabase.Find(c => c.characterName == characterNameToUnlock);
        if (character != null && !character.isUnlocked)
        {
            character.isUnlocked = true;
            // Saves immediately without the indicator, since ManualSave passes false.
            ManualSave();
        }
    }

    public bool IsCharacterUnlocked(string characterNameToCheck)
    {
        CharacterData character = characterDatabase.Find(c => c.characterName == characterNameToCheck);
        return character != null && character.isUnlocked;
    }

    public void PerformScoreGamble()
    {
        // Below 10 points the gamble counts as a loss on screen, but the score is left unchanged
        // and nothing is saved.
        if (currentScore < 10)
        {
            Debug.Log("スコアが少なすぎるためギャンブルできませんでした。");
            StartCoroutine(ShowResultImage(loseImageObject));
            return;
        }

        // Random.Range with ints excludes the upper bound, so this is 0 or 1, an even 50/50 split.
        if (Random.Range(0, 2) == 0)
        {
            // Integer division rounds down: 15 becomes 7.
            currentScore /= 2;
            Debug.Log("ギャンブル失敗！スコアが半分に...");
            StartCoroutine(ShowResultImage(loseImageObject));
        }
        else
        {
            // Doubling is done in long and capped: 1,500,000,000 gives 3,000,000,000, which is
            // clamped to 2,147,483,647 instead of wrapping negative.
            currentScore = (int)System.Math.Min((long)currentScore * 2, int.MaxValue);
            Debug.Log("ギャンブル成功！スコアが2倍に！");
            StartCoroutine(ShowResultImage(winImageObject));
        }

        // スコア表示を強制更新
        CountUP counter = FindObjectOfType<CountUP>();
        if (counter != null)
        {
            counter.ForceScoreUpdate();
        }

        ManualSave();
    }

    /// <summary>
    /// Adds a CanvasGroup if the image has none, then fades alpha 0→1 over 0.2 s, holds, and fades
    /// 1→0 over 0.3 s. Unscaled and realtime timing keep it running even when Time.timeScale is 0.
    /// </summary>
    private IEnumerator ShowResultImage(GameObject imageToShow)
    {
        if (imageToShow == null) yield break;
        CanvasGroup canvasGroup = imageToShow.GetComponent<CanvasGroup>();
        if (canvasGroup == null) { canvasGroup = imageToShow.AddComponent<CanvasGroup>(); }
        canvasGroup.alpha = 0f;
        imageToShow.SetActive(true);
        float fadeInDuration = 0.2f;
        float timer = 0f;
        while (timer < fadeInDuration)
        {
            // Linear fade: at timer 0.1 of 0.2 the alpha is 0.5. The value is set to 1 after the
            // loop, because the last frame stops just short of it.
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, timer / fadeInDuration);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        canvasGroup.alpha = 1f;
        yield return new WaitForSecondsRealtime(resultDisplayDuration);
        float fadeOutDuration = 0.3f;
        timer = 0f;
        while (timer < fadeOutDuration)
        {
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, timer / fadeOutDuration);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        canvasGroup.alpha = 0f;
        imageToShow.SetActive(false);
    }
}
