/*
 * Holds the clicker score and feeds it from clicks, timed auto-clicks and bonus calls. Start loads
 * the score and powers from the GameDataManager singleton. Every score change then goes through
 * UpdateCountText, which redraws the number, picks the evolution sprite, writes the score back to
 * the manager and checks the trial limit. Fever sets a temporary multiplier that both click and
 * auto gains use. While the opening runs, clicks and auto ticks are ignored until
 * OnOpeningFinished clears the flag. Other managers use the public methods to spend, upgrade, add
 * bonuses and ask about the opening.
 */
using System.Collections;
using System.Collections.Generic;   // リスト（'List'）を使えるようにするおまじない
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// MonoBehaviour（＝PCで動く超基本プログラム）を使うという宣言
public class CountUP : MonoBehaviour
{
    // --- UIの設定 ---
    // ゲーム画面のUI部品を、Unityエディタから接続するための変数
    // public をつけると、エディタから中身を変更できるようになる
    [Header("UIの設定")]
    public Text text; // いいね数を表示するテキスト
    public Image characterImage; // キャラクターの画像

    // ポップアップパネルが表示されている間はクリックを無効化するためのリスト
    public List<GameObject> blockingUiPanels;

    // ボーナスアイテムの持続時間を表示するテキスト
    public TextMeshProUGUI feverCountdownText;

    [Header("体験版設定")]
    public int trialEndScore = 1200; // この数字に到達したら体験版終了

    /// <summary>
    /// Each sprite belongs to a score tier in CheckCharacterEvolution. Leaving one empty makes that
    /// tier fall through to the next lower one.
    /// </summary>
    public Sprite evolutionSprite500;
    public Sprite evolutionSprite5000;
    public Sprite evolutionSprite15000;
    public Sprite evolutionSprite40000;
    public Sprite evolutionSprite100000;
    public Sprite evolutionSprite300000;
    public Sprite evolutionSprite1M;
    public Sprite evolutionSprite5M;
    public Sprite evolutionSprite20M;
    public Sprite evolutionSprite80M;
    public Sprite evolutionSprite200M;
    public Sprite evolutionSprite500M;
    public Sprite evolutionSprite800M;
    public Sprite evolutionSprite1B;

    /// <summary>
    /// Converts between world and screen positions for floating numbers. ShowFloatingNumber does
    /// nothing without it.
    /// </summary>
    public Camera uiCamera;

    // --- フローティングナンバーの設定 ---
    [Header("フローティングナンバーの設定")]
    public GameObject clickNumberPrefab;
    public GameObject bonusNumberPrefab;
    public RectTransform canvasRectTransform;
    /// <summary>
    /// Normal clicks and auto ticks show their numbers in this pink. Critical hits use yellow, and
    /// bonuses use green.
    /// </summary>
    private Color customPink = new Color32(255, 85, 178, 255);

    // --- 効果音の設定 ---
    [Header("効果音の設定")]
    public AudioClip clickSound; // キャラクタークリック時の効果音
    private AudioSource audioSource; // 効果音を再生するスピーカー

    [Header("オープニング設定")]
    public OpeningManager openingManager; // OpeningManagerと接続する箱
    /// <summary>
    /// Set only in Start when the opening begins, and cleared only by OnOpeningFinished.
    /// </summary>
    private bool isOpeningActive = false; // 今オープニングが再生中か？を記録する箱

    // --- ゲームの数値 ---
    [Header("ゲームの数値")]
    // private は、このスクリプト内からしか触れないようにする
    private int count = 0; // 現在のカウント数
    /// <summary>
    /// These three are copied from GameDataManager in Start, and each upgrade method writes its new
    /// value back there.
    /// </summary>
    private int clickPower; // 1クリックで増えるカウント
    private int autoClickPower; // 1秒ごとに増える量
    private float autoClickInterval; // 何秒ごとにオートクリックするか
    /// <summary>
    /// Stays at 1 except while FeverCoroutine runs. StartFever reads any value above 1 as a fever
    /// already running.
    /// </summary>
    private int scoreMultiplier = 1;
    /// <summary>
    /// Collects frame time between auto ticks; any leftover carries into the next interval.
    /// </summary>
    private float timer; // オートクリック用のタイマー
    private Sprite originalSprite; // 元の画像を忘れないように保存しておく箱

