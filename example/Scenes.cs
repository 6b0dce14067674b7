// The two scenes, built in code as the scene files would hold them (the files are not written):
// objects, prefabs kept outside the scene, blank placeholder art and inspector wiring.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds the assets shared by both scenes, a mixer and a sprite cache, and the two builder methods
/// that create each scene's objects and connect their fields and button listeners.
/// </summary>
public class Scenes
{
    // Assets outlive the scenes, as in a build.
    public readonly AudioMixer mixer = new AudioMixer { name = "Mixer" };
    /// <summary>
    /// Cache keyed by art name. Every Art call with the same name returns the same Sprite, in both
    /// scenes, so a sprite shown in Menu and in SampleScene is one object with one name.
    /// </summary>
    private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public void Register()
    {
        Engine.AddScene("Menu", BuildMenu);
        // These names match the scenes loaded elsewhere: Menu by Game.Start and SampleScene by
        // SaveSystem.LoadGame.
        Engine.AddScene("SampleScene", BuildGame);
    }

    Sprite Art(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            // Each art is a blank 1x1 texture with a centred pivot. The name is set so that Show
            // can print which art an image or renderer uses.
            sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprites[name] = sprite;
            sprite.name = name;
        }
        return sprite;
    }

    /// <summary>
    /// Returns a new array each call but the same four cached Sprites, so skin index i means the
    /// same art wherever the array is handed out.
    /// </summary>
    Sprite[] Skins() { return new[] { Art("TankSkin0"), Art("TankSkin1"), Art("TankSkin2"), Art("TankSkin3") }; }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // Every UI object is created with a RectTransform. SetParent with worldPositionStays false
        // keeps the child's local layout values instead of adjusting them to keep its world
        // position. Components are added in the order passed.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    static GameObject Panel(string name)
    {
        GameObject panel = Obj(name, null);
        // Panels start inactive, so they and all their children stay out of GameObject.Find and
        // Show until something activates them. The panel is 800 by 500 and has no parent.
        panel.SetActive(false);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(800, 500);
        panel.AddComponent<Image>();
        return panel;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        // Every button carries an Image, a Button and a ButtonSound. The listener is optional, and
        // callers can add more listeners afterwards, as the panel buttons do.
        GameObject go = Obj(name, parent, typeof(Image), typeof(Button), typeof(ButtonSound));
        Button button = go.GetComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Slider Sld(string name, Transform parent, float min = 0f, float max = 1f)
    {
        // The range defaults to 0 to 1. The decibel sliders pass -80 to 0 instead.
        Slider slider = Obj(name, parent).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    static void Inspector(object component, string field, object value)
    {
        // Sets a field by name through reflection, whether the field is public or not. If no field
        // has that name, GetField returns null and the SetValue call throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }

    GameObject SpritePrefab(string name, params Type[] types)
    {
        // The factory builds a plain object with a Transform, not a RectTransform. It gets a
        // SpriteRenderer using the cached art of the same name, then the listed components.
        return Engine.Prefab(() =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            foreach (Type t in types) go.AddComponent(t);
            return go;
        });
    }

    void BuildMenu()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        // A bare AudioSource on an object named ButtonSounds.
        new GameObject("ButtonSounds").AddComponent<AudioSource>();

        // Daily bonus, money and skins
        DailyBonusSystem bonus = new GameObject("DailyBonusSystem").AddComponent<DailyBonusSystem>();
        MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        BeetleEffect beetle = new GameObject("BeetleEffect").AddComponent<BeetleEffect>();
        beetle.beetlePrefab = SpritePrefab("Beetle");
        beetle.moveSpeed = 50f;

        bonus.moneyText = Label("MoneyText", null);
        // The money label sits at (-6, 4, 0). Because coinTarget is later set to this same
        // transform, coinTarget has that position too.
        bonus.moneyText.transform.position = new Vector3(-6, 4, 0);
        bonus.goldText = Label("GoldText", null);
        GameObject bonusPanel = Panel("BonusPanel");
        bonus.bonusPanel = bonusPanel;
        // Both the claim button and the timer text are children of the inactive bonus panel.
        bonus.claimButton = Btn("ClaimButton", bonusPanel.transform, bonus.ClaimBonus);
        bonus.timerText = Label("TimerText", bonusPanel.transform);
        bonus.explosionPiecePrefab = SpritePrefab("ExplosionPiece", typeof(ExplosionPiece));
        bonus.coinPrefab = SpritePrefab("Coin");
        bonus.tankSkins = Skins();

        // Panels with their open and close buttons, which also tell the beetle and the bonus system
        GameObject settings = Panel("SettingsPanel");
        GameObject shop = Panel("ShopPanel");
        GameObject achievements = Panel("AchievementsPanel");
        Button shopButton = Btn("ShopButton", null, menu.OpenShop);
        bonus.shopButtonTransform = shopButton.transform;
        // The shop button is placed at (6, -4, 0), opposite the money label.
        bonus.shopButtonTransform.position = new Vector3(6, -4, 0);
        bonus.coinTarget = bonus.moneyText.transform;
        // Three (open, close, panel) triples. The shop's open button is the shopButton made above,
        // which already carries OpenShop.
        var panels = new[]
        {
            (shopButton, Btn("CloseShopButton", shop.transform, menu.CloseShop), shop),
            (Btn("SettingsButton", null, menu.OpenSettings), Btn("CloseSettingsButton", settings.transform, menu.CloseSettings), settings),
            (Btn("AchievementsButton", null, menu.OpenAchievements), Btn("CloseAchievementsButton", achievements.transform, menu.CloseAchievements), achievements)
        };
        foreach (var (openButton, closeButton, panel) in panels)
        {
            // Each open and close button now has two listeners: the menu's own from Btn, and this
            // one that tells the beetle and then the bonus system. Each lambda captures that
            // iteration's panel.
            openButton.onClick.AddListener(() => { beetle.OnPanelOpened(panel.transform); bonus.OnPanelOpened(panel.transform); });
            closeButton.onClick.AddListener(() => { beetle.OnPanelClosed(); bonus.OnPanelClosed(); });
        }

        // Settings: the menu's volume sliders and MusicSetting's decibel sliders
        menu.audioMixer = mixer;
        menu.settingsPanel = settings;
        menu.musicSlider = Sld("MusicSlider", settings.transform);
        menu.soundsSlider = Sld("SoundsSlider", settings.transform);
        MusicSetting music = settings.AddComponent<MusicSetting>();
        music.audioMixer = mixer;
        music.MusicSlider = Sld("MusicDbSlider", settings.transform, -80f, 0f);
        music.SoundsSlider = Sld("SoundsDbSlider", settings.transform, -80f, 0f);
        music.GeneralSlider = Sld("GeneralDbSlider", settings.transform, -80f, 0f);
        // The listeners ignore the new value and call setters that take no arguments. A set
        // command that changes one of these sliders therefore reaches MusicSetting through them.
        music.MusicSlider.onValueChanged.AddListener(v => music.SetMusicVolume());
        music.SoundsSlider.onValueChanged.AddListener(v => music.SetSoundsVolume());
        music.GeneralSlider.onValueChanged.AddListener(v => music.SetGeneralVolume());

        // Shop: exchange, upgrades and skins
        menu.shopPanel = shop;
        menu.dailyBonusSystem = bonus;
        menu.killsInShopText = Label("KillsText", shop.transform);
        menu.exchangeKillsButton = Btn("ExchangeKillsButton", shop.transform, menu.ExchangeKillsForMoney);
        menu.exchangeToGoldButton = Btn("ExchangeGoldButton", shop.transform, menu.ExchangeMoneyToGold);
        // The four purchase buttons are not kept in fields; only their click listeners connect
        // them to the menu.
        Btn("BuyDoubleBarrelButton", shop.transform, menu.BuyDoubleBarrel);
        Btn("BuyTracksButton", shop.transform, menu.BuyImprovedTracks);
        Btn("BuyArmorButton", shop.transform, menu.BuyReinforcedArmor);
        Btn("BuyRedButtonButton", shop.transform, menu.BuyRedButton);
        bonus.skinButtons = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // The copy is needed because the for loop shares one variable across iterations.
            // Without it, every button would call ChangeTankSkin(4), the value i has after the
            // loop.
            int skin = i;
            bonus.skinButtons[i] = Btn("SkinButton" + i, shop.transform, () => bonus.ChangeTankSkin(skin));
        }

        // Achievements: the parade and the slots
        AchievementsManager achievementsManager = new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
        // The parade component lives on the achievements panel, so it starts inside an inactive
        // object.
        AchievementsPanelAnimation parade = achievements.AddComponent<AchievementsPanelAnimation>();
        menu.achievementsPanel = achievements;
        parade.paradeTank = Obj("ParadeTank", achievements.transform, typeof(Image));
        parade.paradeTank.GetComponent<Image>().sprite = Art("ParadeTank");
        ((RectTransform)parade.paradeTank.transform).anchoredPosition = new Vector2(0, -150);
        parade.achievementSlots = new List<GameObject>();
        // The slot order must match the id order in AchievementsManager, which pairs slots with
        // ids by index. The slots sit at x = -200, -100, 0, 100 and 200.
        string[] slotNames = { "SlotMoney1000", "SlotMoney1000000", "SlotGold10000", "SlotShopaholic", "SlotRomantic" };
        for (int i = 0; i < slotNames.Length; i++)
        {
            GameObject slot = Obj(slotNames[i], achievements.transform, typeof(Image));
            ((RectTransform)slot.transform).anchoredPosition = new Vector2(-200 + i * 100, 50);
            parade.achievementSlots.Add(slot);
        }
        // Parade and manager share one list object, not two copies.
        achievementsManager.achievementSlots = parade.achievementSlots;
        achievementsManager.lockedSprite = Art("AchievementLocked");
        achievementsManager.unlockedSprite = Art("AchievementUnlocked");

        // Theme, reset, saved game, start and exit
        menu.darkPanel = Obj("DarkPanel", null, typeof(Image));
        menu.lightThemeSprite = Art("LightTheme");
        menu.darkThemeSprite = Art("DarkTheme");
        menu.themeButton = Btn("ThemeButton", null, menu.ToggleTheme);
        // The theme button starts on the light sprite.
        menu.themeButton.image.sprite = menu.lightThemeSprite;
        // The reset button is given no listener here; only its child label is added.
        menu.resetButton = Btn("ResetButton", null);
        Label("ResetButtonText", menu.resetButton.transform, "Сбросить прогресс");
        // The menu's SaveSystem gets no enemyPrefab.
        new GameObject("SaveSystem").AddComponent<SaveSystem>();
        menu.savePreviewImage = Obj("SavePreview", null, typeof(Image)).GetComponent<Image>();
        menu.saveInfoText = Label("SaveInfoText", null);
        menu.loadSaveButton = Btn("LoadButton", null, menu.LoadSaveGame);
        Btn("StartButton", null, menu.StartGame);
        Button exit = Btn("ExitButton", null, menu.ExitGame);
        ExitButtonAnimation exitAnimation = exit.gameObject.AddComponent<ExitButtonAnimation>();
        exitAnimation.circlePrefab = SpritePrefab("Circle");
        // Circles spawn at the exit button's transform with speed 3 and lifetime 1.
        exitAnimation.spawnPoint = exit.transform;
        exitAnimation.circleSpeed = 3f;
        exitAnimation.circleLifetime = 1f;

        // Rose, dropdown sample and the flying question
        RoseEffect rose = new GameObject("RoseEffect").AddComponent<RoseEffect>();
        rose.petalPrefab = SpritePrefab("Petal");
        Btn("RoseButton", null, rose.StartRoseEffect);
        DropdownSample sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
        // Inspector fills DropdownSample's fields, public or not, by name.
        Inspector(sample, "text", Label("DropdownText", null));
        Inspector(sample, "dropdownWithoutPlaceholder", Obj("Dropdown", null).AddComponent<TMP_Dropdown>());
        TMP_Dropdown placeholder = Obj("DropdownWithPlaceholder", null).AddComponent<TMP_Dropdown>();
        // Only this dropdown is set to -1, and that happens before it is handed to the sample.
        placeholder.value = -1;
        Inspector(sample, "dropdownWithPlaceholder", placeholder);
        Btn("DropdownButton", null, sample.OnButtonClick);
        // The question uses a legacy Text component, which Describe reports with its alpha and
        // position.
        GameObject question = Obj("FlyingQuestion", null, typeof(Text));
        question.GetComponent<Text>().text = "?";
        question.AddComponent<FlyingQuestion>();
    }

    GameObject Enemy(string name, Vector3 position)
    {
        // Each enemy gets the shared Enemy art, a CircleCollider2D for contact, and an Enemy
        // component. The same method also serves as the enemy prefab factory below.
        GameObject enemy = new GameObject(name);
        enemy.transform.position = position;
        enemy.AddComponent<SpriteRenderer>().sprite = Art("Enemy");
        enemy.AddComponent<CircleCollider2D>();
        enemy.AddComponent<Enemy>();
        return enemy;
    }

    void BuildGame()
    {
        new GameObject("Main Camera").AddComponent<Camera>();

        // Made before the tank, so the saved purchases and skin are loaded when the tank starts.
        DailyBonusSystem bonus = new GameObject("DailyBonusSystem").AddComponent<DailyBonusSystem>();
        // The bonus UI hangs under an inactive parent, so it exists for DailyBonusSystem's fields
        // but can never be shown or found by name.
        GameObject hidden = Obj("HiddenBonusUI", null);
        hidden.SetActive(false);
        bonus.bonusPanel = Obj("BonusPanel", hidden.transform);
        bonus.claimButton = Btn("ClaimButton", bonus.bonusPanel.transform, bonus.ClaimBonus);
        bonus.timerText = Label("TimerText", bonus.bonusPanel.transform);
        bonus.tankSkins = Skins();

        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(0, -3, 0);
        // The player starts with skin 0's art and at (0, -3, 0).
        player.AddComponent<SpriteRenderer>().sprite = Art("TankSkin0");
        player.AddComponent<CircleCollider2D>();
        PlayerHP hp = player.AddComponent<PlayerHP>();
        // The health bar is an Image, so Show reports it by its fill amount.
        hp.healthSlider = Obj("HealthBar", null, typeof(Image)).GetComponent<Image>();
        hp.tankSkins = Skins();
        hp.reinforcedArmorSprite = Art("TankArmor");
        // The death panel starts inactive, like every Panel, and holds the summary labels and the
        // restart and menu buttons.
        hp.deathPanel = Panel("DeathPanel");
        hp.killsText = Label("DeathKillsText", hp.deathPanel.transform);
        hp.timeText = Label("DeathTimeText", hp.deathPanel.transform);
        Btn("RestartButton", hp.deathPanel.transform, hp.RestartGame);
        Btn("MenuButton", hp.deathPanel.transform, hp.ExitToMenu);
        player.AddComponent<TankMove>();
        TankShut gun = player.AddComponent<TankShut>();
        gun.bulletPrefab = Engine.Prefab(() =>
        {
            GameObject bullet = new GameObject("Bullet");
            bullet.AddComponent<SpriteRenderer>().sprite = Art("Bullet");
            // Bullets get a small collider of radius 0.1.
            bullet.AddComponent<CircleCollider2D>().radius = 0.1f;
            bullet.AddComponent<Bullet>();
            return bullet;
        });
        player.AddComponent<PlayerUpgrades>();

        // Three enemies start above the player, at (0, 3), (-5, 2) and (5, 2).
        Enemy("Enemy1", new Vector3(0, 3, 0));
        Enemy("Enemy2", new Vector3(-5, 2, 0));
        Enemy("Enemy3", new Vector3(5, 2, 0));
        new GameObject("GameStats").AddComponent<GameStats>();

        GameObject managerObject = new GameObject("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        // The SaveSystem is added after the player, the enemies and GameStats have been made. Its
        // prefab factory builds enemies named "Enemy".
        managerObject.AddComponent<SaveSystem>().enemyPrefab = Engine.Prefab(() => Enemy("Enemy", Vector3.zero));
        // The save button gets no click listener here; SaveButtonWithConfirm is added to its
        // object instead.
        Button save = Btn("SaveButton", null);
        Label("SaveButtonText", save.transform, "Сохранить");
        save.gameObject.AddComponent<SaveButtonWithConfirm>();
        Btn("SaveAndMenuButton", null, manager.SaveAndGoToMenu);

        PauseManager pause = new GameObject("PauseManager").AddComponent<PauseManager>();
        // The pause menu shares the same mixer and has music, sounds and master sliders plus a
        // mute toggle, all on an inactive panel.
        pause.audioMixer = mixer;
        pause.pausePanel = Panel("PausePanel");
        pause.musicSlider = Sld("PauseMusicSlider", pause.pausePanel.transform);
        pause.soundsSlider = Sld("PauseSoundsSlider", pause.pausePanel.transform);
        pause.masterSlider = Sld("MasterSlider", pause.pausePanel.transform);
        pause.muteToggle = Obj("MuteToggle", pause.pausePanel.transform).AddComponent<Toggle>();
        Btn("ResumeButton", pause.pausePanel.transform, pause.ResumeGame);
        Btn("PauseExitButton", pause.pausePanel.transform, pause.ExitToMenu);
    }
}
