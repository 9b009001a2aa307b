/*
 * Lets one button show a chosen sprite from characterSprites enlarged in an overlay panel, another
 * hide that panel, and a third load a different scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SimpleGallery : MonoBehaviour
{
    [Header("大きい画像表示用のUI")]
    public GameObject largeImagePanel;
    public Image largeImage;
    [Header("キャラクターの画像リスト")]
    public Sprite[] characterSprites;

    public void ShowLargeImage(int imageIndex)
    {
        // Out-of-range indexes such as -1 or Length are ignored, so the panel stays as it was and
        // keeps its previous sprite.
        if (imageIndex >= 0 && imageIndex < characterSprites.Length)
        {
            largeImage.sprite = characterSprites[imageIndex];
            largeImagePanel.SetActive(true);
        }
    }

    public void CloseLargeImage()
    {
        largeImagePanel.SetActive(false);
    }

    // ギャラリーからメインゲームシーンへ戻るボタン用
    public void GoToMainScene()
    {
        SceneManager.LoadScene("mypro0");
    }
}