    void Start()
    {
        // GameDataManager.Instance is read here without a null check, so the manager must already
        // exist when this Start runs.
        count = GameDataManager.Instance.currentScore;
        clickPower = GameDataManager.Instance.clickPower;
        autoClickPower = GameDataManager.Instance.autoClickPower;
        autoClickInterval = GameDataManager.Instance.autoClickInterval;
        audioSource = GetComponent<AudioSource>();

        // 起動時にカウントダウンテキストを非表示にしておく
        if (feverCountdownText != null)
        {
            feverCountdownText.gameObject.SetActive(false);
        }

        if (characterImage != null)
        {
            originalSprite = characterImage.sprite;
        }

        // 起動した瞬間に、最初のテキストとキャラクター表示を更新する
        UpdateCountText();
        CheckCharacterEvolution();

        // The opening plays only for a saved score of exactly 0 and an assigned OpeningManager;
        // otherwise an assigned one is switched off.
        if (GameDataManager.Instance.currentScore == 0 && openingManager != null)
        {
            isOpeningActive = true; // オープニング中に「する」というスイッチを入れる
            openingManager.StartOpening(this); // オープニング再生開始！
        }
        else if (openingManager != null)
        {
            openingManager.gameObject.SetActive(false); // オープニングの空箱をオフにしておく
        }
    }

    void Update()
    {
        // もし、体験版の上限に達したら、処理をストップする
        if (GameDataManager.Instance != null && GameDataManager.Instance.isTrialVersion && GameDataManager.Instance.hasReachedTrialLimit)
        {
            // Once the trial limit is reached, auto-clicking stops for good in this session,
            // because nothing here resets the flag.
            return; // ここでUpdate処理を終了
        }
        if (isOpeningActive) return;
        // もし、自動クリック機能が0以下なら、この処理はしない
        if (autoClickPower > 0)
        {
            // タイマーを進める（’Time.deltaTime’は、前のフレームからの経過時間）
            timer += Time.deltaTime;

            // もしタイマーが指定した間隔を超えたら
            while (timer >= autoClickInterval)
            {
                // The while loop catches up on missed ticks. With an interval of 0.1 and a frame
                // of 0.35 s it adds three ticks and leaves 0.05 s on the timer. The sum is done in
                // long and capped so it cannot wrap negative.
                count = (int)System.Math.Min(count + (long)autoClickPower * scoreMultiplier, int.MaxValue); // 自動カウントを増やす
                UpdateCountText(); // テキストを更新

                // ブロック用のパネルがアクティブかどうかを確認し、フラグを立てる
                bool isPanelActive = false;
                // The panel check only hides the floating number; the score is already added
                // whether or not a panel is open.
                foreach (var panel in blockingUiPanels)
                {
                    if (panel != null && panel.activeInHierarchy)
                    {
                        isPanelActive = true;
                        break;
                    }
                }

                // パネルがアクティブでない時にのみフローティングナンバーを生成
                if (characterImage != null && !isPanelActive)
                {
                    // This needs uiCamera to be assigned, since it is used here without a check.
                    Vector3 spawnPosition = uiCamera.WorldToScreenPoint(characterImage.transform.position);
                    ShowFloatingNumber(autoClickPower * scoreMultiplier, spawnPosition, customPink, clickNumberPrefab); // 専用の色を渡す
                }

                // タイマーをリセット
                timer -= autoClickInterval;
            }
        }

    }

