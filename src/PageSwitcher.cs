/*
 * Shows one of two shop pages at a time, and closes the shop by hiding the parent of the upgrade
 * page. ShowDefaultPage shows the upgrade page. SwitchPage flips both pages, so exactly one stays
 * visible only if exactly one was visible before.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageSwitcher : MonoBehaviour
{
    [Header("切り替えるページ")]
    public GameObject upgradePage; // 強化ページのオブジェクト
    public GameObject consumablePage; // 消耗品ページのオブジェクト

    // ★★★ ゲーム開始時にデフォルトページを表示するための専用の命令 ★★★
    public void ShowDefaultPage()
    {
        if (upgradePage != null && consumablePage != null)
        {
            upgradePage.SetActive(true);
            consumablePage.SetActive(false);
        }
    }

    // 左矢印・右矢印ボタンに設定する、通常のページ切り替え命令
    public void SwitchPage()
    {
        if (upgradePage != null && consumablePage != null)
        {
            upgradePage.SetActive(!upgradePage.activeSelf);
            consumablePage.SetActive(!consumablePage.activeSelf);
        }
    }
    public void CloseShopPanel()
    {
        // UIManagerを探して、決定音を鳴らす
        UIManager uiManager = FindObjectOfType<UIManager>();
        if (uiManager != null)
        {
            uiManager.PlayButtonClickSound();
        }

        if (upgradePage != null)
        {
            // This hides upgradePage's parent as the shop panel. If upgradePage is unassigned,
            // nothing closes, though the click sound still plays.
            upgradePage.transform.parent.gameObject.SetActive(false);
        }
    }
}
