/*
 * Plays the game as a user would, through PlayerRun's commands, and checks the result in scene
 * texts, active flags and the managers' fields. xUnit builds the class anew for each test, so each
 * test starts a new game on its own prefs file. Saving is checked by a "pause" followed by
 * Player.Boot on the same prefs, which starts a new run from what was saved. Scene paths count
 * from 1 while the manager arrays count from 0, so Item2 is itemsToForge[1] and Perk4 is perks[3].
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// A serializable type that the save doesn't hold: it tells when a save's reader builds it.
[System.Serializable]
public class ForeignToTheSave
{
    /// <summary>
    /// Set only by the deserialization callback below, so it stays false unless some reader
    /// actually builds an instance.
    /// </summary>
    public static bool built;

    [OnDeserialized]
    void Built(StreamingContext context) => built = true;

    /// <summary>
    /// Returns a complete BinaryFormatter stream of a ForeignToTheSave, a type the save's reader
    /// has to refuse.
    /// </summary>
    public static byte[] Bytes()
    {
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, new ForeignToTheSave());
        return stream.ToArray();
    }
}

// Forging, selling, recipes, assistants, improvements, perks, prestige, saving and idle income, each
// through the player's scenes and commands.
public class MainGameTests : PlayerRun
{
    const string Gold = "Canvas/HUD/Gold";

    [Fact]
    public void NewGameStartsWithTheFirstRecipeAndAnEmptyPurse()
    {
        string shown = Do("show Canvas/HUD");
        Assert.Contains("Canvas/HUD/Gold: 0", shown);
        Assert.Contains("Canvas/HUD/GoldPerSec: 0/s", shown);
        Assert.Contains("Canvas/HUD/Rubies: 0", shown);
        Assert.Equal(new[] { true, false, false, false, false, false, false, false, false, false },
            GameManager.Instance.itemsToForge.Select(item => item.Unlocked));
        Assert.True(Active("Canvas/Items/Item1/ForgeThis"));
    }

    [Fact]
    public void ForgingFillsTheSliderAndSellsTheFinishedItem()
    {
        // Twenty-nine taps leave the first item unfinished and the gold at 0; the thirtieth tap
        // sells the item for 10, or for 100 if it came out as a magic item.
        Do(Forge(29));
        Do("wait 1");
        Assert.Equal("0", Text(Gold));
        Do(Forge(1));
        Do("wait 1");
        Assert.Equal(StatsManager.totalMagicItemsForged > 0 ? "100" : "10", Text(Gold));
        Assert.Equal(30, StatsManager.taps);
    }

    [Fact]
    public void MagicItemPaysTenfoldAndIsCounted()
    {
        Do("click GameManager.TMP_ADDGOLD 100000", "click GameManager.SetUpgradeMultiplier 3", "click MenuButtons.ChoosePanel 1", "wait 1",
            "press Canvas/Actions/Upgrades/ForgeSkill/Upgrade");
        double gold = GameManager.Instance.gold;
        // The final sum expects each of the 1000 clicks to finish and sell one item, 10 gold for a
        // plain one and 100 for a magic one. The seed makes the magic count repeatable, and the
        // range check needs both kinds to appear.
        Random.InitState(7);
        string shown = string.Concat(Enumerable.Range(0, 1000).Select(i => Do("click GameManager.ForgeClick", "show Canvas/Toast")));
        int magic = StatsManager.totalMagicItemsForged;
        Assert.InRange(magic, 1, 999);
        Assert.Contains("Magic item!", shown);
        Assert.Equal(gold + 10 * (1000 - magic) + 100 * magic, GameManager.Instance.gold);
    }

    [Fact]
    public void ChosenRecipeIsTheOneForged()
    {
        Assert.Contains("no active, interactable button", Do("press Canvas/Items/Item2"));
        // 240 gold buys the locked second recipe and spends all of it. The two expected texts
        // differ tenfold, so the 540 taps must finish a single item worth 216.
        Do("click GameManager.TMP_ADDGOLD 240", "click GameManager.UpgradeForgeItem 2", "press Canvas/Items/Item2");
        Assert.True(Active("Canvas/Items/Item2/ForgeThis"));
        Assert.False(Active("Canvas/Items/Item1/ForgeThis"));
        Do(Forge(540));
        Do("wait 1");
        Assert.Equal(StatsManager.totalMagicItemsForged > 0 ? "2.16K" : "216", Text(Gold));
    }

    [Fact]
    public void ReadyItemsOfAssistantsAreSold()
    {
        // The first assistant is hired with an empty purse. Its item is not ready after 1 second
        // but is after 31, and it sells for 10.
        Do("click GameManager.UpgradeAssistant 1", "wait 1");
        Assert.Contains("no active, interactable button", Do("press Canvas/Items/Item1/ReadyToSell"));
        Do("wait 30");
        Assert.True(Active("Canvas/Items/Item1/ReadyToSell"));
        Do("press Canvas/Items/Item1/ReadyToSell", "wait 1");
        Assert.Equal("10", Text(Gold));
        Assert.False(Active("Canvas/Items/Item1/ReadyToSell"));
        // SellForgeItems sells the ready item as the button does, and the button stays hidden
        // until the next item is done.
        Do("wait 30", "click GameManager.SellForgeItems", "wait 1");
        Assert.Equal("20", Text(Gold));
        Assert.False(Active("Canvas/Items/Item1/ReadyToSell"));
        Do("wait 30");
        Assert.True(Active("Canvas/Items/Item1/ReadyToSell"));
    }

    [Fact]
    public void ForgeSkillPriceGrowsByAFifth()
    {
        // Worked: the first level costs 10, leaving 20 of the 30, and the next price is 10 × 1.2 =
        // 12.
        Do("click GameManager.TMP_ADDGOLD 30", "click GameManager.UpgradeForgeSkill", "wait 1");
        Assert.Equal("20", Text(Gold));
        Assert.Contains("Level 2", Text("Canvas/Actions/Upgrades/ForgeSkill/SkillValue"));
        Assert.Equal("12", Text("Canvas/Actions/Upgrades/ForgeSkill/BuyPrice"));
        // The first of these upgrades costs 12 and leaves 8. The second would cost 14.4, so it is
        // refused and the gold stays at 8.
        string shown = Do("click GameManager.UpgradeForgeSkill", "click GameManager.UpgradeForgeSkill", "wait 1", "show Canvas/Toast");
        Assert.Contains("Not enough gold", shown);
        Assert.Equal("8", Text(Gold));
    }

    [Fact]
    public void RecipeIsBoughtThenUpgradedAndLevelsTheForge()
    {
        Do("click GameManager.TMP_ADDGOLD 100000", "click GameManager.UpgradeForgeItem 2");
        Assert.True(GameManager.Instance.itemsToForge[1].Unlocked);
        double price = GameManager.Instance.itemsToForge[1].SellPrice;
        Do("click GameManager.UpgradeForgeItem 2");
        Assert.True(GameManager.Instance.itemsToForge[1].SellPrice > price);
        for (int i = 0; i < 30; i++) Do("click GameManager.UpgradeForgeItem 1");
        Assert.Equal(1, ForgeManager.forgeLevel);
    }

    [Fact]
    public void AssistantNeedsItsRecipeAndThenForgesAlone()
    {
        // The second assistant is refused while its recipe is not owned, and it stays unhired.
        string shown = Do("click GameManager.UpgradeAssistant 2", "show Canvas/Toast");
        Assert.Contains("recipe", shown);
        Assert.False(GameManager.Instance.ownedAssistants[1].Hired);
        Do("click GameManager.UpgradeAssistant 1", "wait 10");
        Assert.True(Host.Find("Canvas/Items/Item1/Slider").GetComponent<UnityEngine.UI.Slider>().value > 0.2f);
    }

    [Fact]
    public void MultiplierPricesThatManyLevels()
    {
        // Setting 1 prices ten levels together: 10 × (1 + 1.2 + … + 1.2^9) = 50 × (1.2^10 − 1) ≈
        // 259.58. That is within 300 gold, and buying takes the skill from level 1 to level 11.
        Do("click GameManager.SetUpgradeMultiplier 1", "wait 1");
        Assert.Equal("259.58", Text("Canvas/Actions/Upgrades/ForgeSkill/BuyPrice"));
        Do("click GameManager.TMP_ADDGOLD 300", "click GameManager.UpgradeForgeSkill");
        Assert.Contains("Level 11", Text("Canvas/Actions/Upgrades/ForgeSkill/SkillValue"));
    }

    [Fact]
    public void SellerBoughtAsImprovementSellsByItself()
    {
        Do("click GameManager.TMP_ADDGOLD 60", "click GameManager.UpgradeAssistant 1", "click MenuButtons.ChoosePanel 3", "wait 1");
        Assert.Equal("Seller I", Text("Canvas/Actions/Improvements/Improvement1/Name"));
        Do("press Canvas/Actions/Improvements/Improvement1/Buy", "wait 2");
        Assert.Equal("0.5/s", Text("Canvas/HUD/GoldPerSec"));
        Do("wait 31");
        Assert.Equal("20", Text(Gold));

        // Marks every power-up as bought except the first eleven unbought ones with AffectedIndex
        // below 0. The pause saves this, so the next run starts with only those eleven left.
        var left = SaveManager._saveData.PowerUps.Where(p => !p.IsBought && p.AffectedIndex < 0).Take(11).ToList();
        SaveManager._saveData.PowerUps.ForEach(p => p.IsBought = !left.Contains(p));
        Do("pause");
        Player.Boot(prefs);
        Do("click GameManager.TMP_ADDVERYMUCHGOLD", "click MenuButtons.ChoosePanel 3", "wait 2", "press Canvas/Actions/Improvements/Improvement10/Buy",
            "wait 2", "press Canvas/Actions/Improvements/Improvement10/Buy", "wait 2");
        // After two purchases the tenth slot is empty and its button inactive, so another press
        // must not change the gold.
        Assert.Equal("---", Text("Canvas/Actions/Improvements/Improvement10/Name"));
        double gold = GameManager.Instance.gold;
        Assert.Contains("no active, interactable button", Do("press Canvas/Actions/Improvements/Improvement10/Buy"));
        Assert.Equal(gold, GameManager.Instance.gold);
    }

    [Fact]
    public void PerksCostRubiesAndRunOut()
    {
        // TMP_ADDRUBIES gives 5000 rubies and perk 3 takes 177 of them. The perk then runs out
        // between 2 and 16 seconds after it is activated.
        string shown = Do("click GameManager.UpgradeAssistant 1", "click GameManager.SetPerkActive 3", "show Canvas/Toast");
        Assert.Contains("Not enough rubies", shown);
        Do("click GameManager.TMP_ADDRUBIES", "click GameManager.SetPerkActive 3", "wait 2");
        Assert.Equal(5000 - 177, GameManager.Instance.rubies);
        Assert.True(GameManager.Instance.perks[3].IsActive);
        Do("wait 14");
        Assert.False(GameManager.Instance.perks[3].IsActive);
        Assert.False(Active("Canvas/Actions/Shop/Perk4/ActiveText"));
    }

    [Fact]
    public void SpeedUpSkillSpeedsTimeThenCoolsDown()
    {
        Assert.Contains("no active, interactable button", Do("press Canvas/HUD/SpeedUpSkill"));
        // The speed-up button is not usable in a new game but is after BuyAllAvailablePowerUps.
        // Thirty seconds later the time scale is back at 1, and the button shows a time as two
        // digits, a colon and two digits.
        Do("click GameManager.TMP_ADDGOLD 1000000", "click GameManager.BuyAllAvailablePowerUps", "press Canvas/HUD/SpeedUpSkill", "wait 1");
        Assert.Equal(SpeedUpSkillData.Multiplier, Time.timeScale);
        Do("wait 30");
        Assert.Equal(1f, Time.timeScale);
        Assert.Matches(@"^\d\d:\d\d$", Text("Canvas/HUD/SpeedUpSkill"));
    }

    [Fact]
    public void PrestigeIsRefusedUnderTheThresholdAndResetsTheRunAbove()
    {
        // Below the threshold the toast names 10T. Above it, the first call only opens the panel
        // and Prestige true confirms it, which clears the gold but keeps the rubies.
        string shown = Do("click GameManager.Prestige", "show Canvas/Toast");
        Assert.Contains("10T", shown);
        Assert.False(Active("Canvas/PrestigePanel"));
        Do("click GameManager.TMP_ADDRUBIES", "click GameManager.TMP_ADDVERYMUCHGOLD", "click GameManager.Prestige");
        Assert.True(Active("Canvas/PrestigePanel"));
        Do("click GameManager.Prestige true", "wait 1");
        Assert.Equal("0", Text(Gold));
        Assert.Equal(5000, GameManager.Instance.rubies);
        Assert.True(GameManager.prestigeModifier > 1);
    }

    [Fact]
    public void PauseSavesAndTheNextRunLoadsIt()
    {
        // 1234 − 240 for the second recipe leaves 994. The next run must load that gold, with the
        // recipe still unlocked.
        Do("click GameManager.TMP_ADDGOLD 1234", "click GameManager.UpgradeForgeItem 2", "pause");
        Player.Boot(prefs);
        Do("wait 1");
        Assert.Equal("994", Text(Gold));
        Assert.True(GameManager.Instance.itemsToForge[1].Unlocked);
        // The save's reader must refuse a type it doesn't hold, and do so before building it, so
        // the flag stays false.
        Assert.Throws<SerializationException>(() => SaveManager.FromBytes(ForeignToTheSave.Bytes()));
        Assert.False(ForeignToTheSave.built);
    }

    [Fact]
    public void TimeAwayBringsIdleIncomeThatAnAdDoubles()
    {
        Do("click GameManager.TMP_ADDGOLD 60", "click GameManager.UpgradeAssistant 1", "click GameManager.BuyAllAvailablePowerUps", "wait 1");
        // 600 seconds away pay out through a toast only. The 1000 seconds away below add 500 (310
        // to 810) and also open the idle income panel.
        string shown = Do("pause", "wait 600", "resume", "wait 4", "show Canvas/Toast");
        Assert.Contains("While you were away", shown);
        Assert.Equal("310", Text(Gold));
        Do("pause", "wait 1000", "resume", "wait 4");
        Assert.True(Active("Canvas/IdleIncomePanel"));
        Assert.Equal("810", Text(Gold));
        Do("press Canvas/IdleIncomePanel/Ticket");
        Assert.True(Active("Canvas/TicketsPanel"));
        // Y adds the same 500 again, taking 810 to 1.31K, and closes the panel.
        Do("press Canvas/IdleIncomePanel/Y", "wait 2");
        Assert.Equal("1.31K", Text(Gold));
        Assert.False(Active("Canvas/IdleIncomePanel"));
    }
}