    public void OnCharacterClick()
    {
        if (isOpeningActive) return;

        // もし、隣で効果音を再生してくれるスピーカーが接続されていたら
        if (audioSource != null && clickSound != null)
        {
            // 指定したクリック音を鳴らす
            audioSource.PlayOneShot(clickSound);
        }
        // --- クリダメ計算 ---
        float damage = clickPower; // 今回与えるダメージを計算する専用の箱
        // Random.Range with ints excludes the upper bound, so the roll is 1 to 100 and
        // criticalRate works as a percent. For example, 25 gives a critical on 25 of the 100
        // values.
        bool isCritical = false;
        // クリティカル判定
        if (Random.Range(1, 101) <= GameDataManager.Instance.criticalRate)
        {
            isCritical = true;
            // Damage is a float, and it is truncated when added. A clickPower of 3 with a
            // multiplier of 1.5 gives 4.5, which adds and shows as 4.
            damage *= GameDataManager.Instance.criticalMultiplier;
        }

        // クリックされた時の処理
        // count = count + clickPower; と同じ意味
        count = (int)System.Math.Min(count + (int)damage * (long)scoreMultiplier, int.MaxValue); // クリックで獲得したいいね数に、必ずスコア倍率をかける
        UpdateCountText(); // テキストを更新

        // クリックしたマウスの位置にフローティングナンバーを生成
        if (characterImage != null)
        {
            Color numberColor = isCritical ? Color.yellow : customPink;
            // The number spawns at the mouse position, not on the character. The shown amount uses
            // int math without the cap applied to the score.
            ShowFloatingNumber((int)damage * scoreMultiplier, Input.mousePosition, numberColor, clickNumberPrefab); // 専用の色を渡す
        }
    }

    // フローティングナンバーを表示する関数
    void ShowFloatingNumber(int amount, Vector3 screenPosition, Color numberColor, GameObject prefabToUse)
    {
        // 渡されたプレハブと、親となるキャンバスが設定されているかを確認
        if (prefabToUse == null || canvasRectTransform == null || uiCamera == null)
        {
            // When any reference is missing nothing is instantiated, so no object is left behind.
            return; // どれか一つでも設定されていなければ、エラーを防ぐために何もしない
        }
        // The number is parented to the canvas, so the local point computed next is in that
        // canvas's space.
        GameObject number = Instantiate(prefabToUse, canvasRectTransform); // 渡されたプレハブを使う
        // --- 座標計算 ---
        Vector2 localPoint;
        // RectTransformUtility.ScreenPointToLocalPointInRectangle を使って
        // 画面スクリーン座標をキャンバス上のローカル座標に変換する
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRectTransform, // 参照するキャンバスのRectTransform
            screenPosition,      // 変換したいスクリーン座標 (クリック位置やキャラクター位置など)
            uiCamera,            // 使用するカメラ (キャンバスがスクリーンスペースの場合は null も可)
            out localPoint       // 結果のローカル座標を受け取る
        );

        // 少しだけランダムなオフセットを加える
        Vector2 randomOffset = new Vector2(Random.Range(-60f, 60f), Random.Range(-60f, 60f));

        // 新しいローカル座標にオフセットを加えて設定
        number.GetComponent<RectTransform>().anchoredPosition = localPoint + randomOffset;

