using UnityEngine;
using UnityEngine.UI;

// MonoBehaviour（＝PCで動く超基本プログラム）を使いたいという宣言
public class FloatingNumber : MonoBehaviour
{
    // --- 動きの設定 ---
    // 1秒間に上昇する速さ
    public float moveSpeed = 50f;
    // 消えるまでの時間
    public float lifeTime = 0.7f;

    // Textコンポーネントを取得するための箱
    private Text textComponent;
    // 生まれてからの時間を計るタイマー
    private float timer;

    /// <summary>
    /// Self-destruct is set in Awake, so lifeTime must be set before the object spawns; later
    /// changes only affect the fade.
    /// </summary>
    void Awake()
    {
        // 自分の子供から、Textコンポーネントを取得しておく
        textComponent = GetComponentInChildren<Text>();

        // lifeTime 秒後に、このゲームオブジェクト全体を消滅させる
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        // 毎フレーム、上に向かって移動する
        // "Vector3" は3D空間の座標（X, Y, Z）を扱うためのデータの型
        // つまり transform.position += new Vector3(0, moveSpeed * Time.deltaTime, 0); の意味は、X と Z は変わらず（0なので）、
        // Y 座標だけに moveSpeed * Time.deltaTime を加算するということ
        // moveSpeed * Time.deltaTime でなく、moveSpeed だと、スマホによってカクカク動く可能性がある
        transform.position += new Vector3(0, moveSpeed * Time.deltaTime, 0);

        // タイマーを進める
        timer += Time.deltaTime;

        // もしテキストコンポーネントが設定されていたら、透明にしていく
        if (textComponent != null)
        {
            // timer / lifeTime が 0からスタートして、1に近づいていく
            // つまり、1 - alphaMix は 1 から 0 に近づいていくので、時間とともに透明になっていく
            float alphaMix = timer / lifeTime;

            // Colorの構造体で、RGBAを設定している。最後のalphaの部分を変更している
            textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 1 - alphaMix);

        }
    }

    // 表示する文字を設定する
    public void SetText(string text)
    {
        if (textComponent != null)
        {
            textComponent.text = text;
        }
    }

    // 文字色を設定する
    public void SetColor(Color newColor)
    {
        if (textComponent != null)
        {
            // This resets alpha to newColor's, and the next Update fades from there.
            textComponent.color = newColor;
        }
    }
}
