using System;
using System.IO;
using ForgeCraftEnumerations;
using NotificationSamples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The blacksmith, tickets, shop, ads, leaderboards, cloud save, notifications, prompts, touch effects and
// the author's test handlers, each through the player's scenes and commands.
public class BlacksmithStoreAndServicesTests : PlayerRun
{
    static readonly Vector3 Anvil = new Vector3(2.75f, 5.1f, .45f);

    // Purchases go through only within this call, as the store answers unpaid otherwise.
    static void Approved(Action buy)
    {
        // The finally resets the flag even when a command throws, so the next test again meets a
        // store that refuses every purchase.
        Store.TestApprovesPurchases = true;
        try { buy(); }
        finally { Store.TestApprovesPurchases = false; }
    }

    [Fact]
    public void BlacksmithWalksByHimselfAndUnderControlGoesWhereTheForgeIsTapped()
    {
        var smith = Host.Find("Blacksmith").transform;
        Do("wait 3");
        // (0, 5.1, 0) is where the floor tap later brings him back, so being elsewhere after 3 s
        // shows he walked without input.
        Assert.NotEqual(new Vector3(0, 5.1f, 0), smith.position);
        Do("click SettingsMenu.SwitchBlacksmithControl", "touch Anvil", "wait 8");
        Assert.Equal(Anvil, smith.position);
        Do("touch Floor", "wait 8");
        Assert.True(Vector3.Distance(new Vector3(0, 5.1f, 0), smith.position) < 0.01f);
        // Fixing the random seed makes his path after control is switched back repeatable, and the
        // expected y of 7.1 depends on it.
        UnityEngine.Random.InitState(1);
        Do("click SettingsMenu.SwitchBlacksmithControl");
        // With 60, Host.Touch queues 62 one-frame touch states (Began, 60 Stationary, Ended).
        Host.Touch(Host.ScreenPointOf(Host.Find("Floor")), 60);
        Do("wait 1.5");
        Assert.Equal(7.1f, smith.position.y, 3);
    }

    [Fact]
    public void TicketDoublesIdleIncomeInsteadOfAnAd()
    {
        Approved(() => Do("click Purchaser.BuyTickets 1"));
        Assert.Equal("Tickets: 30", Text("Managers/AdTicketManager/countText"));
        Do("click GameManager.TMP_ADDGOLD 60", "click GameManager.UpgradeAssistant 1", "click GameManager.BuyAllAvailablePowerUps", "wait 1");
        Do("pause", "wait 1000", "resume", "wait 4");
        // 510 is the gold after idle income from the paused 1000 s has been credited on resume.
        // The ticket then raises it to 1.01K.
        Assert.Equal("510", Text("Canvas/HUD/Gold"));
        Do("press Canvas/IdleIncomePanel/Ticket", "wait 1");
        Assert.Equal("1.01K", Text("Canvas/HUD/Gold"));
        // One ticket is spent (30 to 29), and the panel closes.
        Assert.Equal("Tickets: 29", Text("Managers/AdTicketManager/countText"));
        Assert.False(Active("Canvas/IdleIncomePanel"));
    }

    [Fact]
    public void StoreAnswersUnpaidAndAnApprovedPurchaseGrantsItsGoods()
    {
        string shown = Do("click Purchaser.BuyRubies 2", "show Canvas/Toast");
        Assert.Contains("Purchase failed", shown);
        Assert.Equal("0", Text("Canvas/HUD/Rubies"));
        Approved(() => Do("click Purchaser.BuyRubies 2", "click Purchaser.BuyDoublePrices", "wait 1"));
        Assert.Equal("550", Text("Canvas/HUD/Rubies"));
        Assert.True(GameManager.Instance.perks[(int)PerkId.OpportunityCall].IsActive);
        // Deleting the prefs and booting again loses the perk. Store keeps its bought list in a
        // static that nothing in it clears, so the restore still returns double_prices.
        File.Delete(prefs);
        Player.Boot(prefs);
        Assert.False(GameManager.Instance.perks[(int)PerkId.OpportunityCall].IsActive);
        Do("click Purchaser.RestorePurchases", "wait 1");
        Assert.True(GameManager.Instance.perks[(int)PerkId.OpportunityCall].IsActive);
    }

    [Fact]
    public void BannerShowsUntilThePlayerBuysSomething()
    {
        Do("wait 1");
        Assert.True(BannerManager.BannerEnabled);
        Assert.True(Host.Find("Canvas/BannerBackground").GetComponent<Image>().enabled);
        // Buying anything, here a ticket pack, turns the banner and its background off after the
        // following frames.
        Approved(() => Do("click Purchaser.BuyTickets 1"));
        Do("wait 6");
        Assert.False(BannerManager.BannerEnabled);
        Assert.False(Host.Find("Canvas/BannerBackground").GetComponent<Image>().enabled);
    }