        // Last sibling draws on top of everything else under the canvas.
        number.transform.SetAsLastSibling();  // 一番手前に表示されるように親の中の順番を最後にする
        // The prefab's FloatingNumber handles its rise, fade and self-destruction. Without one,
        // the text and colour stay as the prefab has them.
        FloatingNumber floatingNumberScript = number.GetComponent<FloatingNumber>();
        if (floatingNumberScript != null)
        {
            // N0 adds digit grouping with no decimals, so 12345 shows as 12,345 under cultures
            // that group with commas.
            floatingNumberScript.SetText("❤" + amount.ToString("N0"));
            floatingNumberScript.SetColor(numberColor); // 引数で受け取った色を設定
        }
    }

    // テキストとキャラクター表示を更新するための新しい関数
    // なんと！ UpdateCountText() 関数の中に CheckCharacterEvolution() を入れる
    void UpdateCountText()
    {
        // 'count' という数字を 'N0' という書式で文字列に変換し、テキストにセットする
        text.text = "❤ " + count.ToString("N0");

        // テキストを更新したら、必ずキャラクター進化もチェックする
        CheckCharacterEvolution();
        // シーンを移動しても現在の得票数を失わないように、マネージャーに記録する
        GameDataManager.Instance.currentScore = count;

        // 体験版の上限回数をチェック
        CheckTrialLimit();
    }

    /// <summary>
    /// Runs after every score update but fires only once, because it sets hasReachedTrialLimit
    /// before showing the panel.
    /// </summary>
    void CheckTrialLimit()
    {
        if (GameDataManager.Instance == null) return;

        // 体験版プレイ中で、まだ上限に達しておらず、スコアが指定値に到達したら
        if (GameDataManager.Instance.isTrialVersion && !GameDataManager.Instance.hasReachedTrialLimit && count >= trialEndScore)
        {
            // マネージャーに記録しておく
            GameDataManager.Instance.hasReachedTrialLimit = true;
            // マネージャーを通じて、UIManagerに終了パネルを表示するよう指示
            UIManager uiMgr = FindAnyObjectByType<UIManager>();
            // Even when no UIManager is found the limit flag stays set, so Update still stops.
            if (uiMgr != null)
            {
                uiMgr.ShowTrialEndPanel();
            }
            else
            {
                Debug.LogError("UIManagerが見つかりません！");
            }
        }
    }

    // 現在の数値によって、表示するキャラクターを変更する新しい関数
    void CheckCharacterEvolution()
    {
        // キャラクターのImageコンポーネントが設定されていなければ、処理しない
        if (characterImage == null) return;

        // もし、カウントが10億以上で、進化後の画像が設定されていたら
        if (count >= 1000000000 && evolutionSprite1B != null) // (>=)
        {
            // Tiers are tested from highest down and the first match wins. For example, 45,000
            // lands on the 40000 sprite, or on 15000 if that sprite is empty. UnlockCharacter is
            // called again on each score update while the score stays in a tier.
            characterImage.sprite = evolutionSprite1B;     // 表示画像を切り替える
            GameDataManager.Instance.UnlockCharacter("Evo1B"); // ギャラリーに記録
        }
        else if (count >= 800000000 && evolutionSprite800M != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite800M;
            GameDataManager.Instance.UnlockCharacter("Evo800M");
        }
        else if (count >= 500000000 && evolutionSprite500M != null) //  第二段階
        {
            characterImage.sprite = evolutionSprite500M;
            GameDataManager.Instance.UnlockCharacter("Evo500M");
        }
        else if (count >= 200000000 && evolutionSprite200M != null) //  第二段階
        {
            characterImage.sprite = evolutionSprite200M;
            GameDataManager.Instance.UnlockCharacter("Evo200M");
        }
        else if (count >= 80000000 && evolutionSprite80M != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite80M;
            GameDataManager.Instance.UnlockCharacter("Evo80M");
        }
        else if (count >= 20000000 && evolutionSprite20M != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite20M;
            GameDataManager.Instance.UnlockCharacter("Evo20M");
        }
        else if (count >= 5000000 && evolutionSprite5M != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite5M;
            GameDataManager.Instance.UnlockCharacter("Evo5M");
        }
        else if (count >= 1000000 && evolutionSprite1M != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite1M;
            GameDataManager.Instance.UnlockCharacter("Evo1M");
        }
        else if (count >= 300000 && evolutionSprite300000 != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite300000;
            GameDataManager.Instance.UnlockCharacter("Evo300000");
        }
        
        else if (count >= 100000 && evolutionSprite100000 != null) // 第二段階
        {
            characterImage.sprite = evolutionSprite100000;
            GameDataManager.Instance.UnlockCharacter("Evo100000");
        }
        else if (count >= 40000 && evolutionSprite40000 != null) // 第一段階
        {
            characterImage.sprite = evolutionSprite40000;
            GameDataManager.Instance.UnlockCharacter("Evo40000");
        }
        else if (count >= 15000 && evolutionSprite15000 != null) // 第一段階
        {
            characterImage.sprite = evolutionSprite15000;
            GameDataManager.Instance.UnlockCharacter("Evo15000");
        }
        else if (count >= 5000 && evolutionSprite5000 != null) // 第一段階
        {
            characterImage.sprite = evolutionSprite5000;
            GameDataManager.Instance.UnlockCharacter("Evo5000");
        }
        else if (count >= 500 && evolutionSprite500 != null) // 第一段階
        {
            characterImage.sprite = evolutionSprite500;
            GameDataManager.Instance.UnlockCharacter("Evo500");
        }
        // それ以下なら、元の画像に戻す
        else if (originalSprite != null)
        {
            // The original sprite returns below 500, or when every matching tier's sprite is
            // empty. No character is unlocked in that case.
            characterImage.sprite = originalSprite;
        }
    }

    // ゲームの状態を外部から知るための質問窓口を追加

    // 現在のいいね数を教えてあげる窓口
    public int GetCurrentCount()
    {
        return count;
    }

    // 現在のクリック倍率(クリック威力)を教えてあげる窓口
    public int GetClickPower()
    {
        return clickPower;
    }

    // 現在のオート倍率(オート威力)を教えてあげる窓口
    public int GetAutoClickPower()
    {
        return autoClickPower;
    }

    // 現在のオート間隔を教えてあげる窓口
    public float GetAutoClickInterval()
    {
        return autoClickInterval;
    }

    // 変更する機能

    // 倍増機能で、カウント数を減らすための機能
    public void SpendCount(int amount)
    {
        // Nothing here checks the amount against the balance. The result goes through
        // UpdateCountText, so the display, sprite tier and saved score all follow.
        count -= amount; // カウント数を指定された分だけ減らす
        UpdateCountText(); // テキストを更新して、画面に反映させる
    }

    // クリック倍率を上げるための機能
    public void UpgradeClickPower(int amount)
    {
        // Only the stored power and the manager copy change; the display is not refreshed.
        clickPower += amount;
        // アップグレードした性能を、マネージャーに記録する
        GameDataManager.Instance.clickPower = clickPower;
    }

    // オート倍率を上げるための機能
    public void UpgradeAutoClickPower(int amount)
    {
        autoClickPower += amount;
        // アップグレードした性能を、マネージャーに記録する
        GameDataManager.Instance.autoClickPower = autoClickPower;
    }

    // オート間隔を短縮するための機能
    public void UpgradeAutoClickSpeed(float percentage)
    {
        // Each call shortens the interval by a percentage of its current value, so 20 on 1.0 s
        // gives 0.8 s and a second call gives 0.64 s. The result never drops below 0.1 s.
        autoClickInterval *= 1 - (percentage / 100f);
        autoClickInterval = Mathf.Max(0.1f, autoClickInterval);
        // アップグレードした性能を、マネージャーに記録する
        GameDataManager.Instance.autoClickInterval = autoClickInterval;
    }

    // ボーナスポイントを加算し、獲得数を表示する新しい関数
    public void AddBonusPoints()
    {
        int bonusAmount;

        // The bonus is one minute of auto-click output but never less than 3000. For example,
        // power 50 every 0.5 s gives 50 × 2 × 60 = 6000. Power 10 every 1 s gives 600, which is
        // raised to 3000.
        if (autoClickPower <= 0)
        {
            // オートクリック機能がない場合は、固定の3000ポイントをボーナスとして付与
            bonusAmount = 3000;
        }
        else
        {
            // オートクリックのいいね数を計算し、1分間分のボーナスを付与
            float autoClickRate = 1f / autoClickInterval;  // 1秒間に何回オートクリックするか
            bonusAmount = Mathf.Max((int)(autoClickPower * autoClickRate * 60f), 3000);
        }
        // Adding in long and capping keeps the score at int.MaxValue instead of wrapping negative.
        count = (int)System.Math.Min((long)count + bonusAmount, int.MaxValue);
        // 表示を更新し、フローティングナンバーを表示
        UpdateCountText();
        // Bonus numbers appear at the screen centre, not at the click.
        Vector3 spawnPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        ShowFloatingNumber(bonusAmount, spawnPosition, Color.green, bonusNumberPrefab); // 専用の緑色を使用
    }

    public void AddTimeSkipBonus(int minutes)
    {
        // オートクリック機能がなければ何もしない
        if (autoClickPower <= 0)
        {
            // Without auto-clicking, a time skip gives nothing and shows no number.
            return;
        }

        // オートクリックの回数を計算する前に変数を箱入り
        // オートクリックの回数を分に戻して、合計の回数を計算
        // 1分＝60秒なので、(1/間隔) * 60でクリックする回数を計算
        int autoClickCount = (int)((1f / autoClickInterval) * minutes * 60);
        // Summed in long and capped, so a late-game score stops at int.MaxValue instead of wrapping
        // negative.
        int timeSkipBonus = (int)System.Math.Min((long)autoClickPower * autoClickCount, int.MaxValue);

        // For example, 10 minutes at 0.5 s per tick is 2 × 10 × 60 = 1200 ticks, and a power of 5
        // adds 6000. Fever's multiplier is not applied to this bonus.
        count = (int)System.Math.Min((long)count + timeSkipBonus, int.MaxValue);
        UpdateCountText();
        // 獲得したいいね数をキャラクターの位置に表示
        Vector3 spawnPosition = uiCamera != null ? uiCamera.WorldToScreenPoint(characterImage.transform.position) : characterImage.transform.position;
        ShowFloatingNumber(timeSkipBonus, spawnPosition, Color.green, bonusNumberPrefab);
    }


    // FEVERを開始する新しい「便利屋さん」
    // すでにフィーバー中なら、重ねて開始しない
    public void StartFever(int multiplier, float duration)
    {
        // もし今すでにスコア倍率が2以上（＝フィーバー中）だったら
        if (scoreMultiplier > 1)
        {
            // A second fever while one runs is dropped, not stacked or extended.
            return; // この続きを実行せずに、お仕事を終了する
        }
        // もし今フィーバー中じゃなければ、フィーバーを開始
        StartCoroutine(FeverCoroutine(multiplier, duration));
    }


    // フィーバーの時間を実際に管理する新しい「時間管理係」
    IEnumerator FeverCoroutine(int multiplier, float duration)
    {
        // スコア倍率を設定する
        scoreMultiplier = multiplier;

        // カウントダウンテキストを表示状態にする
        if (feverCountdownText != null)
        {
            // The multiplier is already set before the first await, so the very next click or tick
            // gets it.
            feverCountdownText.gameObject.SetActive(true);
        }

        // Counts down one per second, so a duration of 15 shows 15 down to 1 and lasts about 15
        // seconds before the multiplier returns to 1.
        for (float timeLeft = duration; timeLeft > 0; timeLeft--)
        {
            if (feverCountdownText != null)
            {
                // Mathf.Ceil を使って、10.2秒を "11" のように整数に繰り上げて表示する
                feverCountdownText.text = "FEVER: " + Mathf.Ceil(timeLeft).ToString();
            }
            yield return new WaitForSeconds(1f);
        }

        // カウントダウンテキストを非表示にする
        if (feverCountdownText != null)
        {
            feverCountdownText.gameObject.SetActive(false);
        }

        // スコア倍率を1に戻す
        scoreMultiplier = 1;
    }

    // OpeningManagerから終了の合図をもらうための窓口
    public void OnOpeningFinished()
    {
        isOpeningActive = false; // 「オープニング中」のスイッチをオフにする
    }

    // 他のスクリプトが、オープニング中かどうかを聞くための窓口
    public bool IsOpeningActive()
    {
        return isOpeningActive;
    }

    /// <summary>
    /// Reloads the score from the manager after something outside this class changed it, then runs
    /// the usual update chain.
    /// </summary>
    public void ForceScoreUpdate()
    {
        if (GameDataManager.Instance != null)
        {
            count = GameDataManager.Instance.currentScore;
        }
        UpdateCountText();
    }
}
