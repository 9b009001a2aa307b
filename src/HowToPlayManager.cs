/*
 * Runs a paged help panel. OpenPanel returns to the first page, shows a blocker and scales the
 * panel from 90% to full size over 0.1 s. The next and previous calls move within the pages list,
 * play a sound and refresh the display. The display shows only the current page, updates the "n /
 * total" label and hides whichever arrow would go past an end. ClosePanel hides the panel and
 * blocker at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class HowToPlayManager : MonoBehaviour
{
    [Header("UIの設定")]
    public GameObject howToPlayPanel;
    public List<GameObject> pages;
    public TextMeshProUGUI pageNumberText;
    public Button nextButton;
    public Button backButton;
    public GameObject blockerPanel;

    [Header("効果音")]
    public AudioClip pageTurnSound;

    private int currentPageIndex;
    private AudioSource audioSource;

    void Start()
    {
        // If no AudioSource exists one is added, so every page turn after Start has a source to
        // play through.
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void OpenPanel()
    {
        currentPageIndex = 0;
        // Needs at least one page, since UpdatePageDisplay indexes pages[currentPageIndex].
        UpdatePageDisplay();

        if (blockerPanel != null)
        {
            blockerPanel.SetActive(true);
        }

        // The scaling coroutine activates the panel itself after setting its starting scale.
        StartCoroutine(AnimatePanelScale(howToPlayPanel, Vector3.one * 0.9f, Vector3.one, 0.1f));
    }

    public void ClosePanel()
    {
        howToPlayPanel.SetActive(false);
        if (blockerPanel != null)
        {
            blockerPanel.SetActive(false);
        }
    }

    public void GoToNextPage()
    {
        // The index stays within 0..Count-1 even if called while the matching button is hidden.
        if (currentPageIndex < pages.Count - 1)
        {
            PlayPageTurnSound();
            currentPageIndex++;
            UpdatePageDisplay();
        }
    }

    public void GoToPreviousPage()
    {
        if (currentPageIndex > 0)
        {
            PlayPageTurnSound();
            currentPageIndex--;
            UpdatePageDisplay();
        }
    }

    private void PlayPageTurnSound()
    {
        if (audioSource != null && pageTurnSound != null)
        {
            audioSource.PlayOneShot(pageTurnSound);

        }
    }

    private void UpdatePageDisplay()
    {
        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].SetActive(false);
        }
        pages[currentPageIndex].SetActive(true);
        // Index 0 of five pages shows "1 / 5".
        pageNumberText.text = (currentPageIndex + 1) + " / " + pages.Count;
        backButton.gameObject.SetActive(currentPageIndex > 0);
        nextButton.gameObject.SetActive(currentPageIndex < pages.Count - 1);
    }

    private IEnumerator AnimatePanelScale(GameObject panel, Vector3 startScale, Vector3 endScale, float duration)
    {
        panel.transform.localScale = startScale;
        panel.SetActive(true);
        float timer = 0f;
        while (timer < duration)
        {
            panel.transform.localScale = Vector3.Lerp(startScale, endScale, timer / duration);
            // Uses scaled time, so a slower Time.timeScale lengthens the 0.1 s open animation.
            timer += Time.deltaTime;
            yield return null;
        }
        panel.transform.localScale = endScale;
        // Only an end scale of zero hides the panel; OpenPanel passes Vector3.one, so the panel
        // stays active.
        if (endScale == Vector3.zero)
        {
            panel.SetActive(false);
        }
    }
}
