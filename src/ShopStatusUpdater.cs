/*
 * Refreshes four shop stat labels every frame from CountUP and GameDataManager. All four Text
 * fields must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopStatusUpdater : MonoBehaviour
{
    [Header("表示用テキスト")]
    public Text clickPowerText;
    public Text autoClickPowerText;
    public Text autoClickIntervalText;
    public Text criticalRateText;

    private CountUP countManager;


    void Start()
    {
        countManager = FindObjectOfType<CountUP>();
    }

    void Update()
    {
        if (countManager != null)
        {
            clickPowerText.text = countManager.GetClickPower().ToString();
            autoClickPowerText.text = countManager.GetAutoClickPower().ToString();
            // The interval is multiplied by 1000 and truncated, so 1.25 shows 1250 and 0.0005
            // shows 0.
            int displayMs = (int)(countManager.GetAutoClickInterval() * 1000f);
            autoClickIntervalText.text = displayMs.ToString();
            criticalRateText.text = GameDataManager.Instance.criticalRate.ToString();
        }
    }
}
