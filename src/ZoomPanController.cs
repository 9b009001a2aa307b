/*
 * Scales a UI element from a slider value and moves it with pointer drags, both through its own
 * RectTransform. Drag handling needs Awake to find a parent Canvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ZoomPanController : MonoBehaviour, IDragHandler
{
    [Header("ズームの設定")]
    public float minZoom = 1.0f; // 最小倍率
    /// <summary>
    /// OnZoom maps a slider value of 0.5 to 2.0 with these defaults, and Mathf.Lerp clamps values
    /// outside 0 to 1.
    /// </summary>
    public float maxZoom = 3.0f; // 最大倍率

    private RectTransform rectTransform;
    private Canvas canvas;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Drag deltas are divided by this canvas's scaleFactor to turn screen pixels into canvas
        // units, so 20 px at factor 2 moves the element 10 units.
        canvas = GetComponentInParent<Canvas>();
    }

    // スライダーの値が変更された時に呼ばれるメソッド
    public void OnZoom(float sliderValue)
    {
        // スライダーの値(0～1)を、minZoomとmaxZoomの間の値に変換して拡大率を計算
        float zoomFactor = Mathf.Lerp(minZoom, maxZoom, sliderValue);

        // 計算した拡大率を、画像のスケールに適用
        rectTransform.localScale = new Vector3(zoomFactor, zoomFactor, 1);
    }

    // 画像がドラッグされた時に呼ばれるメソッド
    public void OnDrag(PointerEventData eventData)
    {
        // マウスの移動量に合わせて、画像の位置を移動させる
        rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }
}
