using UnityEngine;
using UnityEngine.UI;

// このファイルは「表情画像をクリックすると全身を出す」って意味になる
// 役割は、画像クリック時に表示する画像を全身画像に切り替えること
public class DisplayFaceOnClick : MonoBehaviour
{
    // 「切り替える表示用の画像」を入れるスロット
    public Image displayAreaImage;

    // 「全身の画像」を入れるスロット
    public Sprite fullBodySprite;

    // 外から "OnButtonClick" という名前で呼びかけを受け取る
    public void OnButtonClick()
    {

        // displayAreaImage が持っているSpriteを、fullBodySpriteに入ってる全身画像に差し替える
        // ※ 一回差し替えると戻らない
        displayAreaImage.sprite = fullBodySprite;
    }
}