    [Fact]
    public void LeaderboardsSignInThenShowTheReportedScores()
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Do("click GameManager.ShowLeaderboards", "click GameManager.TMP_ADDGOLD 5000", "wait 4", "click GameManager.ShowLeaderboards"); }
        finally { Console.SetOut(console); }
        Assert.True(EasyMobile.GameServices.IsInitialized());
        Assert.Contains("netWorthLeaderboard: ", output.ToString());
    }

    [Fact]
    public void CloudBackupIsOfferedOnADeviceWithNoGameAndLoadsBack()
    {
        string shown = Do("click GameManager.TMP_ADDRUBIES", "click GameManager.TMP_ADDGOLD 1234", "click GameManager.CloudSave", "show Canvas/Toast");
        Assert.Contains("Success!", shown);
        // Only the prefs file is deleted. The saved game is a separate file, so the new boot finds
        // it and offers to load it.
        File.Delete(prefs);
        Player.Boot(prefs);
        Do("wait 1");
        Assert.True(Active("Canvas/CloudSavePanel"));
        Assert.Contains("Rubies: 5000", Text("Canvas/CloudSavePanel/Text"));
        Do("click CloudSavePanel.LoadAnswer true", "wait 1");
        // 1234 gold is shown as "1.23K".
        Assert.Equal("1.23K", Text("Canvas/HUD/Gold"));
        Assert.Equal("5000", Text("Canvas/HUD/Rubies"));
        Assert.False(Active("Canvas/CloudSavePanel"));
        // Bytes of a type foreign to the save must be rejected with SerializationException rather
        // than deserialized.
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => CloudSaveManager.Instance.FromBytes(ForeignToTheSave.Bytes()));
        Assert.False(ForeignToTheSave.built);
    }

    [Fact]
    public void NotificationsAreScheduledOnPauseAndCancelledOnStart()
    {
        Do("click GameManager.TMP_DOUBLETIME", "pause");
        // Pausing with double time active schedules five notifications, one of them for the end of
        // double profit.
        Assert.Equal(5, GameNotificationsManager.PendingNotifications.Count);
        Assert.Contains(GameNotificationsManager.PendingNotifications, n => n.Body.Contains("Double profit is over"));
        Player.Boot(prefs);
        // The list is static and survives the boot, so it is empty only because startup cancels
        // every notification.
        Assert.Empty(GameNotificationsManager.PendingNotifications);
    }

    [Fact]
    public void RatePromptAndPurchaseQuestionComeAfterEnoughNetWorth()
    {
        Do("click GameManager.TMP_ADDGOLD 300000", "pause");
        Player.Boot(prefs);
        Do("wait 300");
        for (int i = 0; i < 3; i++) Do("press Canvas/InGameNotify/Panel", "wait 1");
        Assert.Contains("rate it", Text("Canvas/RatePanel/Text"));
        Assert.Contains("rubies", Text("Canvas/IapQuestionPanel/Text"));
        Do("click IapQuestionManager.Answer true", "wait 1");
        Assert.False(Active("Canvas/IapQuestionPanel"));
        Assert.True(Active("Canvas/Actions/Shop"));
    }

    [Fact]
    public void TouchesBounceObjectsAndASaleShowsItsIncomeCloud()
    {
        var anvil = Host.Find("Anvil/default").transform;
        Vector3 rest = anvil.position;
        Do("touch Anvil");
        Assert.NotEqual(rest, anvil.position);
        Do("wait 1");
        Assert.Equal(rest, anvil.position);
        Do(Forge(30));
        // The income cloud reads +100 when a magic item has been forged and +10 otherwise.
        Assert.Equal(StatsManager.totalMagicItemsForged > 0 ? "+100" : "+10", Text("Canvas/ParentObject/InfoText"));
        Assert.True(Active("Canvas/ParentObject/InfoText"));
        var panel = Host.Find("Canvas/NetWorthButton/Panel").transform;
        Do("click NetWorthButton.ShowNetWorth", "wait 1");
        // ShowNetWorth moves the panel onto the HUD's NetWorth text and hides the income cloud.
        Assert.Equal(Host.Find("Canvas/HUD/NetWorth").transform.position, panel.position);
        Assert.False(Active("Canvas/ParentObject/InfoText"));
        // 33.3 ms is the host's default frame of 1/30 s, which gives 30 fps.
        Assert.Contains("GUI: 33.3 ms (30 fps)", Do("show"));
        Assert.False(NetworkHandler.isConnected);
    }

    [Fact]
    public void TestHandlersAddGoldAndRubiesToggleDoubleTimeAndStartANewGame()
    {
        Do("click GameManager.TMP_ADDGOLD 500", "click GameManager.TMP_ADDRUBIES", "click GameManager.TMP_DOUBLETIME", "wait 1");
        Assert.Equal("500", Text("Canvas/HUD/Gold"));
        Assert.Equal("5000", Text("Canvas/HUD/Rubies"));
        Assert.True(Active("Canvas/ForgeNotify/Panel"));
        Do("click GameManager.TMP_NODOUBLETIME");
        // TMP_NODOUBLETIME sets the remaining double-profit time to exactly zero.
        Assert.Equal(0f, GameManager.Instance.doubleProfitTime);
        Assert.False(Active("Structures/Structure9"));
        // After the forge is dumped, 28 s of frames are enough for Structure9 to become active.
        Do("click ForgeManager.TMP_DUMPFORGE", "wait 28");
        Assert.True(Active("Structures/Structure9"));
        Do("click GameManager.TMP_NEWGAME", "wait 1");
        // TMP_NEWGAME resets both gold and rubies to 0.
        Assert.Equal("0", Text("Canvas/HUD/Gold"));
        Assert.Equal("0", Text("Canvas/HUD/Rubies"));
    }
}
