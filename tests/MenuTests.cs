/*
 * Plays the menu scene: daily bonus, exchanges and shop, skins, volume, theme, achievements, reset
 * and the decorative effects. It checks texts, button states, mixer levels and spawned clones by
 * name. Tests seed PlayerPrefs before Start, and Restart stops and starts the program on the same
 * data folder, so state saved by one run is read back by the next.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void DailyBonusIsClaimedOnceAndTheCountdownOutlivesARestart()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The bonus is claimed under ru-RU and the program restarted under en-US; the culture is
        // put back only after Restart, so the reload runs under en-US.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Start();
        Play("click ClaimButton");
        Assert.Equal("Купюр: 50", Text("MoneyText"));
        Assert.Null(Shown("ClaimButton"));
        Assert.Matches(@"^23:59:\d\d$", Text("TimerText"));

        // The device's date format changes between the two runs.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Restart();
        CultureInfo.CurrentCulture = culture;
        // Game.Run is called directly rather than through Play, because the claim button is
        // expected to stay gone after the restart and so the command must fail.
        Assert.False(Game.Run("click ClaimButton"));
        Assert.Equal("Купюр: 50", Text("MoneyText"));
        Assert.NotNull(Shown("TimerText"));
    }

    [Fact]
    public void DailyBonusOpensAgainAfter24Hours()
    {
        // A claim 25 hours ago, written in round-trip format, means the 24-hour wait is over, so
        // the button shows without a timer.
        PlayerPrefs.SetString("LastBonusTime", DateTime.Now.AddHours(-25).ToString("o"));
        Saved("PlayerMoney", 50);
        Start();
        Assert.Null(Shown("TimerText"));
        Play("click ClaimButton");
        Assert.Equal("Купюр: 100", Text("MoneyText"));
    }

    [Fact]
    public void KillsBecomeMoneyAndMoneyBecomesGold()
    {
        Saved("TotalKills", 4);
        Saved("PlayerMoney", 80);
        Start();
        Play("click ShopButton", "click ExchangeKillsButton");
        // One kill is expected to become 30 money: 80 + 30 = 110, with kills going from 4 to 3.
        Assert.Equal("Купюр: 110", Text("MoneyText"));
        Assert.Equal("Убито: 3", Text("KillsText"));
        Play("click ExchangeGoldButton");
        // Then 100 money become 10 gold, leaving 110 - 100 = 10 money, and the gold exchange
        // button is expected to lock.
        Assert.Equal("Купюр: 10", Text("MoneyText"));
        Assert.Equal("Золото: 10", Text("GoldText"));
        Assert.False(Clickable("ExchangeGoldButton"));
    }

    [Fact]
    public void ExchangeIsLockedWithoutKillsOrMoney()
    {
        Saved("PlayerMoney", 99);
        Start();
        Play("click ShopButton", "click ExchangeKillsButton", "click ExchangeGoldButton");
        Assert.False(Clickable("ExchangeKillsButton"));
        Assert.Equal("Купюр: 99", Text("MoneyText"));
        Assert.Equal("Золото: 0", Text("GoldText"));
    }

    [Fact]
    public void EachUpgradeIsBoughtOnceWithGold()
    {
        Saved("PlayerGold", 1001300);
        Start();
        Play("click ShopButton", "click BuyDoubleBarrelButton", "click BuyTracksButton", "click BuyArmorButton", "click BuyRedButtonButton");
        // Starting from 1001300 gold, all four upgrades together are expected to cost 1001200,
        // leaving 100. Buying two of them again spends nothing and logs a refusal.
        Assert.Equal("Золото: 100", Text("GoldText"));
        Play("click BuyDoubleBarrelButton", "click BuyArmorButton");
        Assert.Equal("Золото: 100", Text("GoldText"));
        Assert.Contains("Минное поле уже куплено!", Log);
    }

    [Fact]
    public void PurchaseWithoutEnoughGoldIsRefusedAndSpendingAllLocksTheSkins()
    {
        Saved("PlayerGold", 399);
        Start();
        Play("click ShopButton", "click BuyTracksButton");
        Assert.Equal("Золото: 399", Text("GoldText"));
        Assert.True(Clickable("SkinButton1"));
        PlayerPrefs.SetInt("PlayerGold", 200);
        Restart();
        // 399 gold was not enough for tracks. With 200 gold the double barrel takes all of it, and
        // at 0 gold the skin buttons lock.
        Play("click ShopButton", "click BuyDoubleBarrelButton");
        Assert.Equal("Золото: 0", Text("GoldText"));
        Assert.False(Clickable("SkinButton1"));
    }

    [Fact]
    public void SkinChangeCostsOneGoldAndIsRefusedAtZero()
    {
        Saved("PlayerGold", 1);
        Start();
        Play("click ShopButton", "click SkinButton2");
        // Skin 2 costs 1 gold; skin 3 is then refused at 0, so skin 2 is the one the tank wears.
        Assert.Equal("Золото: 0", Text("GoldText"));
        Play("click SkinButton3", "click CloseShopButton", "click StartButton");
        Assert.Equal("TankSkin2", Sprite("Player"));
    }

    [Fact]
    public void CoinsFlyOncePerClaimWhenTheShopCloses()
    {
        Start();
        Play("click ShopButton", "click CloseShopButton", "wait 0.3");
        Assert.Equal(0, Count("Coin(Clone)"));
        Play("click ClaimButton", "click ShopButton", "click CloseShopButton", "wait 0.3");
        // Coins fly only on the first close after a claim: none spawn before a claim or on a later
        // close.
        Assert.NotEqual(0, Count("Coin(Clone)"));
        Play("wait 2", "click ShopButton", "click CloseShopButton", "wait 0.3");
        Assert.Equal(0, Count("Coin(Clone)"));
    }

    [Fact]
    public void VolumeSlidersAreSavedAndRestored()
    {
        Start();
        Play("click SettingsButton", "set MusicSlider 0.1", "set SoundsSlider 0", "set GeneralDbSlider -30");
        // The music and sound sliders map 0.1 to -20 dB and 0 to the -80 floor, while
        // GeneralDbSlider's -30 is taken as decibels as it stands. After Restart, both the mixer
        // level and the slider position come back.
        Assert.Equal(-20f, Db("MusicVolume"), 2);
        Assert.Equal(-80f, Db("SoundsVolume"), 2);
        Assert.Equal(-30f, Db("GeneralVolume"), 2);
        Restart();
        Assert.Equal(-20f, Db("MusicVolume"), 2);
        Play("click SettingsButton");
        Assert.Equal(0.1f, Shown("MusicSlider").GetComponent<Slider>().value, 3);
    }

    [Fact]
    public void ThemeToggles()
    {
        Start();
        Play("click ThemeButton");
        Assert.NotNull(Shown("DarkPanel"));
        Assert.Equal("DarkTheme", Shown("ThemeButton").GetComponent<Image>().sprite.name);
        Play("click ThemeButton");
        Assert.Null(Shown("DarkPanel"));
    }

    [Fact]
    public void BeetleCrawlsInTheOpenPanelAndHidesWhenItCloses()
    {
        Start();
        Play("click SettingsButton", "wait 0.5");
        GameObject beetle = Shown("Beetle(Clone)");
        // The beetle is expected as a child of the open settings panel, and it goes when the panel
        // closes.
        Assert.Same(Shown("SettingsPanel").transform, beetle.transform.parent);
        Play("click CloseSettingsButton");
        Assert.Null(Shown("Beetle(Clone)"));
        Assert.Null(Shown("SettingsPanel"));
    }

    [Fact]
    public void AchievementsUnlockOnceShowInTheSlotsAndParadeOnEachOpening()
    {
        Saved("PlayerMoney", 100);
        Start();
        Play("click RoseButton", "click RoseButton", "click ShopButton", "click ExchangeGoldButton", "click CloseShopButton");
        // Two rose clicks log the Romantic unlock just once; exchanging gold is expected to unlock
        // Shopaholic, while Money1000 stays locked.
        Assert.Single(Log.Split('\n'), l => l.Contains("Достижение получено: Romantic"));
        Play("click AchievementsButton");
        // Each opening starts the slots at x -1000; after five seconds Romantic sits 200 to the
        // right of the panel.
        Assert.Equal(-1000f, At("SlotRomantic").x);
        Play("wait 5");
        Assert.Equal("AchievementUnlocked", Shown("SlotRomantic").GetComponent<Image>().sprite.name);
        Assert.Equal("AchievementUnlocked", Shown("SlotShopaholic").GetComponent<Image>().sprite.name);
        Assert.Equal("AchievementLocked", Shown("SlotMoney1000").GetComponent<Image>().sprite.name);
        Assert.Equal(200f, At("SlotRomantic").x - At("AchievementsPanel").x);
        Play("click CloseAchievementsButton", "click AchievementsButton");
        Assert.Equal(-1000f, At("SlotRomantic").x);
        // Closed in the middle of the parade and opened again, the slots still come home.
        Play("wait 2.5", "click CloseAchievementsButton", "click AchievementsButton", "wait 5");
        Assert.Equal(200f, At("SlotRomantic").x - At("AchievementsPanel").x);
    }

    [Fact]
    public void ResetNeedsTwoClicksWithinThreeSeconds()
    {
        Saved("PlayerMoney", 70);
        Start();
        // A first click left alone for 3.1 s reverts the label, while two clicks within the window
        // reset money from 70 to 0.
        Play("click ResetButton", "wait 3.1");
        Assert.Equal("Сбросить прогресс", Text("ResetButtonText"));
        Play("click ResetButton");
        Assert.Equal("Точно?", Text("ResetButtonText"));
        Assert.Equal("Купюр: 70", Text("MoneyText"));
        Play("click ResetButton", "wait 1");
        Assert.Equal("Купюр: 0", Text("MoneyText"));
    }

    [Fact]
    public void RoseTintsTheCameraAndClearsUp()
    {
        Start();
        Color before = Camera.main.backgroundColor;
        Play("click RoseButton", "wait 1");
        // A second after the rose, the background's green is expected at 0.8 with petals falling;
        // after 20 s the colour is back and no petal remains.
        Assert.Equal(0.8f, Camera.main.backgroundColor.g, 3);
        Assert.NotEqual(0, Count("Petal(Clone)"));
        Play("wait 20");
        Assert.Equal(before, Camera.main.backgroundColor);
        Assert.Equal(0, Count("Petal(Clone)"));
    }

    [Fact]
    public void ExitButtonSpawnsCirclesOnlyWhileHovered()
    {
        Start();
        Play("hover ExitButton", "wait 0.4");
        GameObject circle = Shown("Circle(Clone)");
        // Within 0.4 s of hovering, a circle appears 1.1 to 1.4 units from the button, and all
        // circles are gone 1.1 s after leaving.
        Assert.InRange(Vector3.Distance(circle.transform.position, At("ExitButton")), 1.1f, 1.4f);
        Play("leave ExitButton", "wait 1.1");
        Assert.Null(Shown("Circle(Clone)"));
    }

    [Fact]
    public void ButtonsClickWithASound()
    {
        Start();
        Play("click ThemeButton");
        Assert.Contains("[звук] ButtonSounds", Log);
    }

    [Fact]
    public void StartOpensTheGameAndExitQuits()
    {
        Start();
        Play("click ExitButton");
        Assert.True(Application.quitRequested);
        Play("click StartButton");
        Assert.Equal("SampleScene", Scene());
    }

    [Fact]
    public void DropdownSampleNeedsASelection()
    {
        Start();
        Play("click DropdownButton");
        // Without a choice in either dropdown the sample reports an error; with 1 and 2 chosen it
        // lists both.
        Assert.Equal("Error: Please make a selection", Text("DropdownText"));
        Play("set Dropdown 1", "set DropdownWithPlaceholder 2", "click DropdownButton");
        Assert.Equal("Selected values:\n1 - 2", Text("DropdownText"));
    }

    [Fact]
    public void QuestionFliesFadesAndIsGone()
    {
        Start();
        Play("wait 1");
        // After one second the question is about half faded and 90 to 310 units from the origin;
        // by 2.1 s it is gone.
        Assert.InRange(Shown("FlyingQuestion").GetComponent<Text>().color.a, 0.4f, 0.6f);
        Assert.InRange(At("FlyingQuestion").magnitude, 90f, 310f);
        Play("wait 1.1");
        Assert.Null(Shown("FlyingQuestion"));
    }
}
