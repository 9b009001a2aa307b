/*
 * Shows one gallery entry: Setup stores the character data and shows its sprite. A locked
 * character is tinted gray with its button disabled, and an unlocked one is shown in white and
 * clickable. OnClick logs the stored character's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryButton : MonoBehaviour
{
    public Image characterImage;
    public Button myButton;

    private CharacterData _characterData;

    public void Setup(CharacterData data)
    {
        _characterData = data;
        characterImage.sprite = data.characterSprite;

        if (data.isUnlocked)
        {
            characterImage.color = Color.white;
            myButton.interactable = true;
        }
        else
        {
            characterImage.color = Color.gray;
            myButton.interactable = false;
        }
    }

    public void OnClick()
    {
        Debug.Log(_characterData.characterName + " が選択されました。");
    }
}
