/*
 * Turns drags and taps on a UI element into OnCharacterClick calls on countManager and sometimes
 * gives the element a brief random jolt. Update counts down a cooldown that throttles drags, while
 * taps have no limit. Both input paths go through TryTwitch, which offsets the element from the
 * position saved in Start. Update moves it back to that position once twitchDuration has passed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeDetector : MonoBehaviour, IDragHandler, IPointerClickHandler
{
    public CountUP countManager;
    public float swipeCooldown = 0.1f;
    /// <summary>
    /// Seconds left before another drag can count; 0 or less means the next drag counts.
    /// </summary>
    private float swipeTimer = 0f;

    [Header("ランダムな揺れの設定")]
    public float twitchProbability = 0.2f; // 揺れが発生する確率 (20%)
    public float twitchAmount = 5f;        // 揺れの大きさ (5 ピクセル)
    public float twitchDuration = 0.05f;   // 揺れ続ける時間 (0.05 秒)

    // 内部で使われる変数
    private float twitchTimer = 0f;
    /// <summary>
    /// Every twitch offsets from this rest position and returns to it, so if the element is moved
    /// somewhere else after Start, the next twitch snaps it back here.
    /// </summary>
    private Vector3 originalPosition;
    private bool isTwitching = false;

    void Start()
    {
        // ゲームが始まった時の、画像の本来の位置を保存しておく
        originalPosition = transform.localPosition;
    }

    void Update()
    {
        // スワイプのクールダウン処理
        if (swipeTimer > 0)
        {
            swipeTimer -= Time.deltaTime;
        }

        // ★★★ 揺れ状態を終了させる処理 ★★★
        if (isTwitching)
        {
            twitchTimer += Time.deltaTime;
            if (twitchTimer >= twitchDuration)
            {
                // 揺れの時間が経過したら、画像を本来の位置に戻し、揺れ状態を解除
                transform.localPosition = originalPosition;
                isTwitching = false;
            }
        }
    }

    // ドラッグ（スワイプ）で呼ばれる
    public void OnDrag(PointerEventData eventData)
    {
        // A single swipe raises many drag events. With the 0.1 s default, about ten of them per
        // second count. The cooldown restarts even when countManager is missing.
        if (swipeTimer <= 0)
        {
            if (countManager != null)
            {
                countManager.OnCharacterClick();
                TryTwitch(); // ★揺れを試みる
            }
            swipeTimer = swipeCooldown;
        }
    }

    // クリックやタップで呼ばれる
    public void OnPointerClick(PointerEventData eventData)
    {
        // There is no cooldown here, so every tap counts.
        if (countManager != null)
        {
            countManager.OnCharacterClick();
            TryTwitch(); // ★揺れを試みる
        }
    }

    // ★★★ 揺れの発生を試みるメソッド ★★★
    private void TryTwitch()
    {
        // 今揺れていない場合で、かつ、確率の判定を通過した場合のみ実行
        if (!isTwitching && Random.value <= twitchProbability)
        {
            // X方向とY方向に、設定した範囲内でランダムなずれを計算
            float randomX = Random.Range(-twitchAmount, twitchAmount);
            float randomY = Random.Range(-twitchAmount, twitchAmount);

            // 画像の位置を、ずらした位置に設定
            transform.localPosition = originalPosition + new Vector3(randomX, randomY, 0);

            // 揺れ状態の管理を開始
            twitchTimer = 0f;
            isTwitching = true;
        }
    }
}
