/*
 * Runs a scene's popup panels, confirmation dialog, trial-end panel and fever countdown, and also
 * plays button sounds and loads scenes. blockerPanel is shown when a popup or the confirmation
 * opens, and the close and cancel paths hide it. A reset goes through ShowConfirmation, which
 * stores an action, and then OnYesButton, which runs that action and reloads the active scene,
 * first showing a 3 second completion panel if one is assigned. Fever runs as a coroutine that
 * sets isFever and currentMultiplier and counts down only while no popup is open. Opening and
 * closing panels share one scale coroutine, which is tracked in panelAnimation.
 */
using System.Collections.Generic;
using UnityEngine.Localization.Components;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;

public class UIManager : MonoBehaviour
{
    [Header("管理するパネル")]
    public List<GameObject> popupPanels; // 開閉するすべてのパネル
    public GameObject confirmationPanel; // 確認画面パネル
    public GameObject deleteCompletePanel; // 削除完了画面パネル
    public GameObject blockerPanel;      // 背景をブロックするパネル
    public GameObject trialEndPanel;     // 体験版が終了しましたパネル
    public GameObject trialEndBlocker;

    [Header("フィーバー関連")]
    public TextMeshProUGUI feverCountdownText; // カウントダウン表示用テキスト
    /// <summary>
    /// These fever fields are hidden from the Inspector but are public, so code outside this class
    /// can read them; FeverRoutine alone sets them.
    /// </summary>
    [HideInInspector] public bool isFever = false;
    [HideInInspector] public float feverTimeRemaining = 0f;
    [HideInInspector] public int currentMultiplier = 1;

    [Header("効果音")]
    public AudioClip generalButtonClickSound;      // すべてのボタンクリック音
    public AudioClip deleteCompleteSound;         // 削除完了時の音

    private AudioSource audioSource;
    /// <summary>
    /// ShowConfirmation sets this and OnYesButton runs it. It is never cleared, so it stays set
    /// after it runs.
    /// </summary>
    private UnityAction yesAction;
    /// <summary>
    /// Holds the most recent scale coroutine so that OpenPanel can stop a running animation before
    /// starting a new one.
    /// </summary>
    private Coroutine panelAnimation;

