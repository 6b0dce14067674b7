/*
 * Plays the tank scene through keys, waits and clicks, checking positions, kills, health, panels,
 * mixer levels and the save. Every test but the last starts at the menu and presses StartButton,
 * and upgrades, skins and kill totals from earlier runs are seeded with Saved before Start. Times
 * are seconds of simulated play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    void StartGame()
    {
        Start();
        Play("click StartButton");
    }

    static int Kills => GameStats.Instance.killCount;

    [Fact]
    public void TankDrivesAndShoots()
    {
        StartGame();
        Play("hold RightArrow 1", "hold W 0.2");
        // Holding RightArrow for one second is expected to give x 5, compared to one decimal
        // place; BoughtUpgrades expects 8 with tracks, and the save test expects -2 after 0.4 s of
        // LeftArrow.
        Assert.Equal(5f, At("Player").x, 1);
        Assert.Equal(-2f, At("Player").y, 1);
        Play("key Space", "wait 0.2");
        Assert.Equal(0f, At("Bullet(Clone)").y, 0);
    }

    [Fact]
    public void BulletsKillAndCountEnemiesThatHurtThePlayer()
    {
        StartGame();
        Play("key Space", "key Space", "wait 1");
        Assert.Equal(0, Kills);
        // Two shots kill nothing; the third is expected to kill Enemy1 and remove it.
        Play("key Space", "wait 1");
        Assert.Equal(1, Kills);
        Assert.Null(Shown("Enemy1"));
        Play("wait 5");
        Assert.True(Shown("Player").GetComponent<PlayerHP>().currentHealth < 3);
    }

    [Fact]
    public void HitsBlinkAndDeathShowsThePanelThenNoMoreHits()
    {
        StartGame();
        Play("key Space", "key Space", "key Space");
        while (!Log.Contains("Осталось HP: 2")) Play("wait 0.02");
        Assert.Equal(0.3f, Shown("Player").GetComponent<SpriteRenderer>().color.a, 2);
        Play("wait 0.5");
        Assert.DoesNotContain("Осталось HP: 1", Log);
        Play("wait 5");
        Assert.Equal("Убито: 1", Text("DeathKillsText"));
        Assert.Matches(@"^Время игры: 00:0\d$", Text("DeathTimeText"));
        Assert.Equal(0f, Shown("HealthBar").GetComponent<Image>().fillAmount);
        // HP -1 must never be logged, and after death the tank neither moves nor fires.
        Assert.DoesNotContain("Осталось HP: -1", Log);
        Play("hold LeftArrow 0.5", "key Space");
        Assert.Equal(0f, At("Player").x);
        Assert.Null(Shown("Bullet(Clone)"));
    }

    [Fact]
    public void RestartPlaysAgainAndExitAddsTheKillsToTheTotal()
    {
        Saved("TotalKills", 2);
        StartGame();
        Play("key Space", "key Space", "key Space", "wait 10", "click RestartButton", "wait 0.1");
        Assert.Equal(0, Kills);
        Assert.NotNull(Shown("Enemy1"));
        Assert.Null(Shown("DeathPanel"));
        Play("key Space", "key Space", "key Space", "wait 10", "click MenuButton", "click ShopButton");
        Assert.Equal("Menu", Scene());
        // The saved total of 2 plus the one kill of the second run gives 3; the kill from the run
        // left through RestartButton is not added.
        Assert.Equal("Убито: 3", Text("KillsText"));
    }

    [Fact]
    public void BoughtUpgradesAreAppliedToTheTank()
    {
        foreach (string key in new[] { "DoubleBarrel", "ImprovedTracks", "ReinforcedArmor", "RedButton" }) Saved(key, 1);
        Saved("PlayerSkinIndex", 3);
        StartGame();
        // With ReinforcedArmor the armour sprite wins over saved skin 3, and health is expected at
        // 13.
        Assert.Equal("TankArmor", Sprite("Player"));
        Assert.Equal(13, Shown("Player").GetComponent<PlayerHP>().currentHealth);
        Play("hold RightArrow 1");
        Assert.Equal(8f, At("Player").x, 1);
        Play("key Space");
        Assert.Equal(2, Count("Bullet(Clone)"));
        // R with RedButton bought is expected to kill all three enemies; SkinShowsWithoutArmor
        // expects it to kill none without the upgrade.
        Play("key R");
        Assert.Equal(3, Kills);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void SkinShowsWithoutArmor()
    {
        Saved("PlayerSkinIndex", 1);
        StartGame();
        Assert.Equal("TankSkin1", Sprite("Player"));
        Play("key R");
        Assert.Equal(0, Kills);
    }

    [Fact]
    public void PauseStopsTimeAndSetsTheVolume()
    {
        StartGame();
        Play("wait 1", "key Escape");
        float playTime = GameStats.Instance.playTime;
        Vector3 enemy = At("Enemy2");
        // While paused, two seconds and a held LeftArrow change neither the play time nor the
        // positions of Enemy2 and the player.
        Play("wait 2", "hold LeftArrow 0.5");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(playTime, GameStats.Instance.playTime);
        Assert.Equal(enemy, At("Enemy2"));
        Assert.Equal(0f, At("Player").x);

        Play("set MasterSlider 0.1", "set MuteToggle on");
        // The expected levels fit 20·log10 of the slider value, floored at -80 dB: 0.1 gives -20,
        // 1 gives 0 and 0 gives -80. Unmuting returns to the slider's -20.
        Assert.Equal(-80f, Db("MasterVolume"));
        Play("set MuteToggle off");
        Assert.Equal(-20f, Db("MasterVolume"), 2);
        Assert.Equal(0.1f, Shown("MasterSlider").GetComponent<Slider>().value, 3);
        Play("set PauseMusicSlider 1");
        Assert.Equal(0f, Db("MusicVolume"), 2);
        Play("set PauseMusicSlider 0", "set PauseSoundsSlider 0");
        Assert.Equal(-80f, Db("MusicVolume"), 2);
        Assert.Equal(-80f, Db("SoundsVolume"), 2);

        Play("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Play("key Escape", "click PauseExitButton");
        Assert.Equal("Menu", Scene());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SavedGameIsPreviewedAndLoadedBack()
    {
        StartGame();
        Play("key Space", "key Space", "key Space", "wait 1", "hold LeftArrow 0.4", "click SaveButton");
        Assert.Equal("Сохранено!", Text("SaveButtonText"));
        Play("wait 1.6");
        Assert.Equal("Сохранить", Text("SaveButtonText"));
        Play("click SaveAndMenuButton");
        Assert.Equal("Menu", Scene());
        Assert.Contains("Убито: 1", Text("SaveInfoText"));
        Assert.Equal(320, Shown("SavePreview").GetComponent<Image>().sprite.texture.width);

        Play("click LoadButton");
        Assert.Equal("SampleScene", Scene());
        Assert.Equal(1, Kills);
        Assert.Equal(-2f, At("Player").x, 1);
        // Loading is expected to restore one kill, x -2 and two enemies of health 3, counted under
        // the name Enemy(Clone).
        Assert.Equal(new[] { 3, 3 }, Object.FindObjectsOfType<Enemy>().Select(e => e.health));
        Assert.Equal(2, Count("Enemy(Clone)"));
    }

    [Fact]
    public void WithoutASaveThereIsNothingToLoad()
    {
        Start();
        Assert.Equal("Нет сохранения", Text("SaveInfoText"));
        Assert.False(Clickable("LoadButton"));
        Play("click LoadButton", "wait 0.1");
        Assert.Equal("Menu", Scene());
    }
}
