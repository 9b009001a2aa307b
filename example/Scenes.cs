// The scenes "mypro0" and "Gallery", built from the game's own classes as Unity's scene files
// would hold them: the objects, their fields and the buttons' listeners. Art and sounds are blank
// placeholders named after their role.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Fifteen characters in rising unlock score; the same order feeds the character database, the
    /// evolution sprites at indices 1 to 14 and the gallery image pairs, so an entry added here
    /// must keep that order.
    /// </summary>
    static readonly (string name, int score)[] Characters =
    {
        ("Original", 0), ("Evo500", 500), ("Evo5000", 5000), ("Evo15000", 15000), ("Evo40000", 40000),
        ("Evo100000", 100000), ("Evo300000", 300000), ("Evo1M", 1000000), ("Evo5M", 5000000), ("Evo20M", 20000000),
        ("Evo80M", 80000000), ("Evo200M", 200000000), ("Evo500M", 500000000), ("Evo800M", 800000000), ("Evo1B", 1000000000),
    };

    /// <summary>
    /// Parents before activating; an object made inactive here, or placed under an inactive parent,
    /// cannot be found by name from the command line.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The object made this way is always active; a caller that needs it hidden calls
    /// SetActive(false) afterwards.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component, new() => Obj(name, parent).AddComponent<T>();
    /// <summary>
    /// A blank sprite whose name is its role, which is what the show command prints in brackets.
    /// </summary>
    static Sprite Art(string role) => new Sprite { name = role };

    /// <summary>
    /// Anchors from 0 to 1 stretch the image over its whole parent.
    /// </summary>
    static Image FullScreen(string name, Transform parent, bool active)
    {
        var image = Obj(name, parent, active).AddComponent<Image>();
        var rect = (RectTransform)image.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        return image;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Listeners are added in the order given, so CloseGalleryButton calls CloseGalleryPanel before
    /// CloseActivePanel; the added Image gives the button a graphic.
    /// </summary>
    static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        foreach (var call in onClick) button.onClick.AddListener(call);
        return button;
    }

    /// <summary>A prefab asset: a root with an Image and a child text.</summary>
    static GameObject Prefab(string name, bool tmpText)
    {
        var root = Obj(name, null);
        root.AddComponent<Image>();
        if (tmpText) Add<TextMeshProUGUI>("Label", root.transform); else Add<Text>("Label", root.transform);
        Player.Prefab(root);
        return root;
    }

    static GameObject PopupButton(string name)
    {
        var prefab = Prefab(name, true);
        prefab.AddComponent<Button>();
        prefab.AddComponent<PopupButtonAnimator>();
        return prefab;
    }

    /// <summary>
    /// 1080 by 1920 is the same size the Screen class reports.
    /// </summary>
    static Canvas NewCanvas()
    {
        var canvas = Add<Canvas>("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);
        return canvas;
    }

    /// <summary>
    /// The scene's objects and the fields that tie them together are all set within this one call;
    /// panels are made active, then hidden, once their children exist.
    /// </summary>
    public static void BuildMain()
    {
        // GameDataManager sits at the root; its indicator and win and lose images are its
        // children, the images hidden straight away.
        var data = Add<GameDataManager>("GameDataManager", null);
        data.initialData = ScriptableObject.CreateInstance<GameDataSO>();
        foreach (var (name, score) in Characters)
            data.characterDatabase.Add(new CharacterData { characterName = name, unlockScore = score, characterSprite = Art(name) });
        data.autoSaveIndicator = Label("AutoSaveIndicator", data.transform, "Auto-saved").gameObject;
        data.winImageObject = Add<Image>("WinImage", data.transform).gameObject;
        data.loseImageObject = Add<Image>("LoseImage", data.transform).gameObject;
        data.winImageObject.SetActive(false);
        data.loseImageObject.SetActive(false);
        var bgm = Add<AudioSource>("SoundManager", null);
        bgm.clip = new AudioClip { name = "BGM" };
        bgm.gameObject.AddComponent<SoundManager>();
        // The EventSystem object carries only DontDestroy.
        Add<DontDestroy>("EventSystem", null);
        var camera = Add<Camera>("UICamera", null);
        var managers = Obj("Managers", null).transform;

        var canvas = NewCanvas();
        var canvasRect = (RectTransform)canvas.transform;
        // MainUI is stretched over the canvas through its anchors.
        var mainUI = Obj("MainUI", canvasRect).transform;
        ((RectTransform)mainUI).anchorMin = Vector2.zero;
        ((RectTransform)mainUI).anchorMax = Vector2.one;
        var scoreText = Label("ScoreText", mainUI, "");
        var character = Add<Image>("Character", mainUI);
        character.sprite = Art("Original");
        character.gameObject.AddComponent<AudioSource>();
        // CountUP and SwipeDetector share the Character object, and the detector's countManager
        // points at that same CountUP.
        var countUp = character.gameObject.AddComponent<CountUP>();
        character.gameObject.AddComponent<SwipeDetector>().countManager = countUp;
        var fever = Add<TextMeshProUGUI>("FeverCountdownText", mainUI);

        var blocker = FullScreen("BlockerPanel", canvasRect, false).gameObject;
        // The four popup panels are made active by Add and hidden later, once their children are
        // built; the one list goes to UIManager as popupPanels and to CountUP as blockingUiPanels.
        var shop = Add<Image>("ShopPanel", canvasRect).gameObject;
        var settings = Add<Image>("SettingsPanel", canvasRect).gameObject;
        var gallery = Add<Image>("GalleryPanel", canvasRect).gameObject;
        var howTo = Add<Image>("HowToPlayPanel", canvasRect).gameObject;
        var popups = new List<GameObject> { shop, settings, gallery, howTo };
        var confirmation = Obj("ConfirmationPanel", canvasRect, false);
        var deleteComplete = Obj("DeleteCompletePanel", canvasRect, false);
        Label("DeleteCompleteText", deleteComplete.transform, "Data deleted");
        var notification = Obj("SaveNotification", canvasRect, false);
        Label("SaveNotificationText", notification.transform, "Saved");
        var trialEndBlocker = FullScreen("TrialEndBlocker", canvasRect, false).gameObject;
        var trialEnd = Obj("TrialEndPanel", canvasRect, false);
        Label("TrialEndText", trialEnd.transform, "Thank you for playing the trial!");
        // Only now are the popups hidden, after their children and listeners exist in the code
        // below? No: hidden here, while their children are added afterwards, which works because a
        // child added to a hidden parent is still created.
        foreach (var panel in popups) panel.SetActive(false);

        var ui = Add<UIManager>("UIManager", managers);
        ui.popupPanels = popups;
        ui.confirmationPanel = confirmation;
        ui.deleteCompletePanel = deleteComplete;
        ui.blockerPanel = blocker;
        ui.trialEndPanel = trialEnd;
        ui.trialEndBlocker = trialEndBlocker;
        ui.feverCountdownText = fever;
        ui.generalButtonClickSound = new AudioClip { name = "ButtonClick" };
        Label("ConfirmText", confirmation.transform, "Delete all data?");
        // These buttons live on hidden panels, so they become clickable only once UIManager shows
        // the panel.
        Btn("YesButton", confirmation.transform, ui.OnYesButton);
        Btn("NoButton", confirmation.transform, ui.OnNoButton);
        Btn("TrialEndBackButton", trialEnd.transform, ui.CloseTrialEndPanel);

        // Both floating-number prefabs use legacy Text; ClickNumber is also passed to the shop as
        // the plus-one prefab.
        var clickNumber = Prefab("ClickNumber", false);
        clickNumber.AddComponent<FloatingNumber>();
        var bonusNumber = Prefab("BonusNumber", false);
        bonusNumber.AddComponent<FloatingNumber>();
        countUp.text = scoreText;
        countUp.characterImage = character;
        countUp.blockingUiPanels = popups;
        countUp.feverCountdownText = fever;
        // Slot 0 stays null because Original is the starting sprite set on Character; slots 1 to
        // 14 follow Characters, so sprites[7] is Evo1M and goes to evolutionSprite1M.
        var sprites = new Sprite[Characters.Length];
        for (int i = 1; i < sprites.Length; i++) sprites[i] = Art(Characters[i].name);
        (countUp.evolutionSprite500, countUp.evolutionSprite5000, countUp.evolutionSprite15000, countUp.evolutionSprite40000, countUp.evolutionSprite100000,
         countUp.evolutionSprite300000, countUp.evolutionSprite1M) = (sprites[1], sprites[2], sprites[3], sprites[4], sprites[5], sprites[6], sprites[7]);
        (countUp.evolutionSprite5M, countUp.evolutionSprite20M, countUp.evolutionSprite80M, countUp.evolutionSprite200M, countUp.evolutionSprite500M,
         countUp.evolutionSprite800M, countUp.evolutionSprite1B) = (sprites[8], sprites[9], sprites[10], sprites[11], sprites[12], sprites[13], sprites[14]);
        countUp.uiCamera = camera;
        countUp.clickNumberPrefab = clickNumber;
        countUp.bonusNumberPrefab = bonusNumber;
        countUp.canvasRectTransform = canvasRect;
        countUp.clickSound = new AudioClip { name = "ClickSound" };

        // The opening starts hidden; its full-screen button is active itself but shows only when
        // the parent does.
        var opening = Obj("Opening", canvasRect, false);
        var openingManager = opening.AddComponent<OpeningManager>();
        openingManager.dialoguePanel = Add<Image>("DialoguePanel", opening.transform).gameObject;
        openingManager.speakerNameText = Add<TextMeshProUGUI>("SpeakerName", opening.transform);
        openingManager.sentenceText = Add<TextMeshProUGUI>("Sentence", opening.transform);
        // Each line has one speaker and a Japanese and an English sentence, which are picked by
        // locale.
        openingManager.dialogueLines = new[]
        {
            new OpeningManager.DialogueLine { speakerName = "???", sentenceJP = "はじめまして！", sentenceEN = "Nice to meet you!" },
            new OpeningManager.DialogueLine { speakerName = "???", sentenceJP = "わたしをタップして、いいねを集めてね。", sentenceEN = "Tap me to collect likes." },
            new OpeningManager.DialogueLine { speakerName = "???", sentenceJP = "ショップで強化して、わたしを進化させて！", sentenceEN = "Upgrade in the shop and make me evolve!" },
        };
        // Clicking anywhere on this full-screen button calls OnScreenClick.
        var screen = FullScreen("OpeningScreenButton", opening.transform, true).gameObject.AddComponent<Button>();
        screen.onClick.AddListener(openingManager.OnScreenClick);
        countUp.openingManager = openingManager;

        // The shop's close button also gets UIManager's CloseActivePanel.
        BuildShop(shop, ui.CloseActivePanel, clickNumber, canvasRect);

        // The inventory stays on screen: the shop refills it on each purchase, and an icon made
        // under a hidden panel would get no count text (GetComponentInChildren skips it).
        var inventoryManager = Add<InventoryUIManager>("InventoryPanel", mainUI);
        // The panel is its own container, so icons become its children.
        inventoryManager.inventoryPanel = inventoryManager.transform;
        inventoryManager.inventoryIconPrefab = Prefab("InventoryIcon", true);
        (inventoryManager.clickPowerUpSprite, inventoryManager.autoClickPowerUpSprite, inventoryManager.autoClickSpeedUpSprite, inventoryManager.criticalRateUpSprite) =
            (Art("ClickPowerUpIcon"), Art("AutoClickPowerUpIcon"), Art("AutoClickSpeedUpIcon"), Art("CriticalRateUpIcon"));
        (inventoryManager.bigClickPowerUpSprite, inventoryManager.bigAutoClickPowerUpSprite, inventoryManager.criticalMultiplierUpSprite, inventoryManager.superUpgradeSprite) =
            (Art("BigClickPowerUpIcon"), Art("BigAutoClickPowerUpIcon"), Art("CriticalMultiplierUpIcon"), Art("SuperUpgradeIcon"));

        // Each of the three managers gets its own popup-button prefab, with a TMP label, Button
        // and PopupButtonAnimator, and the MainUI rect as the area it uses.
        var bonus = Add<BonusButtonManager>("BonusButtonManager", managers);
        (bonus.bonusButtonPrefab, bonus.mainUIPanel) = (PopupButton("BonusButton"), (RectTransform)mainUI);
        var feverButtons = Add<FeverButtonManager>("FeverButtonManager", managers);
        (feverButtons.feverButtonPrefab, feverButtons.mainUIPanel) = (PopupButton("FeverButton"), (RectTransform)mainUI);
        var gamble = Add<GambleButtonManager>("GambleButtonManager", managers);
        (gamble.gambleButtonPrefab, gamble.mainUIPanel) = (PopupButton("GambleButton"), (RectTransform)mainUI);

        var settingsManager = Add<SettingsManager>("SettingsManager", managers);
        var volume = Add<Slider>("VolumeSlider", settings.transform);
        (volume.maxValue, volume.value) = (100f, 100f);
        // The listener is added after the start value is set, so building the scene does not call
        // OnVolumeChanged.
        volume.onValueChanged.AddListener(settingsManager.OnVolumeChanged);
        settingsManager.volumeSlider = volume;
        settingsManager.japaneseToggle = Add<Toggle>("JapaneseToggle", settings.transform);
        settingsManager.englishToggle = Add<Toggle>("EnglishToggle", settings.transform);
        settingsManager.englishToggle.isOn = false;
        // GameDataManager.Instance is looked up on each toggle change, not when the scene is
        // built.
        Add<Toggle>("AutoSaveToggle", settings.transform).onValueChanged.AddListener(on => GameDataManager.Instance.SetAutoSave(on));
        var language = Btn("LanguageButton", settings.transform);
        // The LanguageSwitcher is added to the button itself and its SwitchLanguage becomes the
        // click listener.
        language.onClick.AddListener(language.gameObject.AddComponent<LanguageSwitcher>().SwitchLanguage);
        var save = Btn("SaveButton", settings.transform);
        var saver = save.gameObject.AddComponent<ManualSaver>();
        saver.notificationPanel = notification;
        save.onClick.AddListener(saver.SaveCurrentData);
        Btn("DeleteDataButton", settings.transform, settingsManager.OnDeleteDataClicked);
        Btn("CloseSettingsButton", settings.transform, ui.CloseSettingsPanel);

        var popupGallery = Add<PopupGalleryManager>("PopupGalleryManager", managers);
        popupGallery.galleryPanel = gallery;
        // Thumbnails are made under ThumbnailContainer from a prefab with a TMP label and a
        // Button.
        popupGallery.thumbnailContainer = Obj("ThumbnailContainer", gallery.transform).transform;
        popupGallery.thumbnailPrefab = Prefab("Thumbnail", true);
        popupGallery.thumbnailPrefab.AddComponent<Button>();
        // The large viewer is an active child of the gallery panel, so it is hidden only while the
        // panel is.
        popupGallery.largeImageViewer = Obj("LargeImageViewer", gallery.transform);
        popupGallery.largeImageComponent = Add<Image>("LargeImage", popupGallery.largeImageViewer.transform);
        Btn("CloseLargeImageButton", popupGallery.largeImageViewer.transform, popupGallery.CloseLargeImageViewer);
        Btn("CloseGalleryButton", gallery.transform, popupGallery.CloseGalleryPanel, ui.CloseActivePanel);
        popupGallery.imagePairs = new List<GalleryImagePair>();
        // One pair for each character, with sprites named after it plus Thumbnail or FullBody,
        // e.g. Evo500Thumbnail and Evo500FullBody.
        foreach (var (name, _) in Characters)
            popupGallery.imagePairs.Add(new GalleryImagePair { characterName = name, thumbnailImage = Art(name + "Thumbnail"), fullBodyImage = Art(name + "FullBody"), displayText = name });

        var howToPlay = Add<HowToPlayManager>("HowToPlayManager", managers);
        howToPlay.howToPlayPanel = howTo;
        howToPlay.blockerPanel = blocker;
        howToPlay.pages = new List<GameObject>();
        foreach (var page in new[] { "Tap the character to get likes.", "Spend likes in the shop.", "Fill the gallery as it evolves." })
            howToPlay.pages.Add(Label("Page" + (howToPlay.pages.Count + 1), howTo.transform, page).gameObject);
        howToPlay.pageNumberText = Add<TextMeshProUGUI>("PageNumberText", howTo.transform);
        howToPlay.nextButton = Btn("NextButton", howTo.transform, howToPlay.GoToNextPage);
        howToPlay.backButton = Btn("BackButton", howTo.transform, howToPlay.GoToPreviousPage);
        Btn("CloseHowToPlayButton", howTo.transform, howToPlay.ClosePanel);

        // The lambdas capture the panel objects; HowToPlay opens through its own manager rather
        // than UIManager.OpenPanel.
        Btn("ShopButton", mainUI, () => ui.OpenPanel(shop));
        Btn("SettingsButton", mainUI, () => ui.OpenPanel(settings));
        Btn("PopupGalleryButton", mainUI, () => ui.OpenPanel(gallery));
        Btn("HowToPlayButton", mainUI, howToPlay.OpenPanel);
        Btn("GallerySceneButton", mainUI, () => ui.GoToScene("Gallery"));
    }

    /// <summary>
    /// Nine items go on two pages: TimeSkip on the hidden consumable page, the rest on the upgrade
    /// page; each button is named Buy plus the type, e.g. BuyClickPowerUp, with children such as
    /// ClickPowerUpIcon and ClickPowerUpPrice.
    /// </summary>
    static void BuildShop(GameObject shop, UnityAction closeActivePanel, GameObject plusOne, RectTransform canvas)
    {
        var pages = shop.AddComponent<PageSwitcher>();
        pages.upgradePage = Obj("UpgradePage", shop.transform);
        pages.consumablePage = Obj("ConsumablePage", shop.transform, false);
        var items = new (ShopItemButton.ItemType type, int priceIncrease, float effect)[]
        {
            (ShopItemButton.ItemType.ClickPowerUp, 10, 1f), (ShopItemButton.ItemType.AutoClickPowerUp, 15, 1f),
            (ShopItemButton.ItemType.AutoClickSpeedUp, 50, 10f), (ShopItemButton.ItemType.CriticalRateUp, 100, 1f),
            (ShopItemButton.ItemType.BigClickPowerUp, 5000, 100f), (ShopItemButton.ItemType.BigAutoClickPowerUp, 10000, 100f),
            (ShopItemButton.ItemType.CriticalMultiplierUp, 10000, 0.5f), (ShopItemButton.ItemType.SuperUpgrade, 0, 1.1f),
            (ShopItemButton.ItemType.TimeSkip, 0, 1f),
        };
        foreach (var (type, priceIncrease, effect) in items)
        {
            var page = type == ShopItemButton.ItemType.TimeSkip ? pages.consumablePage : pages.upgradePage;
            var button = Btn("Buy" + type, page.transform);
            button.gameObject.AddComponent<AudioSource>();
            var item = button.gameObject.AddComponent<ShopItemButton>();
            (item.itemType, item.priceIncrease, item.effectValue) = (type, priceIncrease, effect);
            item.purchaseSound = new AudioClip { name = "PurchaseSound" };
            item.iconImage = Add<Image>(type + "Icon", button.transform);
            item.iconImage.sprite = Art(type + "Icon");
            item.priceText = Label(type + "Price", button.transform, "");
            item.countText = Label(type + "Count", button.transform, "");
            item.cannotBuyOverlay = Add<Image>(type + "CannotBuy", button.transform).gameObject;
            (item.plusOnePrefab, item.canvasTransform) = (plusOne, canvas);
            button.onClick.AddListener(item.BuyItem);
        }
        // Both page buttons call the same SwitchPage.
        Btn("NextPageButton", shop.transform, pages.SwitchPage);
        Btn("PreviousPageButton", shop.transform, pages.SwitchPage);
        // CloseShopPanel runs before UIManager's CloseActivePanel.
        Btn("CloseShopButton", shop.transform, pages.CloseShopPanel, closeActivePanel);
        var status = shop.AddComponent<ShopStatusUpdater>();
        // The status texts start empty.
        status.clickPowerText = Label("ClickPowerStatus", shop.transform, "");
        status.autoClickPowerText = Label("AutoClickPowerStatus", shop.transform, "");
        status.autoClickIntervalText = Label("AutoClickIntervalStatus", shop.transform, "");
        status.criticalRateText = Label("CriticalRateStatus", shop.transform, "");
    }

    /// <summary>
    /// The Gallery scene has its own EventSystem and camera and no GameDataManager.
    /// </summary>
    public static void BuildGallery()
    {
        Add<DontDestroy>("EventSystem", null);
        Add<Camera>("UICamera", null);
        var canvas = NewCanvas().transform;
        var galleryManager = Add<GalleryManager>("GalleryManager", canvas);
        galleryManager.contentPanel = Obj("Content", canvas).transform;
        var prefab = Prefab("GalleryButton", false);
        var galleryButton = prefab.AddComponent<GalleryButton>();
        // The button's image is the prefab root's own Image, and the click listener is wired on
        // the prefab itself.
        galleryButton.characterImage = prefab.GetComponent<Image>();
        galleryButton.myButton = prefab.AddComponent<Button>();
        galleryButton.myButton.onClick.AddListener(galleryButton.OnClick);
        galleryManager.galleryButtonPrefab = prefab;

        var simple = Add<SimpleGallery>("SimpleGallery", canvas);
        simple.characterSprites = new[] { Art("Gallery0"), Art("Gallery1"), Art("Gallery2") };
        for (int i = 0; i < simple.characterSprites.Length; i++)
        {
            // A copy per pass: the for variable is one shared variable, so without it every lambda
            // would see its final value and call ShowLargeImage(3).
            int index = i;
            Btn("ShowLargeImage" + i, canvas, () => simple.ShowLargeImage(index));
        }
        simple.largeImagePanel = Obj("LargeImagePanel", canvas, false);
        simple.largeImage = Add<Image>("LargeImage", simple.largeImagePanel.transform);
        // The zoom slider drives the ZoomPanController on the large image.
        var zoom = simple.largeImage.gameObject.AddComponent<ZoomPanController>();
        Add<Slider>("ZoomSlider", simple.largeImagePanel.transform).onValueChanged.AddListener(zoom.OnZoom);
        var face = Btn("FaceButton", simple.largeImagePanel.transform).gameObject.AddComponent<DisplayFaceOnClick>();
        (face.displayAreaImage, face.fullBodySprite) = (simple.largeImage, Art("FullBody"));
        face.GetComponent<Button>().onClick.AddListener(face.OnButtonClick);
        Btn("CloseLargeImageButton", simple.largeImagePanel.transform, simple.CloseLargeImage);
        // Two ways back to the main scene: SimpleGallery.GoToMainScene, and a SceneLoader asked
        // for mypro0.
        Btn("MainSceneButton", canvas, simple.GoToMainScene);
        var back = Btn("BackButton", canvas);
        var loader = back.gameObject.AddComponent<SceneLoader>();
        back.onClick.AddListener(() => loader.LoadSceneByName("mypro0"));
    }
}