    void Awake()
    {
        // このスクリプトが付いているオブジェクトのAudioSourceを取得
        audioSource = GetComponent<AudioSource>();
        // Adding a source when none exists means the sound methods only need to check their clips.
        if (audioSource == null)
        {
            // もしなければ、新しく追加する
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// ボタンクリック音を再生する汎用メソッド
    /// </summary>
    public void PlayButtonClickSound()
    {
        if (audioSource != null && generalButtonClickSound != null)
        {
            audioSource.PlayOneShot(generalButtonClickSound);
        }
    }

    /// <summary>
    /// 確認画面を表示する
    /// </summary>
    public void ShowConfirmation(UnityAction onYes)
    {
        // This replaces any earlier action. If onYes is null, Yes still closes the dialog and
        // reloads the scene, but runs nothing.
        yesAction = onYes;
        if (blockerPanel != null)
        {
            blockerPanel.SetActive(true);
        }
        if (confirmationPanel != null)
        {
            confirmationPanel.SetActive(true);
        }
    }

    /// <summary>
    /// 確認画面の「はい」ボタン
    /// </summary>
    public void OnYesButton()
    {
        // GameObject.Find returns only active objects, so the settings panel is hidden here only
        // if it is currently open.
        GameObject settingsPanel = GameObject.Find("SettingsPanel");
        if (settingsPanel != null)
        {
            settingsPanel.SetActive(false);
        }

        // The action runs before any reload, so its effects, such as deleted save data, are
        // already in place when the scene loads again.
        yesAction?.Invoke();

        if (confirmationPanel != null)
        {
            confirmationPanel.SetActive(false);
        }
        // When a completion panel is assigned, the coroutine delays the reload and hides
        // blockerPanel first. Without one, the scene reloads immediately.
        if (deleteCompletePanel != null)
        {
            StartCoroutine(ShowCompletePanelAndReload());
            return;
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// 確認画面の「いいえ」ボタン
    /// </summary>
    public void OnNoButton()
    {
        if (confirmationPanel != null)
        {
            confirmationPanel.SetActive(false);
        }
        if (blockerPanel != null)
        {
            blockerPanel.SetActive(false);
        }
        PlayButtonClickSound();
    }

    /// <summary>
    /// 他のポップアップを開く前に確認画面だけを閉じます
    /// </summary>
    public void CloseConfirmationPanelOnly()
    {
        if (confirmationPanel != null)
        {
            confirmationPanel.SetActive(false);
        }
        PlayButtonClickSound();
    }

    /// <summary>
    /// パネルを開く
    /// </summary>
    public void OpenPanel(GameObject panelToOpen)
    {
        PlayButtonClickSound();
        if (blockerPanel != null) blockerPanel.SetActive(true);

        // まず、すべてのパネルを無条件で閉じる（瞬時に）
        foreach (GameObject panel in popupPanels)
        {
            if (panel != null) panel.SetActive(false);
        }
        if (confirmationPanel != null) confirmationPanel.SetActive(false);
        if (deleteCompletePanel != null) deleteCompletePanel.SetActive(false);
        if (trialEndPanel != null) trialEndPanel.SetActive(false);

        // 開きたいパネルがあれば、拡大の表示アニメーションを呼び出す
        if (panelToOpen != null)
        {
            // The panel grows from 90% to full size over 0.1 seconds; AnimatePanelScale also
            // activates it.
            // A close animation still running is stopped first, so it cannot hide the reopened panel.
            if (panelAnimation != null) StopCoroutine(panelAnimation);
            panelAnimation = StartCoroutine(AnimatePanelScale(panelToOpen, Vector3.one * 0.9f, Vector3.one, 0.1f));

            // Only panels with a PageSwitcher are reset to their default page each time they open.
            PageSwitcher switcher = panelToOpen.GetComponent<PageSwitcher>();
            if (switcher != null)
            {
                switcher.ShowDefaultPage();
            }

            // FindObjectOfType searches the scene on every open. Thumbnails are rebuilt only when
            // the opened panel is the gallery's own panel, and the large viewer is hidden so the
            // gallery opens without an enlarged image.
            PopupGalleryManager galleryManager = FindObjectOfType<PopupGalleryManager>();
            if (galleryManager != null && panelToOpen == galleryManager.galleryPanel)
            {
                galleryManager.GenerateThumbnails();
                galleryManager.largeImageViewer.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses trialEndBlocker instead of blockerPanel and plays no sound; CloseTrialEndPanel hides
    /// both again.
    /// </summary>
    public void ShowTrialEndPanel()
    {
        // パネルが非アクティブ（表示されていない状態）の場合にのみ表示する
        if (trialEndPanel != null && !trialEndPanel.activeInHierarchy)
        {
            // ★★★ 1. まずブロッカーパネルをアクティブにする
            if (trialEndBlocker != null)
            {
                trialEndBlocker.SetActive(true);
            }

            // ★★★ 2. 次に「体験版終了パネル」をアクティブにする
            trialEndPanel.SetActive(true);
        }
    }

    /// <summary>
    /// 「体験版が終了しました」パネルの「戻る」ボタンから呼び出される
    /// </summary>
    public void CloseTrialEndPanel()
    {
        if (trialEndPanel != null)
        {
            trialEndPanel.SetActive(false);
        }

        if (trialEndBlocker != null)
        {
            trialEndBlocker.SetActive(false);
        }

        PlayButtonClickSound();
    }

    // シーン遷移メソッド
    public void GoToScene(string sceneName)
    {
        // ★ボタンのクリック音を再生
        PlayButtonClickSound();
        // 指定されたシーンに移動
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// セーブデータを削除する。確認画面が「はい」の時に呼ばれる
    /// </summary>
    public void ResetSaveData()
    {
        // This only shows the confirmation, and nothing is deleted until OnYesButton runs the
        // lambda. If GameDataManager.Instance is null, Yes only reloads the scene.
        ShowConfirmation(() =>
        {
            if (GameDataManager.Instance != null)
            {
                GameDataManager.Instance.DeleteAllSaveData();
            }
        });
    }

    /// <summary>
    /// 削除完了パネルを表示し、3秒後にシーンを再読み込みする
    /// </summary>
    private IEnumerator ShowCompletePanelAndReload()
    {
        deleteCompletePanel.SetActive(true);

        if (audioSource != null && deleteCompleteSound != null)
        {
            audioSource.PlayOneShot(deleteCompleteSound);
        }

        // A realtime wait lets the 3 seconds pass even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(3f);

        deleteCompletePanel.SetActive(false);
        if (blockerPanel != null)
        {
            blockerPanel.SetActive(false);
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// 設定画面を閉じ、ブロッカーパネルを非表示にする
    /// </summary>
    public void CloseSettingsPanel()
    {
        GameObject settingsPanel = GameObject.Find("SettingsPanel");
        if (settingsPanel != null)
        {
            settingsPanel.SetActive(false);
        }

        if (blockerPanel != null)
        {
            blockerPanel.SetActive(false);
        }
        PlayButtonClickSound();
    }

    /// <summary>
    /// フィーバーモードを開始する
    /// </summary>
    public void StartFever(int multiplier, float duration)
    {
        Debug.Log($"StartFever called with duration: {duration}");

        // ★ フィーバー中または、期間が0以下の場合は何もしない
        if (isFever || duration <= 0)
        {
            Debug.LogWarning("StartFever aborted: Already in fever or duration <= 0");
            return;
        }
        // The coroutine runs synchronously up to its first yield, so isFever is already true when
        // this returns, and a second call in the same frame is refused.
        StartCoroutine(FeverRoutine(multiplier, duration));
    }

    private IEnumerator FeverRoutine(int multiplier, float duration)
    {
        Debug.Log("--- FeverRoutine Started ---");
        isFever = true;
        currentMultiplier = multiplier;
        feverTimeRemaining = duration;

        if (feverCountdownText != null)
        {
            // テキスト操作の前にGameObjectを有効にする
            feverCountdownText.gameObject.SetActive(true);
            // RainbowText is added only if it is missing and is destroyed when fever ends, so the
            // effect exists only during fever.
            if (feverCountdownText.GetComponent<RainbowText>() == null)
            {
                feverCountdownText.gameObject.AddComponent<RainbowText>();
            }
        }

        Debug.Log($"Before While Loop: feverTimeRemaining = {feverTimeRemaining}");

        while (feverTimeRemaining > 0)
        {
            bool isPopupOpen = false;
            string openPanel = "None";

            // The first active popup is enough to pause the countdown. The confirmation and
            // trial-end panels are checked separately after the list.
            foreach (var panel in popupPanels)
            {
                if (panel != null && panel.activeInHierarchy)
                {
                    isPopupOpen = true;
                    openPanel = panel.name;
                    break;
                }
            }

            if (!isPopupOpen && confirmationPanel != null && confirmationPanel.activeInHierarchy)
            {
                isPopupOpen = true;
                openPanel = confirmationPanel.name;
            }

            if (!isPopupOpen && trialEndPanel != null && trialEndPanel.activeInHierarchy)
            {
                isPopupOpen = true;
                openPanel = trialEndPanel.name;
            }

            Debug.Log($"Inside While Loop - isPopupOpen: {isPopupOpen}, Open Panel: {openPanel}, Time Remaining: {feverTimeRemaining}");

            // Time runs down only while nothing is open. For example, with 5 s left and a popup
            // open for 10 s, 5 s remain when the popup closes.
            if (!isPopupOpen)
            {
                feverTimeRemaining -= Time.deltaTime;
            }

            if (feverCountdownText != null)
            {
                // CeilToInt rounds up, so 4.2 s shows as 5 and the last fraction of a second shows
                // as 1. The final frame can show 0 because the value may go slightly negative
                // before the loop ends.
                feverCountdownText.text = $"Fever! {Mathf.CeilToInt(feverTimeRemaining)}";
            }

            yield return null;
        }

        Debug.Log($"--- FeverRoutine Ended. Final feverTimeRemaining: {feverTimeRemaining} ---");
        // Putting the multiplier back to 1 makes currentMultiplier read as normal again once fever
        // is over.
        isFever = false;
        currentMultiplier = 1;

        if (feverCountdownText != null)
        {
            RainbowText rainbowEffect = feverCountdownText.GetComponent<RainbowText>();
            if (rainbowEffect != null)
            {
                Destroy(rainbowEffect);
            }
            feverCountdownText.gameObject.SetActive(false);
        }
    }

    public void CloseActivePanel()
    {
        PlayButtonClickSound();

        GameObject activePanel = null;
        // Only the first active popup in list order is closed. The blocker is hidden right away
        // while the panel shrinks over 0.2 s.
        foreach (GameObject panel in popupPanels)
        {
            if (panel != null && panel.activeInHierarchy)
            {
                activePanel = panel;
                break;
            }
        }

        if (blockerPanel != null)
        {
            blockerPanel.SetActive(false);
        }

        if (activePanel != null)
        {
            // The panel shrinks from full size to zero, and AnimatePanelScale deactivates it when
            // the shrink finishes.
            panelAnimation = StartCoroutine(AnimatePanelScale(activePanel, Vector3.one, Vector3.zero, 0.2f));
        }
    }

    private IEnumerator AnimatePanelScale(GameObject panel, Vector3 startScale, Vector3 endScale, float duration)
    {
        // A close request for a panel that is already hidden exits without changing its scale. An
        // open request goes ahead even when the panel is hidden.
        if (panel == null || (!panel.activeInHierarchy && endScale == Vector3.zero)) yield break;

        panel.transform.localScale = startScale;
        panel.SetActive(true);

        float timer = 0f;
        while (timer < duration)
        {
            // Unity's overloaded null check catches a panel destroyed between frames, for example
            // by a scene load during the animation.
            if (panel == null) yield break;
            // timer / duration runs from 0 up to just under 1, so 0.05 s into a 0.1 s open gives a
            // scale of 0.95. The exact end scale is set after the loop.
            panel.transform.localScale = Vector3.Lerp(startScale, endScale, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }

        if (panel != null)
        {
            panel.transform.localScale = endScale;
            // Only a shrink to zero hides the panel; an open leaves it active at full size.
            if (endScale == Vector3.zero)
            {
                panel.SetActive(false);
            }
        }
    }
}
