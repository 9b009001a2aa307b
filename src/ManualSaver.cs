/*
 * Copies the current count into the GameDataManager, asks it to save, plays a sound and shows a
 * notification panel for 1.5 seconds. Start must find both a CountUP and a GameDataManager in the
 * scene, or SaveCurrentData does nothing.
 */
using UnityEngine;
using System.Collections;

public class ManualSaver : MonoBehaviour
{
    private CountUP countUpManager;
    private GameDataManager dataManager; // ★ GameDataManagerを直接操作するためのGameDataManager
    public GameObject notificationPanel;

    // ★★★ 効果音再生のための変数 ★★★
    private AudioSource audioSource;
    public AudioClip saveSound; // セーブ成功時の音
    private Coroutine notificationCoroutine;

    void Start()
    {
        countUpManager = FindObjectOfType<CountUP>();
        dataManager = FindObjectOfType<GameDataManager>();
        // ★★★ AudioSourceコンポーネントを取得 ★★★
        audioSource = GetComponent<AudioSource>();
    }

    public void SaveCurrentData()
    {
        // If either component is missing, nothing happens at all: no sound, no save and no popup.
        if (countUpManager != null && dataManager != null)
        {
            // ★★★ AudioSourceとサウンドが設定されていれば、再生する ★★★
            if (audioSource != null && saveSound != null)
            {
                audioSource.PlayOneShot(saveSound);
            }

            // 現在のデータを、GameDataManagerの変数に反映させる
            dataManager.currentScore = countUpManager.GetCurrentCount();

            // The order matters here. currentScore is set first, so ManualSave runs with the
            // latest count.
            dataManager.ManualSave();

            if (notificationCoroutine != null) StopCoroutine(notificationCoroutine);
            notificationCoroutine = StartCoroutine(ShowNotification());
        }
    }

    /// <summary>
    /// Pressing save again within 1.5 seconds stops the earlier coroutine, so each popup stays up for
    /// the full 1.5 seconds.
    /// </summary>
    private IEnumerator ShowNotification()
    {
        notificationPanel.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        notificationPanel.SetActive(false);
    }
}
