/*
 * Spawns a timed bonus button on the main panel at random intervals and pays out bonus points when
 * it is pressed. One looping coroutine waits, skips a round while the opening plays or any popup
 * panel is open, then creates the button. A second coroutine counts that button down and removes
 * it. The button's click handler adds the bonus through CountUP, destroys the button and replaces
 * the running spawn loop with a fresh one, so the next wait starts from the click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class BonusButtonManager : MonoBehaviour
{
    public GameObject bonusButtonPrefab;
    public RectTransform mainUIPanel;
    public float minSpawnTime = 30f;
    public float maxSpawnTime = 60f;
    public int countdownSeconds = 5;

    private CountUP countManager;
    private UIManager uiManager;
    private Coroutine currentSpawnRoutine;


    void Start()
    {
        countManager = FindAnyObjectByType<CountUP>();
        uiManager = FindAnyObjectByType<UIManager>();
        currentSpawnRoutine = StartCoroutine(SpawnBonusButtonRoutine());
    }

    IEnumerator SpawnBonusButtonRoutine()
    {
        while (true)
        {
            // --- 出現タイミングの決定 ---
            float spawnTime = Random.Range(minSpawnTime, maxSpawnTime);
            // A multiplier above zero shortens the wait, e.g. a roll of 45 s with a multiplier of
            // 1.5 becomes 30 s; zero or a missing manager leaves the roll unchanged.
            if (GameDataManager.Instance != null && GameDataManager.Instance.buttonSpawnRateMultiplier > 0)
            {
                spawnTime /= GameDataManager.Instance.buttonSpawnRateMultiplier;
            }
            yield return new WaitForSeconds(spawnTime);
            // --- 出現条件のチェック ---
            if (countManager != null)
            {
                // オープニングが再生中かどうかをチェック
                if (countManager.IsOpeningActive())
                {
                    // オープニング中だったら、この回は何もせずにループの最初に戻る
                    continue;
                }
            }

            // Any active popup listed by UIManager cancels this round only; the loop then rolls a
            // new wait instead of retrying sooner.
            bool isAnyPanelOpen = false;
            if (uiManager != null)
            {
                foreach (var panel in uiManager.popupPanels)
                {
                    if (panel != null && panel.activeInHierarchy) { isAnyPanelOpen = true; break; }
                }
            }

            if (!isAnyPanelOpen)
            {
                // --- ボタンの生成と配置 ---
                GameObject buttonGO = Instantiate(bonusButtonPrefab, mainUIPanel);
                // Moves the button in its parent's child order so that later siblings draw over it
                // and earlier ones draw under it.
                buttonGO.transform.SetSiblingIndex(30);

                float panelWidth = mainUIPanel.rect.width;
                float panelHeight = mainUIPanel.rect.height;
                float marginFromLeft = 150f;
                float marginFromBottom = 180f;
                // The button always sits 150 left and 180 up from the panel's bottom-left corner,
                // assuming a centred pivot.
                Vector3 spawnPosition = new Vector3(-panelWidth / 2f + marginFromLeft, -panelHeight / 2f + marginFromBottom, 0);
                buttonGO.transform.localPosition = spawnPosition;
                buttonGO.transform.localScale = Vector3.one;

                if (buttonGO.GetComponent<PopupButtonAnimator>() != null)
                {
                    buttonGO.GetComponent<PopupButtonAnimator>().PlaySpawnAnimation();
                }

                // The loop does not wait for this button, so the next spawn timer runs while the
                // countdown is still going.
                StartCoroutine(DespawnRoutine(buttonGO, countdownSeconds));

                buttonGO.GetComponent<Button>().onClick.AddListener(() => {
                    if (countManager != null)
                    {
                        countManager.AddBonusPoints();
                    }
                    Destroy(buttonGO);

                    // Stopping the stored routine ends whichever spawn loop is current, and
                    // starting a new one resets the spawn timer.
                    if (currentSpawnRoutine != null)
                    {
                        StopCoroutine(currentSpawnRoutine);
                    }
                    currentSpawnRoutine = StartCoroutine(SpawnBonusButtonRoutine());
                });
            }
        }
    }

    // ボタンが消えるための、新しい「消滅係」のコルーチン
    IEnumerator DespawnRoutine(GameObject target, int duration)
    {
        // Unity's overloaded null check also catches buttons already destroyed by a click, so a
        // pressed button just ends this countdown.
        if (target == null) yield break;

        TextMeshProUGUI countdownText = target.GetComponentInChildren<TextMeshProUGUI>();

        // The count runs from duration down to 0 inclusive, one second each, so 5 shows
        // 5,4,3,2,1,0 and lasts about six seconds.
        for (int i = duration; i >= 0; i--)
        {
            if (target == null) yield break;

            if (countdownText != null)
            {
                countdownText.text = i.ToString();
            }
            yield return new WaitForSeconds(1f);
        }

        if (target != null)
        {
            // With an animator, removing the object is left to the despawn animation; without one,
            // it is destroyed directly.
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
