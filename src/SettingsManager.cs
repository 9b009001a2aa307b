/*
 * Connects the settings screen to master volume and language. Start restores the saved volume,
 * stored as 0..1, onto a 0..100 slider and the sound manager. It also waits for Localization to
 * initialize before letting the toggles read or change the locale. The two toggles map to the
 * first and second available locales, and OnEnable resyncs them whenever the screen is shown
 * again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [Header("UI部品")]
    public Slider volumeSlider;
    public Toggle japaneseToggle;
    public Toggle englishToggle;

    private UIManager uiManager; // UIManagerへの参照
    /// <summary>
    /// This stays false until InitializationOperation completes. Until then, toggle syncing and
    /// language changes are skipped.
    /// </summary>
    private bool isLocaleReady = false;

    private void OnEnable()
    {
        // On the first enable this runs before Start, while isLocaleReady is still false, so it
        // does nothing. The coroutine performs the first sync instead.
        UpdateLanguageToggles();
    }

    void Start()
    {
        uiManager = FindObjectOfType<UIManager>(); // Start内でUIManagerを探す
        StartCoroutine(InitializeLocalization());
        // Defaults to 1.0 when nothing is saved. A stored 0.7 becomes 70 on the slider.
        float savedVolume = PlayerPrefs.GetFloat("MasterVolume", 1.0f);
        if (volumeSlider != null) { volumeSlider.value = savedVolume * 100f; }
        if (SoundManager.Instance != null) { SoundManager.Instance.SetMasterVolume(savedVolume); }
    }

    private System.Collections.IEnumerator InitializeLocalization()
    {
        yield return LocalizationSettings.InitializationOperation;
        isLocaleReady = true;
        UpdateLanguageToggles();
    }

    void UpdateLanguageToggles()
    {
        if (isLocaleReady && japaneseToggle != null && englishToggle != null)
        {
            // Listeners are detached while isOn is set, so syncing does not call back into
            // SetLanguage and change the locale. Removing them first also stops repeated calls
            // from stacking duplicate listeners.
            japaneseToggle.onValueChanged.RemoveListener(SetLanguageJapanese);
            englishToggle.onValueChanged.RemoveListener(SetLanguageEnglish);
            var locales = LocalizationSettings.AvailableLocales.Locales;
            // With fewer than two locales, the toggles keep their current state.
            if (locales.Count > 1)
            {
                var currentLocale = LocalizationSettings.SelectedLocale;
                japaneseToggle.isOn = (currentLocale == locales[0]);
                englishToggle.isOn = (currentLocale == locales[1]);
            }
            japaneseToggle.onValueChanged.AddListener(SetLanguageJapanese);
            englishToggle.onValueChanged.AddListener(SetLanguageEnglish);
        }
    }

    public void OnVolumeChanged(float value)
    {
        // Slider values run 0..100 and volume runs 0..1, so 70 becomes 0.7, which is both applied
        // and saved.
        float volumeValue = value / 100f;
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.SetMasterVolume(volumeValue);
        }
        PlayerPrefs.SetFloat("MasterVolume", volumeValue);
    }

    public void SetLanguageJapanese(bool isOn)
    {
        // A false value comes from the toggle switching off and is ignored. Only the toggle
        // switching on selects a locale.
        if (!isOn) return;
        var locales = LocalizationSettings.AvailableLocales.Locales;
        if (isLocaleReady && locales.Count > 0)
        {
            LocalizationSettings.SelectedLocale = locales[0];
        }
    }

    public void SetLanguageEnglish(bool isOn)
    {
        if (!isOn) return;
        var locales = LocalizationSettings.AvailableLocales.Locales;
        if (isLocaleReady && locales.Count > 1)
        {
            LocalizationSettings.SelectedLocale = locales[1];
        }
    }

    public void OnDeleteDataClicked()
    {
        if (uiManager != null)
        {
            uiManager.ResetSaveData(); // UIManagerの「データ消去」命令を呼び出す
        }
        else
        {
            Debug.LogError("UIManagerが見つかりません！");
        }
    }
}
