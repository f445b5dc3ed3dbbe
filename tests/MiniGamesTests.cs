/*
 * Starts each mini-game from the main scene, plays it until its game-over screen, and takes its
 * gold back to main. Along the way it checks scene names, the play counter, rubies and gold, and
 * also that a free play survives a save and reload.
 */
using Xunit;

// The mini-games, from the main scene and back with their gold.
public class MiniGamesTests : PlayerRun
{
    [Fact]
    public void MiniGameNeedsRubiesAndBringsItsGoldBackToMain()
    {
        string shown = Do("click MiniGames.StartRunner", "show Canvas/Toast");
        Assert.Contains("Not enough rubies", shown);
        Assert.Equal("main", UnityEngine.Host.SceneName);

        Do("click GameManager.TMP_ADDRUBIES");
        string[] games = { "StartJumper", "StartRunner", "StartSmither" };
        string[] managers = { "JumperManager", "RunnerManager", "SmithingMinGameManager" };
        string[] plays = { "touch Player", "click RunnerManager.BankLeft", "press Canvas/Anvil" };
        for (int i = 0; i < 3; i++)
        {
            Do($"click MiniGames.{games[i]}", "wait 1", plays[i], "wait 35");
            Assert.True(Active("Canvas/GameOver"));
            Do($"click {managers[i]}.TakeGold", "wait 3");
            Assert.Equal("main", UnityEngine.Host.SceneName);
            Assert.Equal(i + 1, StatsManager.miniGamesPlayed);
        }
        // The three starts cost 9 rubies in all. Gold began at 0, so after flooring it must equal
        // the sum the three linkers report as won.
        Assert.Equal(5000 - 9, GameManager.Instance.rubies);
        Assert.Equal(System.Math.Floor(JumperLinker.wonGold + RunnerLinker.wonGold + SmithingLinker.wonGold),
            System.Math.Floor(GameManager.Instance.gold));
    }

    [Fact]
    public void FreePlayIsKeptOverAReload()
    {
        // With one free play saved, the smithing game starts after the reload although no rubies
        // were added.
        MiniGames.freeSmitherPlays = 1;
        Do("pause");
        Player.Boot(prefs);
        Do("click MiniGames.StartSmither", "wait 1");
        Assert.Equal("smith", UnityEngine.Host.SceneName);
    }
}
