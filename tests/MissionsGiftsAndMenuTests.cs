/*
 * Drives the player through commands for missions, achievements, statistics, gifts, menu panels,
 * settings, language and the back key, reading results from scene texts, active flags and manager
 * fields. Saved state is checked by pausing and booting a new run on the same prefs file.
 * Day-bound gifts are checked by writing yesterday's day into the save while paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Missions, achievements, statistics, gifts, menu, settings and the back key, each through the player's
// scenes and commands.
public class MissionsGiftsAndMenuTests : PlayerRun
{
    const string Rubies = "Canvas/HUD/Rubies";

    [Fact]
    public void FinishedMissionIsCompletedForRubiesAndReplaced()
    {
        // Five taps already show 0.5% on the second mission. Adding 30000 gold makes the first
        // mission finishable, and the HUD counts it as 1.
        Do(Forge(5));
        Assert.Equal("0.5%", Text("Canvas/MissionsPanel/Mission2/Percent"));
        Do("click GameManager.TMP_ADDGOLD 30000", "click MissionManager.Open", "wait 1");
        Assert.True(Active("Canvas/MissionsPanel/Mission1/Finish"));
        Assert.Equal("1", Text("Canvas/HUD/MissionsIcon/Image/Text"));
        Assert.Contains("no active, interactable button", Do("press Canvas/MissionsPanel/Mission2/Finish"));
        // Finishing pays 2 rubies and puts a new "Spend" mission in its place, which leaves
        // nothing to finish and hides the HUD count.
        Do("press Canvas/MissionsPanel/Mission1/Finish", "wait 3");
        Assert.Equal("2", Text(Rubies));
        Assert.StartsWith("Spend", Text("Canvas/MissionsPanel/Mission1/Descr"));
        Assert.False(Active("Canvas/MissionsPanel/Mission1/Finish"));
        Assert.False(Active("Canvas/HUD/MissionsIcon/Image"));
    }

    [Fact]
    public void ReachedAchievementLevelIsCompletedForItsReward()
    {
        // The hundredth tap reaches the first achievement. Completing it pays 5 rubies and moves
        // its target to 1K.
        Assert.Contains("Achievement reached: Hammer Hand", Do(Forge(100)) + Do("show Canvas/Toast"));
        Do("click AchievementsManager.Open", "wait 1");
        Assert.Contains("no active, interactable button", Do("press Canvas/AchievementsPanel/Achievement2/Complete"));
        Do("press Canvas/AchievementsPanel/Achievement1/Complete", "wait 1");
        Assert.Equal("5", Text(Rubies));
        Assert.Equal("Level 1", Text("Canvas/AchievementsPanel/Achievement1/Level"));
        Assert.EndsWith("100/1K", Text("Canvas/AchievementsPanel/Achievement1/Descr"));
    }

    [Fact]
    public void StatisticsPanelShowsTheSavedStatistics()
    {
        // The five taps are saved at the pause and shown as the first statistic once the new run
        // has loaded.
        Do(Forge(5));
        Do("pause");
        Player.Boot(prefs);
        Do("click MenuButtons.OpenStatsPanel", "wait 1");
        Assert.Equal("Taps", Text("Canvas/Actions/Menu/Main/Stats/Stat1/Label"));
        Assert.Equal("5", Text("Canvas/Actions/Menu/Main/Stats/Stat1/Value"));
    }

    [Fact]
    public void DailyGiftIsClaimedOnceADayAndTheNextDayBringsTheNext()
    {
        // Only the first day's gift can be claimed. It pays 10 rubies and can't be claimed a
        // second time on the same day.
        Do("click DailyGift.Open", "wait 1");
        Assert.Contains("no active, interactable button", Do("press Canvas/DailyGiftPanel/2"));
        Do("press Canvas/DailyGiftPanel/1", "wait 1");
        Assert.Equal("10", Text(Rubies));
        Assert.Contains("no active, interactable button", Do("click DailyGift.Open", "wait 1", "press Canvas/DailyGiftPanel/1"));
        Assert.True(Host.Find("Canvas/DailyGiftPanel/1/Tick").activeSelf);
        Assert.False(Active("Canvas/HUD/DailyGiftIcon/Image"));
        Do("pause");
        // While paused, the claim is moved to yesterday's day of the year. On resume the second
        // day's gift is therefore offered and the HUD shows 2.
        SaveManager.SetInt("GiftClaimedDay", DateTime.Now.AddDays(-1).DayOfYear);
        Do("wait 5", "resume", "wait 1");
        Assert.Equal("2", Text("Canvas/HUD/DailyGiftIcon/Image/Text"));
        Assert.True(Host.Find("Canvas/DailyGiftPanel/2").GetComponent<Button>().interactable);
    }

    [Fact]
    public void RegularGiftNotificationEveryTwoMinutesGivesAGiftWhenTapped()
    {
        // The notification appears between 119 and 121 seconds in. Tapping it gives a gift, counts
        // it in the statistics and in achievements[5], and the panel hides a second later.
        Assert.Contains("no active, interactable button", Do("wait 119", "press Canvas/InGameNotify/Panel"));
        Do("wait 2");
        Assert.Equal("A gift for you! Tap to open it.", Text("Canvas/InGameNotify/Panel/Text"));
        Assert.Contains("Gift:", Do("press Canvas/InGameNotify/Panel", "show Canvas/Toast"));
        Assert.Equal(1, StatsManager.regularGiftsReceived);
        Assert.Equal(1, AchievementsManager.Instance.achievements[5].value);
        Do("wait 1");
        Assert.False(Active("Canvas/InGameNotify/Panel"));
    }

    [Fact]
    public void MenuButtonsAndSwipesSlideTheChosenPanel()
    {
        // The first menu button is unusable in a new game and usable after 30 taps, while the
        // second stays unusable.
        Assert.Contains("no active, interactable button", Do("press Canvas/Actions/MenuButton1"));
        Do(Forge(30));
        Do("press Canvas/Actions/MenuButton1", "wait 1");
        Assert.True(Active("Canvas/Actions/Upgrades"));
        Assert.Contains("no active, interactable button", Do("press Canvas/Actions/MenuButton2"));
        Do("click MenuButtons.ChoosePanel 2", "click MenuButtons.ChoosePanel 4", "wait 1");
        Assert.True(Active("Canvas/Actions/Shop"));
        Assert.False(Active("Canvas/Actions/Recipes"));
        // SlideMenu closes the chosen panel, a swipe up from y 100 to 500 opens it, and a swipe
        // down from 700 to 300 closes it again.
        Do("press Canvas/Actions/SlideMenu", "wait 1");
        Assert.False(Active("Canvas/Actions/Shop"));
        Do("swipe 240 100 240 500", "wait 1");
        Assert.True(Active("Canvas/Actions/Shop"));
        Do("swipe 240 700 240 300", "wait 1");
        Assert.False(Active("Canvas/Actions/Shop"));
        Do("press Canvas/Actions/SlideMenu", "wait 1", "press Canvas/Actions/SlideMenu", "wait 0.4", "press Canvas/Actions/SlideMenu", "wait 0.5");
        Assert.True(Active("Canvas/Actions/Shop"));
        // Help and credits each replace the main menu page while open; InvokeCloseMenuPanel then
        // closes the whole menu.
        Do("click MenuButtons.OpenStatsPanel", "click MenuButtons.ShowHelp");
        Assert.Equal("Help", Text("Canvas/Actions/Menu/Help/Title"));
        Assert.False(Active("Canvas/Actions/Menu/Main"));
        Do("click MenuButtons.CloseHelp", "click MenuButtons.ShowCredits");
        Assert.True(Active("Canvas/Actions/Menu/Credits"));
        Do("click MenuButtons.CloseCredits", "click MenuButtons.InvokeCloseMenuPanel", "wait 1");
        Assert.False(Active("Canvas/Actions/Menu"));
    }

    [Fact]
    public void SettingsSwitchAndAreKeptOverARestart()
    {
        // Each setting is switched once. French leaves the language as English, music and sound
        // end muted and snow plays. After the reload music, sound and notifications stay off,
        // while bsControl, fireworks and snow stay on.
        Do("click SettingsMenu.SwitchMusic", "click SettingsMenu.SwitchSound", "click SettingsMenu.SwitchBlacksmithControl",
            "click SettingsMenu.SwitchNotifications", "click SnowParticlesManager.ParticleSwitch", "click FireworksParticleManager.ToggleFireworks",
            "click SettingsMenu.ChangeLanguage French", "wait 1");
        Assert.Equal("English", LocalizationText.GetLanguage());
        Assert.True(AudioManager.musicMuted && AudioManager.soundMuted);
        Assert.True(Host.Find("Managers/Snow").GetComponent<ParticleSystem>().isPlaying);
        Do("pause");
        Player.Boot(prefs);
        Do("wait 1");
        Assert.Equal(new[] { false, false, true, false, true, true },
            new[] { SettingsMenu.music, SettingsMenu.sound, SettingsMenu.bsControl, SettingsMenu.notificationsAllowed, FireworksParticleManager.fireworksEnabled,
                SnowParticlesManager.snowEnabled });
    }

    [Fact]
    public void ChosenLanguageTranslatesLabelsPerksAndMissionsAndIsKept()
    {
        string[] paths = { "Canvas/Actions/Menu/Main/Settings/Music/Label", "Canvas/Actions/Shop/Perk1/Name", "Canvas/MissionsPanel/Mission1/Name" };
        // Russian translates a settings label, a perk name and a mission name. The choice and the
        // label's font are both kept over a reload.
        Do("click SettingsMenu.ChangeLanguage Russian", "wait 1");
        Assert.Equal(new[] { "Музыка", "Мгновенный доход", "Золотая лихорадка" }, Array.ConvertAll(paths, Text));
        Do("pause");
        Player.Boot(prefs);
        Do("wait 1");
        Assert.Equal(new[] { "Музыка", "Мгновенный доход", "Золотая лихорадка" }, Array.ConvertAll(paths, Text));
        Assert.Equal("cyryllic", Host.Find(paths[0]).GetComponent<Text>().font.name);
    }

    [Fact]
    public void BackKeyWarnsFirstThenSavesAndQuits()
    {
        Do("click GameManager.TMP_ADDGOLD 50");
        // The first escape only warns. An escape 3 seconds later warns again instead of quitting,
        // while an escape right after a warning quits. Quitting saves, so the next run loads the
        // 50 gold.
        Assert.Contains("Press back again to quit", Do("key escape", "show Canvas/Toast"));
        Do("wait 3", "key escape");
        Assert.False(Host.QuitRequested);
        Do("key escape");
        Assert.True(Host.QuitRequested);
        Player.Boot(prefs);
        Do("wait 1");
        Assert.Equal("50", Text("Canvas/HUD/Gold"));
    }
}
