/*
 * Base class for the scene tests. Each instance boots the player on a prefs file in a fresh random
 * temporary directory. Dispose fails the test if Host recorded any exception, then deletes that
 * directory. Do runs its commands in order and returns their output joined.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Starts the player on a prefs file of its own and runs its commands, as a user would.
public abstract class PlayerRun : System.IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.txt");

    protected PlayerRun()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(prefs));
        Player.Boot(prefs);
    }

    protected string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Player.Do(command, output);
        return output.ToString();
    }

    protected static string Text(string path) => Host.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// A path that finds no object reads as inactive.
    /// </summary>
    protected static bool Active(string path) => Host.Find(path) != null && Host.Find(path).activeInHierarchy;

    protected string[] Forge(int taps) => Enumerable.Repeat("click GameManager.ForgeClick", taps).ToArray();

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
        Directory.Delete(Path.GetDirectoryName(prefs), true);
    }
}
