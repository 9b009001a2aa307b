/*
 * Rebuilds a row of inventory icons from the item counts held by GameDataManager. Awake registers
 * this object in Instance, Start builds once, and other code calls UpdateDisplay after counts
 * change. Each rebuild destroys every child of the panel, then adds one icon per item type whose
 * count is above zero, in a fixed order. Each icon shows its sprite and an "x" count label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryUIManager : MonoBehaviour
{
    public static InventoryUIManager Instance;

    [Header("UIの設定")]
    public Transform inventoryPanel;
    public GameObject inventoryIconPrefab;

    [Header("アイテムの画像")]
    public Sprite clickPowerUpSprite;
    public Sprite autoClickPowerUpSprite;
    public Sprite autoClickSpeedUpSprite;
    public Sprite criticalRateUpSprite;
    public Sprite bigClickPowerUpSprite;
    public Sprite bigAutoClickPowerUpSprite;
    public Sprite criticalMultiplierUpSprite;
    public Sprite superUpgradeSprite;

    void Awake()
    {
        // Assigned with no duplicate check, so the most recent instance to wake replaces any
        // earlier one.
        Instance = this;
    }

    void Start()
    {
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        foreach (Transform child in inventoryPanel)
        {
            // Destroy takes effect at the end of the frame, so the old icons still exist while the
            // new ones are added this frame.
            Destroy(child.gameObject);
        }

        // Requires GameDataManager.Instance to be set already, which its Awake does when it loads.
        if (GameDataManager.Instance.clickPowerUpCount > 0)
        {
            CreateIcon(clickPowerUpSprite, GameDataManager.Instance.clickPowerUpCount);
        }
        if (GameDataManager.Instance.autoClickPowerUpCount > 0)
        {
            CreateIcon(autoClickPowerUpSprite, GameDataManager.Instance.autoClickPowerUpCount);
        }
        if (GameDataManager.Instance.autoClickSpeedUpCount > 0)
        {
            CreateIcon(autoClickSpeedUpSprite, GameDataManager.Instance.autoClickSpeedUpCount);
        }
        if (GameDataManager.Instance.criticalRateUpCount > 0)
        {
            CreateIcon(criticalRateUpSprite, GameDataManager.Instance.criticalRateUpCount);
        }
        if (GameDataManager.Instance.bigClickPowerUpCount > 0)
        {
            CreateIcon(bigClickPowerUpSprite, GameDataManager.Instance.bigClickPowerUpCount);
        }
        if (GameDataManager.Instance.bigAutoClickPowerUpCount > 0)
        {
            CreateIcon(bigAutoClickPowerUpSprite, GameDataManager.Instance.bigAutoClickPowerUpCount);
        }
        if (GameDataManager.Instance.criticalMultiplierUpCount > 0)
        {
            CreateIcon(criticalMultiplierUpSprite, GameDataManager.Instance.criticalMultiplierUpCount);
        }
        if (GameDataManager.Instance.superUpgradeCount > 0)
        {
            CreateIcon(superUpgradeSprite, GameDataManager.Instance.superUpgradeCount);
        }
    }
    /// <summary>
    /// The prefab needs an Image on its root and a TextMeshProUGUI below it; a count of 3 shows
    /// "x3".
    /// </summary>
    private void CreateIcon(Sprite iconSprite, int count)
    {
        GameObject icon = Instantiate(inventoryIconPrefab, inventoryPanel);
        icon.GetComponent<Image>().sprite = iconSprite;
        icon.GetComponentInChildren<TextMeshProUGUI>().text = "x" + count;
    }
    /// <summary>
    /// Same as CreateIcon, but writes the given text as-is instead of an "x" count.
    /// </summary>
    private void CreateIconWithText(Sprite iconSprite, string text)
    {
        GameObject icon = Instantiate(inventoryIconPrefab, inventoryPanel);
        icon.GetComponent<Image>().sprite = iconSprite;
        icon.GetComponentInChildren<TextMeshProUGUI>().text = text;
    }

}
