/*
 * Makes an Image blink by moving its alpha along a sine wave every frame while the object is
 * shown. StartAnimation shows the object and restarts the single stored coroutine, and
 * StopAnimation stops it and hides the object. The Image is cached in Awake, so it must be on the
 * same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// MonoBehaviour（＝PCで動く超基本プログラム）を使います
public class ContinueArrowAnimation : MonoBehaviour
{
    [Header("アニメーション設定")]
    public float fadeSpeed = 1f; // アニメーションの速さを調整

    private Image arrowImage;
    private Coroutine animationCoroutine;

    void Awake()
    {
        // "Image" コンポーネントが自分にあるか調べて、arrowImage変数に保存
        arrowImage = GetComponent<Image>();
    }

    /// <summary>
    /// 矢印のアニメーションを開始する（他スクリプトから呼び出す）
    /// </summary>
    public void StartAnimation()
    {
        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive object.
        gameObject.SetActive(true); // 自分自身を表示する
                                    // もしコルーチンが動いていたら、一度止める
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
        animationCoroutine = StartCoroutine(AnimateArrow());    // アニメーション開始！
    }

    /// <summary>
    /// 矢印のアニメーションを停止する（他スクリプトから呼び出す）
    /// </summary>
    public void StopAnimation()
    {
        // コルーチンを止める
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
        // オブジェクト自体を非表示にする
        gameObject.SetActive(false);
    }

    IEnumerator AnimateArrow()
    {
        // もし自分のComponentにImageがなかったら、このスクリプトも存在しないImageを点滅させようとしてエラーになる
        // Awake() で GetComponent を呼ぶのは適切
        Color startColor = arrowImage.color;

        // ランダムなtimeOffsetを生成し、各オブジェクトで矢印の点滅タイミングをずらす
        float timeOffset = Random.Range(0f, 100f);

        // 無限ループ
        while (true)
        {
            // (timeOffset + Time.time) と fadeSpeed を使って、0 から 1 の間をサインカーブで行き来させる
            float alpha = (Mathf.Sin((Time.time + timeOffset) * fadeSpeed) + 1) / 2f;
            // The RGB is captured once when the loop starts. With fadeSpeed 1 one full blink takes
            // 2π ≈ 6.3 seconds, and a fadeSpeed of 2 halves that.
            arrowImage.color = new Color(startColor.r, startColor.g, startColor.b, alpha);
            yield return null; // 次のフレームまで待つ
        }
    }
}
