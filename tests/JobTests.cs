// One test a job, each driving the scenes the start builds as a player would.
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    /// <summary>
    /// Reads the sprite name of the Image on the named object. GameObject.Find only returns active
    /// objects, so this throws when the object is hidden.
    /// </summary>
    static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Returns the text of the first TextMeshProUGUI under the button, which the bonus test reads
    /// as the seconds left on its countdown.
    /// </summary>
    static string Countdown(string button) => Find(button).GetComponentInChildren<TextMeshProUGUI>().text;

    [Fact]
    public void TappingAndSwipingTheCharacterAddClickPower()
    {
        SkipOpening();
        // A tap pays the starting click power of 10, and a 40-pixel horizontal drag pays the same
        // 10 again.
        Do("click Character");
        Assert.Equal("❤ 10", Score);
        Do("drag Character 40 0");
        Assert.Equal("❤ 20", Score);
        // A critical rate of 100 makes every tap critical. The score goes from 20 to 35, so a
        // critical tap pays 15, half as much again as the click power of 10.
        GameDataManager.Instance.criticalRate = 100;
        Do("click Character");
        Assert.Equal("❤ 35", Score);
    }

    [Fact]
    public void AutoClickIncomeArrivesEachInterval()
    {
        SkipOpening();
        Do("click Character", "click Character", "click Character", "click Character");
        // Four taps give 40 and 5 remain after the purchase, so the first auto-click upgrade costs
        // 35 here. Closing the shop before the waits lets the income run with no panel open.
        Do("click ShopButton", "click BuyAutoClickPowerUp", "click CloseShopButton");
        Assert.Equal("❤ 5", Score);
        // Checking after 1.5 seconds, not 1, puts the first one-second tick clearly behind the
        // check. Each later second adds the auto click power of 1.
        Do("wait 1.5");
        Assert.Equal("❤ 6", Score);
        Do("wait 1");
        Assert.Equal("❤ 7", Score);
    }

    [Fact]
    public void AScoreTierEvolvesTheCharacterAndUnlocksItsGalleryEntry()
    {
        // 490 plus one tap of 10 reaches the 500 tier. That single click must swap the sprite,
        // mark the gallery entry unlocked and write its PlayerPrefs key at once.
        StartWith(("CurrentScore", 490));
        Assert.Equal("Original", Sprite("Character"));
        Do("click Character");
        Assert.Equal("Evo500", Sprite("Character"));
        Assert.True(GameDataManager.Instance.IsCharacterUnlocked("Evo500"));
        Assert.Equal(1, PlayerPrefs.GetInt("Character_Evo500_Unlocked"));
    }

    [Fact]
    public void TheTrialEndsAtItsScoreBehindABlocker()
    {
        // With an auto click power of 5, the first tick lifts 1195 to exactly 1200, the trial's
        // end score.
        StartWith(("CurrentScore", 1195), ("AutoClickPower", 5));
        Do("wait 1.5");
        Assert.Equal("❤ 1,200", Score);
        Assert.True(Shown("TrialEndPanel") && Shown("TrialEndBlocker"));
        // While the trial panel and blocker are up, neither waiting nor tapping changes the score.
        Do("wait 3", "click Character");
        Assert.Equal("❤ 1,200", Score);
        Do("click TrialEndBackButton");
        Assert.False(Shown("TrialEndPanel") || Shown("TrialEndBlocker"));
        // Once the back button removes both, taps pay 10 again, which takes the score past the
        // trial score.
        Do("click Character");
        Assert.Equal("❤ 1,210", Score);
    }

    [Fact]
    public void BuyingRaisesThePriceAndRefusesWhatCannotBeHad()
    {
        StartWith(("CurrentScore", 1000));
        // From 1000, the first click power-up costs 20 and leaves 980. Its price then rises to 30,
        // and the status shows the click power 10 plus 1.
        Do("click ShopButton", "click BuyClickPowerUp");
        Assert.Equal("❤ 980", Score);
        Assert.Equal("❤️30", TextOf("ClickPowerUpPrice"));
        Assert.Equal("x1", TextOf("ClickPowerUpCount"));
        Assert.Equal("11", TextOf("ClickPowerStatus"));

        // An upgrade the score cannot cover has a non-interactable button and a cannot-buy marker.
        // Clicking it anyway leaves its count at 0.
        Assert.False(Find("BuyBigClickPowerUp").GetComponent<Button>().interactable);
        Assert.True(Shown("BigClickPowerUpCannotBuy"));
        Do("click BuyBigClickPowerUp");
        Assert.Equal("x0", TextOf("BigClickPowerUpCount"));

        // The fields are set directly, and the 0.1-second wait lets the shop refresh its labels.
        // With one super upgrade owned, the label reads MAX, and even at price 0 the purchase
        // leaves the count at 1.
        GameDataManager.Instance.superUpgradeCount = 1;
        GameDataManager.Instance.superUpgradePrice = 0;
        Do("wait 0.1", "click BuySuperUpgrade");
        Assert.Equal("MAX", TextOf("SuperUpgradePrice"));
        Assert.Equal(1, GameDataManager.Instance.superUpgradeCount);

        // Holding the button for one second buys repeatedly: the count goes from 1 to 7. The six
        // purchases cost 30 + 40 + 50 + 60 + 70 + 80 = 330, which takes 980 down to 650.
        Do("hold BuyClickPowerUp 1");
        Assert.Equal(7, GameDataManager.Instance.clickPowerUpCount);
        Assert.Equal("❤ 650", Score);
    }

    [Fact]
    public void TimeSkipPaysTenMinutesOfAutoIncomeAtAFixedPrice()
    {
        // Ten minutes of auto income at 1 per second is 600. So 1100 + 600 − 700 gives a fixed
        // price of 1000, which matches the 1.0k label.
        StartWith(("CurrentScore", 1100), ("AutoClickPower", 1));
        Do("click ShopButton", "click NextPageButton", "click BuyTimeSkip");
        Assert.Equal("❤ 700", Score);
        Assert.Equal("❤️1.0k", TextOf("TimeSkipPrice"));

        // The score starts above the trial end, so the trial panel has to be dismissed first.
        // 2,000,000,000 plus 600 × 10,000,000 exceeds int range, and the score stops at
        // int.MaxValue.
        StartWith(("CurrentScore", 2000000000), ("AutoClickPower", 10000000));
        Do("click TrialEndBackButton", "click ShopButton", "click NextPageButton", "click BuyTimeSkip");
        Assert.Equal("❤ 2,147,483,647", Score);
        // Once the score sits at int.MaxValue, a tap leaves it unchanged.
        Do("click CloseShopButton", "click Character");
        Assert.Equal("❤ 2,147,483,647", Score);
    }

    [Fact]
    public void ShopPagesSwitchAndStatusTextsFollowTheStats()
    {
        StartWith(("CurrentScore", 1000));
        Do("click ShopButton");
        // The shop opens on the upgrade page, and the next and previous buttons show one page at a
        // time.
        Assert.True(Shown("UpgradePage") && !Shown("ConsumablePage"));
        Do("click NextPageButton");
        Assert.True(!Shown("UpgradePage") && Shown("ConsumablePage"));
        Do("click PreviousPageButton");
        Assert.Equal("1000", TextOf("AutoClickIntervalStatus"));
        Assert.Equal("0", TextOf("CriticalRateStatus"));
        // One auto-click speed-up lowers the interval status from 1000 to 900. One
        // critical-rate-up raises the rate status from 0 to 1.
        Do("click BuyAutoClickSpeedUp", "click BuyCriticalRateUp");
        Assert.Equal("900", TextOf("AutoClickIntervalStatus"));
        Assert.Equal("1", TextOf("CriticalRateStatus"));
    }

    [Fact]
    public void TheInventoryShowsAnIconAndCountForEachItemOwned()
    {
        StartWith(("CurrentScore", 1000), ("CriticalRate", 5));
        // Two click power-ups and one auto click give two icons, one per kind of item owned rather
        // than one per purchase.
        Do("click ShopButton", "click BuyClickPowerUp", "click BuyClickPowerUp", "click BuyAutoClickPowerUp");
        var icons = Find("InventoryPanel").transform;
        Assert.Equal(2, icons.childCount);
        // The saved critical rate of 5 adds no icon on its own. Only the purchase adds a third
        // icon, at child 2, showing x1.
        Do("click BuyCriticalRateUp");
        Assert.Equal("x1", icons.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("ClickPowerUpIcon", icons.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("x2", icons.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("x1", icons.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheBonusButtonCountsDownPaysAndVanishes()
    {
        SkipOpening();
        // Up to 61 seconds are allowed for the bonus button to appear. Its countdown starts at 5
        // and drops by one each second.
        WaitFor("BonusButton(Clone)", 61);
        Assert.Equal("5", Countdown("BonusButton(Clone)"));
        Do("wait 1");
        Assert.Equal("4", Countdown("BonusButton(Clone)"));
        // Clicking pays 3,000 from a score of 0 and removes the button.
        Do("click BonusButton(Clone)");
        Assert.Equal("❤ 3,000", Score);
        Assert.False(Shown("BonusButton(Clone)"));
        WaitFor("BonusButton(Clone)", 61);
        // A later bonus button that is left alone is gone after 6.5 seconds, just past its
        // countdown of 5.
        Do("wait 6.5");
        Assert.False(Shown("BonusButton(Clone)"));
    }

    [Fact]
    public void TheFeverButtonMultipliesIncomeByTenForFifteenSeconds()
    {
        // The key ends in Multiplier, so StartWith saves it as a float. A tenfold spawn rate lets
        // the fever button appear within 10 seconds.
        StartWith(("CurrentScore", 100), ("ButtonSpawnRateMultiplier", 10));
        WaitFor("FeverButton(Clone)", 10);
        Do("click FeverButton(Clone)");
        Assert.Equal("FEVER: 15", TextOf("FeverCountdownText"));
        // During fever a tap pays 10 × 10 = 100. After the 15 seconds run out, the countdown text
        // is gone and a tap pays 10 again.
        Do("click Character");
        Assert.Equal("❤ 200", Score);
        Do("wait 15.5");
        Assert.False(Shown("FeverCountdownText"));
        Do("click Character");
        Assert.Equal("❤ 210", Score);
    }

    /// <summary>
    /// Picks the outcome of the gamble's coin flip, where 0 is a loss and 1 a win. It finds the
    /// first seed whose next Random.Range(0, 2) gives the wanted value. It seeds again after
    /// waiting for the button, because the waits in between may draw numbers of their own.
    /// </summary>
    static void Gamble(int outcome)
    {
        int seed = 0;
        // Seeds 0, 1, 2 and so on are tried in turn until the first draw after seeding equals the
        // outcome.
        for (Random.InitState(seed); Random.Range(0, 2) != outcome; Random.InitState(++seed)) { }
        WaitFor("GambleButton(Clone)", 20);
        Random.InitState(seed);
        Do("click GambleButton(Clone)");
    }

    [Fact]
    public void TheGambleHalvesOrDoublesTheScoreAndRefusesUnderTen()
    {
        StartWith(("CurrentScore", 100), ("ButtonSpawnRateMultiplier", 10));
        // A loss halves 100 to 50 and writes the new score to PlayerPrefs straight away, without a
        // manual save.
        Gamble(0);
        Assert.Equal("❤ 50", Score);
        Assert.True(Shown("LoseImage"));
        Assert.Equal(50, PlayerPrefs.GetInt("CurrentScore"));
        // A win doubles 50 back to 100 and shows the win image.
        Gamble(1);
        Assert.Equal("❤ 100", Score);
        Assert.True(Shown("WinImage"));

        // At a score of 9 the gamble is refused even when the draw would win. The score stays 9
        // and the lose image is shown.
        StartWith(("CurrentScore", 9));
        Gamble(1);
        Assert.Equal("❤ 9", Score);
        Assert.True(Shown("LoseImage"));
    }

    [Fact]
    public void PopupPanelsOpenAndCloseWithTheBlocker()
    {
        SkipOpening();
        // Each tuple holds the button that opens a panel, the panel itself, and its close button.
        foreach (var (open, panel, close) in new[] { ("ShopButton", "ShopPanel", "CloseShopButton"), ("SettingsButton", "SettingsPanel", "CloseSettingsButton"),
            ("PopupGalleryButton", "GalleryPanel", "CloseGalleryButton"), ("HowToPlayButton", "HowToPlayPanel", "CloseHowToPlayButton") })
        {
            Do("click " + open);
            Assert.True(Shown(panel) && Shown("BlockerPanel"));
            // While a panel and the blocker are up, a tap on the character does not score.
            Do("click Character");
            Assert.Equal("❤ 0", Score);
            // The 0.3-second wait lets the panel's closing finish before its absence is checked.
            Do("click " + close, "wait 0.3");
            Assert.False(Shown(panel) || Shown("BlockerPanel"));
        }
        Do("click Character");
        Assert.Equal("❤ 10", Score);

        Do("click ShopButton");
        // The shop is closed from code rather than by its button. Opening it again must still show
        // the panel with the blocker and end its scale at one.
        Object.FindAnyObjectByType<UIManager>().CloseActivePanel();
        Do("click ShopButton", "wait 0.3");
        Assert.True(Shown("ShopPanel") && Shown("BlockerPanel"));
        Assert.Equal(Vector3.one, Find("ShopPanel").transform.localScale);
    }

    [Fact]
    public void ManualSaveIsLoadedByTheNextRun()
    {
        SkipOpening();
        // Three taps make 30. The save button writes that score at once and shows a notice that is
        // gone 1.6 seconds later.
        Do("click Character", "click Character", "click Character", "click SettingsButton", "click SaveButton");
        Assert.True(Shown("SaveNotification"));
        Assert.Equal(30, PlayerPrefs.GetInt("CurrentScore"));
        Do("wait 1.6");
        Assert.False(Shown("SaveNotification"));
        // A new run on the same PlayerPrefs file starts at the saved 30 and does not show the
        // opening.
        NewWorld();
        Assert.Equal("❤ 30", Score);
        Assert.False(Shown("Opening"));
    }

    [Fact]
    public void AutoSaveRunsEachIntervalAndOnFocusLossUntilTurnedOff()
    {
        SkipOpening();
        // The auto save has run by 60.5 seconds, and its indicator is gone about two seconds
        // later.
        Do("click Character", "wait 60.5");
        Assert.Equal(10, PlayerPrefs.GetInt("CurrentScore"));
        Assert.True(Shown("AutoSaveIndicator"));
        Do("wait 2.1");
        Assert.False(Shown("AutoSaveIndicator"));
        // Losing focus also saves, so the second tap's 20 is stored.
        Do("click Character", "focus off", "focus on");
        Assert.Equal(20, PlayerPrefs.GetInt("CurrentScore"));
        // With the toggle off, neither a full interval nor a focus loss saves, and the stored
        // score stays 20 despite the extra tap.
        Do("click SettingsButton", "set AutoSaveToggle off", "click CloseSettingsButton", "click Character", "wait 61", "focus off");
        Assert.Equal(20, PlayerPrefs.GetInt("CurrentScore"));
    }

    [Fact]
    public void DeletingDataAsksThenStartsANewGame()
    {
        StartWith(("CurrentScore", 300), ("ClickPowerUpCount", 2), ("ClickPowerUpPrice", 40), ("ClickPower", 12));
        Do("click SettingsButton", "click DeleteDataButton");
        Assert.True(Shown("ConfirmationPanel"));
        // Answering no keeps both the score and the saved keys.
        Do("click NoButton");
        Assert.False(Shown("ConfirmationPanel"));
        Assert.Equal("❤ 300", Score);
        Assert.True(PlayerPrefs.HasKey("CurrentScore"));

        // Answering yes resets the score to 0, brings the opening back and removes the saved keys.
        Do("click DeleteDataButton", "click YesButton");
        Assert.Equal("❤ 0", Score);
        Assert.True(Shown("Opening"));
        Assert.False(PlayerPrefs.HasKey("ClickPowerUpCount"));
        SkipOpening();
        Do("click ShopButton");
        Assert.Equal("❤️20", TextOf("ClickPowerUpPrice"));
        Assert.Equal("x0", TextOf("ClickPowerUpCount"));
        // The focus-loss save writes the initial values: score 0, price 20, click power 10. The
        // default of −1 tells a missing key apart from a saved 0.
        Do("focus off");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentScore", -1));
        Assert.Equal(20, PlayerPrefs.GetInt("ClickPowerUpPrice"));
        Assert.Equal(10, PlayerPrefs.GetInt("ClickPower"));
    }

    [Fact]
    public void VolumeIsKeptAndLanguageControlsSwitchTheLocale()
    {
        SkipOpening();
        // The slider runs from 0 to 100, so 40 sets the listener volume to 0.4.
        Do("click SettingsButton", "set VolumeSlider 40");
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Do("set EnglishToggle on");
        Assert.Equal("en", LocalizationSettings.SelectedLocale.name);
        // The Japanese toggle is turned off before being turned on, so that turning it on is a
        // change. The language button then switches back to English.
        Do("set JapaneseToggle off", "set JapaneseToggle on");
        Assert.Equal("ja", LocalizationSettings.SelectedLocale.name);
        Do("click LanguageButton");
        Assert.Equal("en", LocalizationSettings.SelectedLocale.name);
        // The run is quit before the new world, and the volume comes back at 0.4.
        Player.Quit();
        NewWorld();
        Assert.Equal(0.4f, AudioListener.volume, 3);
    }

    [Fact]
    public void TheOpeningTypesEachLineInTheSelectedLanguageThenStartsTheGame()
    {
        // There is no SkipOpening here, so the opening is still up and its first line is still
        // typing.
        Assert.True(Shown("Opening"));
        Assert.NotEqual("はじめまして！", TextOf("Sentence"));
        // A tap on the character during the opening shows the whole line at once and adds nothing
        // to the score.
        Do("click Character");
        Assert.Equal("はじめまして！", TextOf("Sentence"));
        Assert.Equal("❤ 0", Score);
        // The locale is changed mid-opening. The next line is typed in it, and the 2-second wait
        // lets the typing finish.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[1];
        Do("click OpeningScreenButton", "wait 2");
        Assert.Equal("Tap me to collect likes.", TextOf("Sentence"));
        Do("click OpeningScreenButton", "click OpeningScreenButton", "click OpeningScreenButton");
        Assert.False(Shown("Opening"));
        Do("click Character");
        Assert.Equal("❤ 10", Score);
    }

    [Fact]
    public void ThePopupGalleryOpensUnlockedEntriesAndGreysLockedOnes()
    {
        // A score of 500 unlocks the entry at child 1. The entry at child 2, priced at 5000, stays
        // locked and grey.
        StartWith(("CurrentScore", 500));
        Do("click PopupGalleryButton");
        var thumbnails = Find("ThumbnailContainer").transform;
        Assert.Equal(15, thumbnails.childCount);
        var unlocked = thumbnails.GetChild(1).gameObject;
        var locked = thumbnails.GetChild(2).gameObject;
        Assert.Equal(Color.gray, locked.GetComponent<Image>().color);
        Assert.Equal("❤️5000", locked.GetComponentInChildren<TextMeshProUGUI>().text);
        // Clicking a locked thumbnail opens no viewer. An unlocked one opens its full-body image.
        Player.Click(locked);
        Assert.False(Shown("LargeImageViewer"));
        Assert.Equal(Color.white, unlocked.GetComponent<Image>().color);
        Player.Click(unlocked);
        Assert.Equal("Evo500FullBody", Sprite("LargeImage"));
        Do("click CloseLargeImageButton");
        Assert.False(Shown("LargeImageViewer"));
    }

    [Fact]
    public void HowToPlayPagesThroughWithButtonsOnlyWhereTheyLead()
    {
        SkipOpening();
        Do("click HowToPlayButton");
        // The Back button is hidden on the first page and the Next button on the last, and the
        // counter reads page / total.
        Assert.Equal("1 / 3", TextOf("PageNumberText"));
        Assert.True(Shown("Page1") && Shown("NextButton") && !Shown("BackButton"));
        Do("click NextButton", "click NextButton");
        Assert.Equal("3 / 3", TextOf("PageNumberText"));
        Assert.True(Shown("Page3") && !Shown("Page1") && !Shown("NextButton") && Shown("BackButton"));
        Do("click BackButton");
        Assert.Equal("2 / 3", TextOf("PageNumberText"));
        Do("click CloseHowToPlayButton");
        Assert.False(Shown("HowToPlayPanel") || Shown("BlockerPanel"));
    }

    [Fact]
    public void TheGallerySceneShowsUnlocksZoomsAndLeadsBack()
    {
        StartWith(("CurrentScore", 500));
        var data = GameDataManager.Instance;
        // The gallery button loads a separate scene. Its unlocked buttons are interactable and its
        // locked ones are grey and not interactable.
        Do("click GallerySceneButton");
        Assert.Equal("Gallery", SceneManager.GetActiveScene().name);
        var buttons = Find("Content").transform;
        Assert.True(buttons.GetChild(1).GetComponent<Button>().interactable);
        Assert.Equal(Color.gray, buttons.GetChild(2).GetComponent<Image>().color);
        Assert.False(buttons.GetChild(2).GetComponent<Button>().interactable);
        // Console output is captured around the click so the selection message it writes can be
        // checked.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        Player.Click(buttons.GetChild(1).gameObject);
        System.Console.SetOut(console);
        Assert.Contains("Evo500 が選択されました。", log.ToString());

        Do("click ShowLargeImage1");
        Assert.Equal("Gallery1", Sprite("LargeImage"));
        // The face button switches the large image's sprite to FullBody. A zoom slider value of
        // 0.5 gives a scale of 2, and a drag of (10, 20) moves the anchored position by exactly
        // that much.
        Do("click FaceButton", "set ZoomSlider 0.5", "drag LargeImage 10 20");
        Assert.Equal("FullBody", Sprite("LargeImage"));
        Assert.Equal(new Vector3(2f, 2f, 1f), Find("LargeImage").transform.localScale);
        Assert.Equal(new Vector2(10f, 20f), ((RectTransform)Find("LargeImage").transform).anchoredPosition);
        Do("click CloseLargeImageButton");
        Assert.False(Shown("LargeImagePanel"));
        // Returning to the main scene keeps the same GameDataManager instance and its score of
        // 500.
        Do("click BackButton");
        Assert.Equal("mypro0", SceneManager.GetActiveScene().name);
        Assert.Same(data, GameDataManager.Instance);
        Assert.Equal("❤ 500", Score);
    }

    [Fact]
    public void UIManagerFeverAndTheContinueArrowRunAsCalled()
    {
        SkipOpening();
        var ui = Object.FindAnyObjectByType<UIManager>();
        // Starts a fever with multiplier 5 for 2 seconds. The two checked mesh vertex colours
        // differ, which shows the rainbow effect is running.
        ui.StartFever(5, 2f);
        Do("wait 0.1");
        var fever = Find("FeverCountdownText").GetComponent<TextMeshProUGUI>();
        Assert.Equal("Fever! 2", fever.text);
        Assert.Equal(5, ui.currentMultiplier);
        Assert.NotEqual(fever.mesh.colors[0], fever.mesh.colors[4]);
        // While the shop is open, the fever's remaining time does not fall.
        Do("click ShopButton", "wait 0.5");
        float left = ui.feverTimeRemaining;
        Do("wait 1");
        Assert.Equal(left, ui.feverTimeRemaining);
        // After the shop closes, 2.5 seconds end the fever: the multiplier returns to 1 and the
        // RainbowText component is removed.
        Do("click CloseShopButton", "wait 2.5");
        Assert.False(ui.isFever || Shown("FeverCountdownText"));
        Assert.Equal(1, ui.currentMultiplier);
        Assert.Null(fever.GetComponent<RainbowText>());

        var arrow = new GameObject("Arrow");
        var image = arrow.AddComponent<Image>();
        var animation = arrow.AddComponent<ContinueArrowAnimation>();
        arrow.SetActive(false);
        // StartAnimation activates the inactive arrow, and its alpha then changes over time.
        animation.StartAnimation();
        Assert.True(arrow.activeSelf);
        Do("wait 0.5");
        float alpha = image.color.a;
        Do("wait 0.5");
        Assert.NotEqual(alpha, image.color.a);
        // StopAnimation deactivates the arrow and leaves its alpha where it was.
        animation.StopAnimation();
        alpha = image.color.a;
        Do("wait 0.5");
        Assert.False(arrow.activeSelf);
        Assert.Equal(alpha, image.color.a);
    }
}
