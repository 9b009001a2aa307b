/*
 * Toggles the selected locale between the first two entries of the available-locale list. From the
 * first entry it goes to the second, and from any other locale it goes back to the first. The list
 * needs at least two entries whenever the first one is selected.
 */
using UnityEngine;
using UnityEngine.Localization.Settings; // ★ Localizationの部品を使う宣言

public class LanguageSwitcher : MonoBehaviour
{
    // ★「言語切り替え」ボタンが押されたら、このメソッドを呼ぶ
    public void SwitchLanguage()
    {
        // 現在選択されている言語を取得
        var currentLocale = LocalizationSettings.SelectedLocale;

        // 言語のリストを取得
        var locales = LocalizationSettings.AvailableLocales.Locales;

        // もし、今の言語が日本語なら...
        if (currentLocale == locales[0])
        {
            // 英語に切り替える
            LocalizationSettings.SelectedLocale = locales[1];
        }
        else // それ以外（つまり英語なら）...
        {
            // 日本語に切り替える
            LocalizationSettings.SelectedLocale = locales[0];
        }
    }
}
