/*
 * Spawns a timed fever button on the main panel at random intervals and starts a score fever when
 * it is pressed. A looping coroutine waits a random time shortened by the manager's spawn-rate
 * multiplier. It skips a round while the opening plays or any UIManager popup is open, then
 * creates and positions the button. A separate coroutine counts the button down and removes it. A
 * click starts the fever through CountUP, destroys the button and swaps in a new spawn loop, so
 * the next wait is measured from the click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

// MonoBehaviour（＝PCで動く超基本プログラム）を使います
public class FeverButtonManager : MonoBehaviour
{
    // --- ボタンの設定 ---
    // プレハブを登録するための変数
    public GameObject feverButtonPrefab;
    // ボタンを生成する場所（RefillManagerと同じパネルを登録）
    public RectTransform mainUIPanel;
    // ボタンが出現する間隔の最小値
    public float minSpawnTime = 45f;
    // ボタンが出現する間隔の最大値
    public float maxSpawnTime = 90f;
    // ボタンが表示される秒数
    public int countdownSeconds = 5;

    // --- 連携用 ---
    private CountUP countManager;
    private UIManager uiManager;
    // 現在実行中の生成処理を覚えておくための変数
    private Coroutine currentSpawnRoutine;

    void Start()
    {
        // ゲーム開始時に、シーン上のCountUPスクリプトとUIManagerを取得
        countManager = FindAnyObjectByType<CountUP>();
        uiManager = FindAnyObjectByType<UIManager>();
        // 生成処理の「指示書」を開始し、Coroutine変数に記録する
        currentSpawnRoutine = StartCoroutine(SpawnButtonRoutine());
    }

    // ボタンを定期的に出現させる「指示書」（コルーチン）
    IEnumerator SpawnButtonRoutine()
    {
        // 無限ループ
        while (true)
        {
            // 出現時間をランダムに決定する
            float spawnTime = Random.Range(minSpawnTime, maxSpawnTime);
            // もしGameDataManagerが存在し、かつ乗数が0でなければ、時間をその乗数で割る
            if (GameDataManager.Instance != null && GameDataManager.Instance.buttonSpawnRateMultiplier > 0)
            {
                // For example, a roll of 90 s with a multiplier of 2 waits 45 s. A multiplier of
                // zero or less, or a missing manager, keeps the raw roll.
                spawnTime /= GameDataManager.Instance.buttonSpawnRateMultiplier;
            }

            yield return new WaitForSeconds(spawnTime);
            // --- 出現条件のチェック ---
            if (countManager != null)
            {
                // もし、オープニングが再生中なら、何もせず次のループへ
                if (countManager.IsOpeningActive()) continue;
            }

            // An open popup cancels only this round; the loop rolls a new wait rather than
            // retrying soon.
            bool isAnyPanelOpen = false;
            if (uiManager != null)
            {
                foreach (var panel in uiManager.popupPanels)
                {
                    if (panel != null && panel.activeInHierarchy) { isAnyPanelOpen = true; break; }
                }
            }

            // もし、どのパネルも開いていなければ、ボタンの出現演出を開始する
            if (!isAnyPanelOpen)
            {
                // --- ボタンの生成と配置 ---
                GameObject buttonGO = Instantiate(feverButtonPrefab, mainUIPanel);
                // Moves the button in its parent's child order, which sets which siblings draw
                // over it.
                buttonGO.transform.SetSiblingIndex(30);
                // mainUIPanelの現在のサイズを取得（これがキャンバスサイズに比例する）
                float panelWidth = mainUIPanel.rect.width;
                float panelHeight = mainUIPanel.rect.height;

                // 出現位置の余白を設定（左下からの距離）
                float marginFromLeft = 150f;
                float marginFromBottom = 180f;

                // 左下隅を基準に、ボタンのローカル座標を計算する
                Vector3 spawnPosition = new Vector3(-panelWidth / 2f + marginFromLeft, -panelHeight / 2f + marginFromBottom, 0);

                // 計算した座標をボタンに設定し、親のRectTransformに対して正しく配置
                // スケールは1にしておく
                buttonGO.transform.localPosition = spawnPosition;
                buttonGO.transform.localScale = Vector3.one;

                PopupButtonAnimator animator = buttonGO.GetComponent<PopupButtonAnimator>();
                if (animator != null)
                {
                    animator.PlaySpawnAnimation();
                }

                // The spawn loop does not wait for this countdown; its next timer starts at once.
                StartCoroutine(DespawnRoutine(buttonGO, countdownSeconds));

                // 生成したボタンにクリック時の処理を登録
                buttonGO.GetComponent<Button>().onClick.AddListener(() => {
                    // The click asks for a 10x fever lasting 15 s. If a fever is already running
                    // that request is ignored, yet the button is still consumed and the spawn
                    // timer restarts.
                    if (countManager != null)
                    {
                        // スコア10倍のフィーバーを15秒間開始する
                        countManager.StartFever(10, 15f);
                    }
                    Destroy(buttonGO);

                    // ボタンをクリックして、アイテム効果の再生が始まったら、
                    // 次のボタン出現処理の指示書をスタートする
                    if (currentSpawnRoutine != null)
                    {
                        StopCoroutine(currentSpawnRoutine);
                    }
                    currentSpawnRoutine = StartCoroutine(SpawnButtonRoutine());
                });
            }
        }
    }

    // ボタンが消えるための、新しい「消滅係」のコルーチン
    IEnumerator DespawnRoutine(GameObject target, int duration)
    {
        // ボタンが存在しなければ何もしない
        if (target == null) yield break;

        // ボタンの子からTextMeshProUGUIコンポーネントを探す
        TextMeshProUGUI countdownText = target.GetComponentInChildren<TextMeshProUGUI>();

        // Runs from duration down to 0 inclusive, so 5 shows six values and the button lasts about
        // six seconds. A click destroys the button, and Unity's null check then ends this loop
        // early.
        for (int i = duration; i >= 0; i--)
        {
            // ループ中にボタンが消えていたら、処理を中断
            if (target == null) yield break;

            if (countdownText != null)
            {
                countdownText.text = i.ToString();
            }
            yield return new WaitForSeconds(1f);
        }
        // ループが終了した時点でボタンがまだ存在するかチェック
        if (target != null)
        {
            // もしアニメーターがあったら
            if (target.GetComponent<PopupButtonAnimator>() != null)
            {
                // 消滅アニメーションを開始
                target.GetComponent<PopupButtonAnimator>().PlayDespawnAnimation();
            }
            // もしアニメーターがなくてもボタンが存在したら
            else
            {
                // ボタンを消す
                Destroy(target);
            }
        }
    }

}
