/*
 * Runs one shop entry. Each frame it shows the owned count and price, enables the button only
 * while the item is below its cap and affordable, and keeps buying while the pointer is held down.
 * Prices and counts live in GameDataManager.Instance. Start copies this item's price into
 * currentPrice. Each BuyItem spends that price through CountUP, raises it by priceIncrease, writes
 * it back, increments the count and applies the effect. TimeSkip has no count or cap and keeps a
 * fixed price. Every purchase refreshes the inventory display and spawns a floating +1 at the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopItemButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// The item type selects this button's price, count and cap fields and its effect. A new type
    /// needs its own case in the switches in Start, Update and BuyItem wherever it applies.
    /// </summary>
    public enum ItemType { ClickPowerUp, AutoClickPowerUp, AutoClickSpeedUp, CriticalRateUp, TimeSkip, BigClickPowerUp, BigAutoClickPowerUp, SuperUpgrade, CriticalMultiplierUp }

    [Header("アイテムの設定")]
    public ItemType itemType;
    /// <summary>
    /// This is added to the price after each purchase except TimeSkip. With a price of 100 and an
    /// increase of 10, purchases cost 100, 110, 120 and so on.
    /// </summary>
    public int priceIncrease = 10;
    /// <summary>
    /// Cast to int for click and auto-click power, so 1.9 becomes 1. It is passed as a float for
    /// auto-click speed, multiplied in for SuperUpgrade and added for CriticalMultiplierUp.
    /// CriticalRateUp and TimeSkip ignore it.
    /// </summary>
    public float effectValue = 1f;
    public AudioClip purchaseSound;

    [Header("長押し設定")]
    public float initialHoldDelay = 0.5f;
    public float purchaseInterval = 0.1f;

    [Header("参照するオブジェクト")]
    public Text priceText;
    public Text countText;
    public Image iconImage;
    public GameObject plusOnePrefab;
    public Transform canvasTransform;
    public GameObject cannotBuyOverlay;

    private bool isHolding = false;
    private float holdTimer = 0f;
    /// <summary>
    /// Set once a hold has bought anything, so OnPointerUp can cancel the click that the release
    /// would otherwise produce.
    /// </summary>
    private bool hasBoughtByHold = false;

    /// <summary>
    /// A local copy of this item's price. This component reads it from GameDataManager only in
    /// Start and writes it back on each purchase.
    /// </summary>
    private int currentPrice;
    private CountUP countManager;
    private Button myButton;
    private AudioSource audioSource;

    void Start()
    {
        countManager = FindAnyObjectByType<CountUP>();
        myButton = GetComponent<Button>();
        audioSource = GetComponent<AudioSource>();

        // This runs in Start, so GameDataManager.Instance must already exist by then.
        switch (itemType)
        {
            case ItemType.ClickPowerUp: currentPrice = GameDataManager.Instance.clickPowerUpPrice; break;
            case ItemType.AutoClickPowerUp: currentPrice = GameDataManager.Instance.autoClickPowerUpPrice; break;
            case ItemType.AutoClickSpeedUp: currentPrice = GameDataManager.Instance.autoClickSpeedUpPrice; break;
            case ItemType.CriticalRateUp: currentPrice = GameDataManager.Instance.criticalRateUpPrice; break;
            case ItemType.TimeSkip: currentPrice = GameDataManager.Instance.timeSkipPrice; break;
            case ItemType.BigClickPowerUp: currentPrice = GameDataManager.Instance.bigClickPowerUpPrice; break;
            case ItemType.BigAutoClickPowerUp: currentPrice = GameDataManager.Instance.bigAutoClickPowerUpPrice; break;
            case ItemType.SuperUpgrade: currentPrice = GameDataManager.Instance.superUpgradePrice; break;
            case ItemType.CriticalMultiplierUp: currentPrice = GameDataManager.Instance.criticalMultiplierUpPrice; break;
        }
    }

    void Update()
    {
        if (countManager == null || myButton == null || priceText == null) return;

        // TimeSkip has no case below and keeps the defaults of 0 and 99. The cap check skips
        // TimeSkip anyway.
        int currentCount = 0;
        int maxCount = 99;

        switch (itemType)
        {
            case ItemType.ClickPowerUp: currentCount = GameDataManager.Instance.clickPowerUpCount; maxCount = GameDataManager.Instance.clickPowerUpMaxCount; break;
            case ItemType.AutoClickPowerUp: currentCount = GameDataManager.Instance.autoClickPowerUpCount; maxCount = GameDataManager.Instance.autoClickPowerUpMaxCount; break;
            case ItemType.AutoClickSpeedUp: currentCount = GameDataManager.Instance.autoClickSpeedUpCount; maxCount = GameDataManager.Instance.autoClickSpeedUpMaxCount; break;
            case ItemType.CriticalRateUp: currentCount = GameDataManager.Instance.criticalRateUpCount; maxCount = GameDataManager.Instance.criticalRateUpMaxCount; break;
            case ItemType.BigClickPowerUp: currentCount = GameDataManager.Instance.bigClickPowerUpCount; maxCount = GameDataManager.Instance.bigClickPowerUpMaxCount; break;
            case ItemType.BigAutoClickPowerUp: currentCount = GameDataManager.Instance.bigAutoClickPowerUpCount; maxCount = GameDataManager.Instance.bigAutoClickPowerUpMaxCount; break;
            case ItemType.SuperUpgrade: currentCount = GameDataManager.Instance.superUpgradeCount; maxCount = GameDataManager.Instance.superUpgradeMaxCount; break;
            case ItemType.CriticalMultiplierUp: currentCount = GameDataManager.Instance.criticalMultiplierUpCount; maxCount = GameDataManager.Instance.criticalMultiplierUpMaxCount; break;
        }

        if (countText != null && itemType != ItemType.TimeSkip)
        {
            countText.text = "x" + currentCount;
        }

        // At the cap the button shows MAX and is disabled whatever the funds. This also stops
        // hold-buying, which needs the button to be interactable.
        if (itemType != ItemType.TimeSkip && currentCount >= maxCount)
        {
            priceText.text = "MAX";
            myButton.interactable = false;
            if (cannotBuyOverlay != null) cannotBuyOverlay.SetActive(true);
        }
        else
        {
            // The count is compared with currentPrice every frame, so the button turns on as soon
            // as the count reaches the price.
            priceText.text = "❤️" + FormatPrice(currentPrice);
            bool canAfford = countManager.GetCurrentCount() >= currentPrice;
            myButton.interactable = canAfford;
            if (cannotBuyOverlay != null) cannotBuyOverlay.SetActive(!canAfford);
        }

        // Holding waits initialHoldDelay, then buys every purchaseInterval. With 0.5 and 0.1, a
        // 1-second hold buys at about 0.5, 0.6 and so on up to 1.0, roughly 6 items. At most one
        // purchase happens per frame, so at a low frame rate a short interval buys less often.
        if (isHolding && myButton.interactable)
        {
            holdTimer -= Time.deltaTime;
            if (holdTimer <= 0f)
            {
                BuyItem();
                hasBoughtByHold = true;
                holdTimer = purchaseInterval;
            }
        }
    }

    /// <summary>
    /// Pointer down only arms the hold timer and clears the earlier hold flag. Nothing is bought
    /// here.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;
        holdTimer = initialHoldDelay;
        hasBoughtByHold = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
        // After a hold has bought, the release's click is dropped so it buys no extra item.
        if (hasBoughtByHold) eventData.eligibleForClick = false;
    }

    /// <summary>
    /// The affordability and cap checks are repeated here, so a call that arrives after funds or
    /// the cap changed does nothing.
    /// </summary>
    public void BuyItem()
    {
        if (countManager == null || countManager.GetCurrentCount() < currentPrice) return;

        switch (itemType)
        {
            case ItemType.ClickPowerUp: if (GameDataManager.Instance.clickPowerUpCount >= GameDataManager.Instance.clickPowerUpMaxCount) return; break;
            case ItemType.AutoClickPowerUp: if (GameDataManager.Instance.autoClickPowerUpCount >= GameDataManager.Instance.autoClickPowerUpMaxCount) return; break;
            case ItemType.AutoClickSpeedUp: if (GameDataManager.Instance.autoClickSpeedUpCount >= GameDataManager.Instance.autoClickSpeedUpMaxCount) return; break;
            case ItemType.CriticalRateUp: if (GameDataManager.Instance.criticalRateUpCount >= GameDataManager.Instance.criticalRateUpMaxCount) return; break;
            case ItemType.BigClickPowerUp: if (GameDataManager.Instance.bigClickPowerUpCount >= GameDataManager.Instance.bigClickPowerUpMaxCount) return; break;
            case ItemType.BigAutoClickPowerUp: if (GameDataManager.Instance.bigAutoClickPowerUpCount >= GameDataManager.Instance.bigAutoClickPowerUpMaxCount) return; break;
            case ItemType.SuperUpgrade: if (GameDataManager.Instance.superUpgradeCount >= GameDataManager.Instance.superUpgradeMaxCount) return; break;
            case ItemType.CriticalMultiplierUp: if (GameDataManager.Instance.criticalMultiplierUpCount >= GameDataManager.Instance.criticalMultiplierUpMaxCount) return; break;
        }

        if (audioSource != null && purchaseSound != null)
        {
            audioSource.PlayOneShot(purchaseSound);
        }

        // The old price is spent before it rises. Buying at 100 with an increase of 10 spends 100
        // and leaves 110 for the next purchase.
        countManager.SpendCount(currentPrice);
        if (itemType != ItemType.TimeSkip)
        {
            currentPrice += priceIncrease;
        }

        switch (itemType)
        {
            case ItemType.ClickPowerUp:
                GameDataManager.Instance.clickPowerUpPrice = currentPrice;
                GameDataManager.Instance.clickPowerUpCount++;
                // The Big variants call the same CountUP upgrades as the normal ones. Only their
                // price, count and cap fields differ, and effectValue sets the strength.
                countManager.UpgradeClickPower((int)effectValue);
                break;
            case ItemType.BigClickPowerUp:
                GameDataManager.Instance.bigClickPowerUpPrice = currentPrice;
                GameDataManager.Instance.bigClickPowerUpCount++;
                countManager.UpgradeClickPower((int)effectValue);
                break;
            case ItemType.AutoClickPowerUp:
                GameDataManager.Instance.autoClickPowerUpPrice = currentPrice;
                GameDataManager.Instance.autoClickPowerUpCount++;
                countManager.UpgradeAutoClickPower((int)effectValue);
                break;
            case ItemType.BigAutoClickPowerUp:
                GameDataManager.Instance.bigAutoClickPowerUpPrice = currentPrice;
                GameDataManager.Instance.bigAutoClickPowerUpCount++;
                countManager.UpgradeAutoClickPower((int)effectValue);
                break;
            case ItemType.SuperUpgrade:
                GameDataManager.Instance.superUpgradePrice = currentPrice;
                GameDataManager.Instance.superUpgradeCount++;
                // The effect multiplies. Two purchases at 1.5 give 2.25 times the earlier
                // multiplier.
                GameDataManager.Instance.buttonSpawnRateMultiplier *= effectValue;
                Debug.Log("ボタン出現頻度が " + effectValue + " 倍になりました！");
                break;
            case ItemType.AutoClickSpeedUp:
                GameDataManager.Instance.autoClickSpeedUpPrice = currentPrice;
                GameDataManager.Instance.autoClickSpeedUpCount++;
                countManager.UpgradeAutoClickSpeed(effectValue);
                break;
            case ItemType.CriticalRateUp:
                GameDataManager.Instance.criticalRateUpPrice = currentPrice;
                GameDataManager.Instance.criticalRateUpCount++;
                // criticalRate rises by exactly 1 per purchase, whatever effectValue is.
                GameDataManager.Instance.criticalRate++;
                break;
            case ItemType.CriticalMultiplierUp:
                GameDataManager.Instance.criticalMultiplierUpPrice = currentPrice;
                GameDataManager.Instance.criticalMultiplierUpCount++;
                GameDataManager.Instance.criticalMultiplier += effectValue;
                break;
            case ItemType.TimeSkip:
                GameDataManager.Instance.timeSkipPrice = currentPrice;
                // TimeSkip always passes a fixed 10. Its price stays unchanged because the
                // increase was skipped above.
                countManager.AddTimeSkipBonus(10);
                break;
        }

        // This runs after the state change, so the display reads the updated counts.
        InventoryUIManager.Instance.UpdateDisplay();

        if (plusOnePrefab != null && canvasTransform != null && iconImage != null)
        {
            GameObject newNumberObj = Instantiate(plusOnePrefab, canvasTransform);
            newNumberObj.transform.position = iconImage.transform.position;
            newNumberObj.transform.SetAsLastSibling();
            // The prefab must carry a FloatingNumber component, which receives the text +1.
            FloatingNumber numberScript = newNumberObj.GetComponent<FloatingNumber>();
            numberScript.SetText("+1");
        }
    }

    private string FormatPrice(int price)
    {
        // For billions and millions a trailing .0 is dropped, so 2,000,000 shows 2M and 2,500,000
        // shows 2.5M. Thousands keep the decimal, so 1000 shows 1.0k. The largest int,
        // 2,147,483,647, shows 2.1B.
        if (price >= 1000000000) { return (price / 1000000000f).ToString("F1").Replace(".0", "") + "B"; }
        if (price >= 1000000) { return (price / 1000000f).ToString("F1").Replace(".0", "") + "M"; }
        if (price >= 1000) { return (price / 1000f).ToString("F1") + "k"; }
        return price.ToString();
    }
}
