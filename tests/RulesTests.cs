/*
 * Tests rules that need no scene: number shortening, a perk's activity from its stored turn-off
 * date, and which power-ups are available for the two flags that IsAvailable takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ForgeCraftEnumerations;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// 999999 gives 999.99K, so the second decimal is cut rather than rounded. 1e122 is 100 ×
    /// 1000^40, which uses the fortieth suffix.
    /// </summary>
    [Theory]
    [InlineData(0d, "0")]
    [InlineData(999d, "999")]
    [InlineData(1000d, "1K")]
    [InlineData(999999d, "999.99K")]
    [InlineData(1e122, "100bj")]
    public void FormatShortensEveryThousandfold(double number, string expected)
    {
        Assert.Equal(expected, NumbersTools.Format(number));
    }

    [Fact]
    public void FormatGivesEachThousandfoldItsOwnSuffix()
    {
        // Formats 1, 1e3, … 1e126 and strips the leading 1s, leaving each power's suffix (empty
        // for 1). All 43 suffixes must differ.
        List<string> suffixes = Enumerable.Range(0, 43)
            .Select(k => new string(NumbersTools.Format(double.Parse("1e" + 3 * k)).SkipWhile(c => c == '1').ToArray()))
            .ToList();
        Assert.Equal(suffixes.Count, suffixes.Distinct().Count());
    }

    [Fact]
    public void RestoredPerkIsActiveOnlyBeforeItsTurnOffDate()
    {
        DateTime past = DateTime.Now.AddHours(-1);
        // The last six arguments are the turn-off date. An hour in the past gives an inactive perk
        // with 0 left, even with the active flag true. An hour ahead leaves 3590 to 3600 seconds,
        // and an all-zero date counts as no date.
        Perk expired = new Perk("p", 100, "d", 7200, true, past.Year, past.Month, past.Day, past.Hour, past.Minute, past.Second);
        Assert.False(expired.IsActive);
        Assert.Equal(0, expired.TimeLeft);

        DateTime future = DateTime.Now.AddHours(1);
        Perk running = new Perk("p", 100, "d", 7200, true, future.Year, future.Month, future.Day, future.Hour, future.Minute, future.Second);
        Assert.True(running.IsActive);
        Assert.True(running.CorrectDateExists());
        Assert.InRange(running.TimeLeft, 3590, 3600);

        Perk noDate = new Perk("p", 100, "d", 7200, true, 0, 0, 0, 0, 0, 0);
        Assert.False(noDate.IsActive);
        Assert.False(noDate.CorrectDateExists());
    }

    [Fact]
    public void PowerUpIsAvailableWhenWhatItImprovesExists()
    {
        // The first flag makes the assistant power-ups available and the second flag the seller
        // and item ones. The last three need neither flag.
        foreach (PowerUpType type in new[] { PowerUpType.AssistantSkillMultiplier, PowerUpType.AssistantPriceMultiplier })
        {
            Assert.True(new PowerUp(type, 1, 2, 0).IsAvailable(true, false));
            Assert.False(new PowerUp(type, 1, 2, 0).IsAvailable(false, true));
        }
        foreach (PowerUpType type in new[] { PowerUpType.Seller, PowerUpType.SellPriceMultiplier, PowerUpType.DurabilityMultiplier, PowerUpType.ItemBuyPriceMultiplier })
        {
            Assert.True(new PowerUp(type, 1, 2, 0).IsAvailable(false, true));
            Assert.False(new PowerUp(type, 1, 2, 0).IsAvailable(true, false));
        }
        foreach (PowerUpType type in new[] { PowerUpType.PlayerForgeSkill, PowerUpType.SpeedUpSkillUpgrade, PowerUpType.AllItemsSellPriceMultiplier })
        {
            Assert.True(new PowerUp(type, 1, 2).IsAvailable(false, false));
        }
    }
}
