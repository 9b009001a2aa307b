/*
 * Fills the content panel at start with one GalleryButton per entry in GameDataManager's character
 * database, in database order, and hands each button its data through Setup.
 */
using UnityEngine;

public class GalleryManager : MonoBehaviour
{
    public GameObject galleryButtonPrefab;
    public Transform contentPanel;

    void Start()
    {
        foreach (var data in GameDataManager.Instance.characterDatabase)
        {
            GameObject buttonGO = Instantiate(galleryButtonPrefab, contentPanel);
            GalleryButton galleryButton = buttonGO.GetComponent<GalleryButton>();
            galleryButton.Setup(data);
        }

    }
}
