/*
 * Builds a gallery of character thumbnails from a configured list and shows it. Thumbnails are
 * locked when GameDataManager reports their character as not unlocked. Opening the panel destroys
 * and rebuilds every thumbnail, so unlock changes appear on each open. Clicking an unlocked
 * thumbnail shows its full-body sprite in the large viewer. Locked thumbnails are grey, not
 * clickable, and labelled with the unlock score from the character database or with ??? when no
 * entry is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// characterName links a pair to the unlock check and to the characterDatabase entry by exact
/// string match.
/// </summary>
[System.Serializable]
public class GalleryImagePair
{
    public string characterName; // ★キャラ名
    public Sprite thumbnailImage;
    public Sprite fullBodyImage;
    public string displayText;
}

public class PopupGalleryManager : MonoBehaviour
{
    [Header("ギャラリーのUI部品")]
    public GameObject galleryPanel;
    public GameObject largeImageViewer;
    public Image largeImageComponent;

    [Header("サムネイル生成用")]
    public GameObject thumbnailPrefab;
    public Transform thumbnailContainer;

    [Header("表示する画像のペアリスト")]
    public List<GalleryImagePair> imagePairs;

    void Start()
    {
        galleryPanel.SetActive(false);
        largeImageViewer.SetActive(false);
    }

    public void GenerateThumbnails()
    {
        // 古いサムネイルを削除
        foreach (Transform child in thumbnailContainer)
        {
            // Destroy takes effect only at the end of the frame, so removing children while
            // looping over the container does not disturb this loop.
            Destroy(child.gameObject);
        }

        // 画像が登録されているペアごとにサムネイルを生成
        foreach (var pair in imagePairs)
        {
            // The prefab needs an Image and a Button on its root. A TextMeshProUGUI label in its
            // children is optional.
            GameObject thumbnailObj = Instantiate(thumbnailPrefab, thumbnailContainer);
            Image thumbnailImage = thumbnailObj.GetComponent<Image>();
            Button thumbnailButton = thumbnailObj.GetComponent<Button>();
            TextMeshProUGUI buttonText = thumbnailObj.GetComponentInChildren<TextMeshProUGUI>();

            thumbnailImage.sprite = pair.thumbnailImage;
            if (buttonText != null)
            {
                buttonText.text = pair.displayText;
            }

            // ★解放状態に応じて見た目とクリック挙動を変える
            if (GameDataManager.Instance.IsCharacterUnlocked(pair.characterName))
            {
                // 解放済みなら、通常通り表示してクリック可能にする
                thumbnailImage.color = Color.white;
                thumbnailButton.interactable = true;
                // The lambda captures this iteration's pair, so each button opens its own image.
                // The listener goes away with the button on the next rebuild.
                thumbnailButton.onClick.AddListener(() => ShowLargeImage(pair.fullBodyImage));
            }
            else
            {
                // 未解放なら、暗くしてクリック不可にする
                thumbnailImage.color = Color.gray;
                thumbnailButton.interactable = false;

                // Lookup is by name, and the first match wins. An entry with unlockScore 500 shows
                // a heart followed by 500, replacing the displayText set above.
                CharacterData data = GameDataManager.Instance.characterDatabase.Find(c => c.characterName == pair.characterName);
                if (data != null && buttonText != null)
                {
                    // どれくらいの点数で解放されるかを表示する例
                    buttonText.text = "❤️" + data.unlockScore.ToString();
                }
                else if (buttonText != null)
                {
                    buttonText.text = "???";
                }
            }
        }
    }

    private void ShowLargeImage(Sprite imageToShow)
    {
        largeImageComponent.sprite = imageToShow;
        largeImageViewer.SetActive(true);
    }

    public void OpenGalleryPanel()
    {
        galleryPanel.SetActive(true);
        largeImageViewer.SetActive(false);
        GenerateThumbnails(); // ギャラリーを開いたらサムネイルを生成
    }

    public void CloseGalleryPanel()
    {
        FindObjectOfType<UIManager>()?.PlayButtonClickSound();

        galleryPanel.SetActive(false);
        largeImageViewer.SetActive(false);
    }

    public void CloseLargeImageViewer()
    {
        FindObjectOfType<UIManager>()?.PlayButtonClickSound();

        largeImageViewer.SetActive(false);
    }
}
