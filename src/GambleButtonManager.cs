/*
 * Spawns a gamble button on a random timer and lets the player click it before a countdown runs
 * out. Start finds CountUP and UIManager and starts an endless spawn loop. Each pass waits a
 * random time, then skips the spawn if CountUP reports an opening is active or any popup panel is
 * shown. Otherwise it places the prefab near the panel's bottom-left and starts a per-button
 * countdown. Clicking the button runs GameDataManager's score gamble, destroys the button and
 * restarts the spawn loop, so the next wait starts from the click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class GambleButtonManager : MonoBehaviour
{
    public GameObject gambleButtonPrefab;
    public RectTransform mainUIPanel;

    public float minSpawnTime = 90f; // 90秒 (1.5分)
    public float maxSpawnTime = 180f; // 180秒 (3分)
    public int countdownSeconds = 7;

    private CountUP countManager;
    private UIManager uiManager;
    /// <summary>
    /// Holds the running spawn loop so the click handler can stop it before starting a new one;
    /// without this, each click would leave another loop spawning buttons in parallel.
    /// </summary>
    private Coroutine currentSpawnRoutine;

    void Start()
    {
        countManager = FindAnyObjectByType<CountUP>();
        uiManager = FindAnyObjectByType<UIManager>();
        currentSpawnRoutine = StartCoroutine(SpawnButtonRoutine());
    }

    private IEnumerator SpawnButtonRoutine()
    {
        while (true) // 無限ループ
        {
            // === 出現までの待機 ===
            float waitTime = Random.Range(minSpawnTime, maxSpawnTime);

            // (拡張性: GameDataManagerの設定でさらに速く出現させる)
            if (GameDataManager.Instance != null && GameDataManager.Instance.buttonSpawnRateMultiplier > 0)
            {
                // Dividing shortens the wait as the multiplier grows: with 2, a 90–180 s draw
                // becomes 45–90 s. The > 0 check keeps a zero multiplier from dividing by zero.
                waitTime /= GameDataManager.Instance.buttonSpawnRateMultiplier;
            }

            yield return new WaitForSeconds(waitTime);

            // === 出現条件のチェック ===
            if (countManager != null && countManager.IsOpeningActive())
            {
                // Continue goes back to a fresh random wait, so a blocked spawn costs a whole new
                // interval rather than a quick retry.
                continue; // ルーレット中なら待機
            }

            // Any active entry in uiManager.popupPanels blocks the spawn and null entries are
            // ignored; when blocked, the loop also just draws a new wait.
            bool isAnotherPopupOpen = false;
            if (uiManager != null)
            {
                foreach (var panel in uiManager.popupPanels)
                {
                    if (panel != null && panel.activeInHierarchy)
                    {
                        isAnotherPopupOpen = true;
                        break;
                    }
                }
            }

            if (!isAnotherPopupOpen)
            {
                GameObject newButtonGO = Instantiate(gambleButtonPrefab, mainUIPanel);

                // A higher sibling index is drawn later, so the button renders above earlier
                // children of the panel.
                newButtonGO.transform.SetSiblingIndex(30);

                float panelWidth = mainUIPanel.rect.width;
                float panelHeight = mainUIPanel.rect.height;
                float margin = 150f;
                float bottomMargin = 180f;
                // Offsets are measured from the panel's center: a 1080×1920 panel gives (-540+150,
                // -960+180) = (-390, -780).
                Vector3 spawnPosition = new Vector3(-(panelWidth / 2) + margin, -(panelHeight / 2) + bottomMargin, 0);
                newButtonGO.transform.localPosition = spawnPosition;

                newButtonGO.transform.localScale = Vector3.one;

                if (newButtonGO.GetComponent<PopupButtonAnimator>() != null)
                {
                    newButtonGO.GetComponent<PopupButtonAnimator>().PlaySpawnAnimation();
                }

                // The countdown runs on its own; if the button is clicked and destroyed first, its
                // null checks end the routine.
                StartCoroutine(DespawnRoutine(newButtonGO, countdownSeconds));

                newButtonGO.GetComponent<Button>().onClick.AddListener(() => {
                    if (GameDataManager.Instance != null)
                    {
                        GameDataManager.Instance.PerformScoreGamble();
                    }
                    Destroy(newButtonGO);

                    // === 次のスポーンルーチンを即時開始 ===
                    if (currentSpawnRoutine != null)
                    {
                        // The running loop is stopped and replaced, so the next button appears a
                        // full random wait after this click.
                        StopCoroutine(currentSpawnRoutine);
                    }
                    currentSpawnRoutine = StartCoroutine(SpawnButtonRoutine());
                });
            }
        }
    }

    /// <summary>
    /// Counts from duration down to 0, one second per step, so 7 shows 7 through 0 over about 8
    /// seconds. A destroyed GameObject compares equal to null in Unity, which ends the routine
    /// early after a click.
    /// </summary>
    private IEnumerator DespawnRoutine(GameObject target, int duration)
    {
        if (target == null) yield break;
        TextMeshProUGUI countdownText = target.GetComponentInChildren<TextMeshProUGUI>();
        for (int i = duration; i >= 0; i--)
        {
            if (target == null) yield break;
            if (countdownText != null) countdownText.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        if (target != null)
        {
            // With an animator, this routine leaves removal to PlayDespawnAnimation and does not
            // call Destroy itself.
            if (target.GetComponent<PopupButtonAnimator>() != null)
            {
                target.GetComponent<PopupButtonAnimator>().PlayDespawnAnimation();
            }
            else
            {
                Destroy(target);
            }
        }
    }
}
