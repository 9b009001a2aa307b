/*
 * Plays scripted dialogue one line at a time with a typewriter effect, then hands control back to
 * the CountUP that started it. StartOpening shows the object and starts typing the first line.
 * Each OnScreenClick either finishes the line being typed or moves to the next one. After the last
 * line, EndOpening hides the object and calls OnOpeningFinished. The click handler and the typing
 * coroutine share isTyping and typingCoroutine. The selected locale picks the sentence field: the
 * first available locale reads sentenceJP, and any other reads sentenceEN.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

public class OpeningManager : MonoBehaviour
{
    [System.Serializable]
    public struct DialogueLine
    {
        public string speakerName;
        [TextArea(3, 5)]
        public string sentenceJP; // 日本語セリフ
        [TextArea(3, 5)]
        public string sentenceEN; // 英語セリフ
    }

    [Header("UI参照")]
    public TextMeshProUGUI speakerNameText;
    public TextMeshProUGUI sentenceText;
    public GameObject dialoguePanel;

    [Header("会話データ")]
    public DialogueLine[] dialogueLines;

    [Header("演出設定")]
    public float typingSpeed = 0.05f;
    public AudioClip typingSound;

    private CountUP countUpManager;
    private int currentLineIndex = 0;
    private AudioSource audioSource;
    private bool isTyping = false;
    private Coroutine typingCoroutine;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // If the object has no AudioSource, one is added here, so TypeSentence always has a source
        // for PlayOneShot.
        if (audioSource == null)
        {
            // このオブジェクトに直接AudioSourceを追加
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void StartOpening(CountUP manager)
    {
        gameObject.SetActive(true);
        countUpManager = manager;
        currentLineIndex = 0;
        // Making it the last sibling draws it above the other UI children of the same parent.
        transform.SetAsLastSibling();
        ShowLine(currentLineIndex);
    }

    public void OnScreenClick()
    {
        if (isTyping)
        {
            // タイピング中にクリックされたら、すぐに全部表示する
            if (typingCoroutine != null) StopCoroutine(typingCoroutine);
            // Stopping the coroutine leaves half-typed text behind, so the full sentence replaces
            // it. The next click then advances.
            sentenceText.text = GetCurrentSentence();
            isTyping = false;
        }
        else
        {
            // 次のセリフへ
            currentLineIndex++;
            // With 3 lines, the click after index 2 raises the index to 3 and ends the opening
            // instead of showing a line.
            if (currentLineIndex < dialogueLines.Length)
            {
                ShowLine(currentLineIndex);
            }
            else
            {
                EndOpening();
            }
        }
    }

    private void ShowLine(int index)
    {
        speakerNameText.text = dialogueLines[index].speakerName;

        if (typingCoroutine != null) StopCoroutine(typingCoroutine);
        // GetCurrentSentence reads currentLineIndex, not index, so the two must match.
        // StartOpening and OnScreenClick keep them equal.
        typingCoroutine = StartCoroutine(TypeSentence(GetCurrentSentence()));
    }

    private IEnumerator TypeSentence(string sentence)
    {
        isTyping = true;
        sentenceText.text = "";

        // Each character waits typingSpeed seconds. A 20-character line at 0.05 takes about 1
        // second.
        foreach (char letter in sentence.ToCharArray())
        {
            sentenceText.text += letter;

            // 文字がタイプされたら、効果音を再生する
            if (typingSound != null)
            {
                audioSource.PlayOneShot(typingSound);
            }

            yield return new WaitForSeconds(typingSpeed);
        }
        isTyping = false;
    }

    private string GetCurrentSentence()
    {
        // The locale is read on every call, so a language change mid-opening shows up on the next
        // skip or line. An empty locale list falls through to sentenceEN.
        var currentLocale = LocalizationSettings.SelectedLocale;
        var locales = LocalizationSettings.AvailableLocales.Locales;

        // もし、今の言語が最初の言語（日本語）なら、日本語セリフを返す
        if (locales.Count > 0 && currentLocale == locales[0])
        {
            return dialogueLines[currentLineIndex].sentenceJP;
        }

        // それ以外（英語）なら、英語セリフを返す
        return dialogueLines[currentLineIndex].sentenceEN;
    }

    private void EndOpening()
    {
        gameObject.SetActive(false);
        // If StartOpening was given no manager, only the object is hidden.
        if (countUpManager != null)
        {
            countUpManager.OnOpeningFinished();
        }
    }
}
