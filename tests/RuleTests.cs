// The rules the jobs rest on: the shop's price labels and the save data's keys.
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void PriceLabelsShortenThousandsMillionsAndBillions()
    {
        // Prices of 999 and below show in full. Thousands show one decimal even when it is zero
        // (1000 → 1.0k). Millions and billions drop a zero decimal (2M, 1B) but keep 1.5.
        StartWith(("CurrentScore", 100), ("ClickPowerUpPrice", 999), ("AutoClickPowerUpPrice", 1000), ("AutoClickSpeedUpPrice", 1500000),
            ("CriticalRateUpPrice", 2000000), ("BigClickPowerUpPrice", 1500000000), ("SuperUpgradePrice", 1000000000));
        Do("click ShopButton");
        Assert.Equal("❤️999", TextOf("ClickPowerUpPrice"));
        Assert.Equal("❤️1.0k", TextOf("AutoClickPowerUpPrice"));
        Assert.Equal("❤️1.5M", TextOf("AutoClickSpeedUpPrice"));
        Assert.Equal("❤️2M", TextOf("CriticalRateUpPrice"));
        Assert.Equal("❤️1.5B", TextOf("BigClickPowerUpPrice"));
        Assert.Equal("❤️1B", TextOf("SuperUpgradePrice"));
    }

    /// <summary>
    /// Lists every public field of GameDataSO, looked up by the same name on GameDataManager, plus
    /// buttonSpawnRateMultiplier.
    /// </summary>
    static FieldInfo[] SavedFields => typeof(GameDataSO).GetFields().Select(f => typeof(GameDataManager).GetField(f.Name))
        .Append(typeof(GameDataManager).GetField("buttonSpawnRateMultiplier")).ToArray();

    [Fact]
    public void EverySavedValueComesBackAndDeleteRemovesEveryKey()
    {
        SkipOpening();
        var data = GameDataManager.Instance;
        int n = 1;
        // Ints get n and floats get n + 0.5 as n counts up, so every saved value is distinct.
        foreach (var field in SavedFields)
            field.SetValue(data, field.FieldType == typeof(int) ? n++ : (object)(n++ + 0.5f));
        data.isAutoSaveEnabled = false;
        data.characterDatabase[3].isUnlocked = true;
        data.ManualSave();
        var saved = SavedFields.Select(f => f.GetValue(data)).ToArray();

        NewWorld();
        Assert.Equal(saved, SavedFields.Select(f => f.GetValue(GameDataManager.Instance)).ToArray());
        Assert.False(GameDataManager.Instance.isAutoSaveEnabled);
        Assert.True(GameDataManager.Instance.IsCharacterUnlocked(data.characterDatabase[3].characterName));
        Assert.False(GameDataManager.Instance.IsCharacterUnlocked("Evo500"));

        Do("click SettingsButton", "click DeleteDataButton", "click YesButton");
        // Deleting the data leaves the PlayerPrefs file with no lines at all.
        Assert.Empty(File.ReadAllLines(prefsPath));
    }

    [Fact]
    public void KeysMissingFromAnOlderSaveTakeTheInitialValues()
    {
        StartWith(("CurrentScore", 5));
        var data = GameDataManager.Instance;
        // For every field but the two excluded, a key missing from the save must take its value
        // from initialData.
        foreach (var field in SavedFields.Where(f => f.Name != "currentScore" && f.Name != "buttonSpawnRateMultiplier"))
            Assert.Equal(typeof(GameDataSO).GetField(field.Name).GetValue(data.initialData), field.GetValue(data));
        Assert.True(data.IsCharacterUnlocked("Original"));
    }
}
