// The player: the host that does the engine's part (see README.md). It builds the scenes, runs the
// frames and passes the commands on as the scene's buttons, touches and the device would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    // Registers the scenes, loads scene 0 "boot", then "main", as the build would.
    public static void Boot(string prefsFile)
    {
        Host.Reset();
        Host.PrefsFile = prefsFile;
        Host.RegisterScene("boot", Scenes.Boot);
        Host.RegisterScene("main", Scenes.Main);
        Host.RegisterScene("jumper", Scenes.Jumper);
        Host.RegisterScene("runner", Scenes.Runner);
        Host.RegisterScene("smith", Scenes.Smith);
        // After every scene is registered by name, start with scene 0 and then switch to "main".
        Host.Start(0);
        SceneManager.LoadScene("main");
        // One frame after loading "main", so its scripts have run before the first command is
        // read.
        Host.Frame();
    }

    // Runs one command line; what it shows goes to output. False when the player is to end.
    public static bool Do(string line, TextWriter output)
    {
        // Anything after '#' is ignored, and a null separator array splits on whitespace: "wait 2
        // # settle" becomes ["wait", "2"].
        int hash = line.IndexOf('#');
        var words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank or comment-only line runs no frame and only reports whether the scene asked to
        // quit.
        if (words.Length == 0) return !Host.QuitRequested;
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "click": Click(args[0], args.Skip(1).ToArray(), output); Host.Frame(); break;
            // A failed press is reported, but a frame still runs.
            case "press": if (!Host.Press(args[0])) output.WriteLine($"press {args[0]}: no active, interactable button there"); Host.Frame(); break;
            case "touch":
                var go = Host.Find(args[0]);
                // When nothing is found, the command is reported and no time passes.
                if (go == null) { output.WriteLine($"touch {args[0]}: nothing there"); break; }
                Host.Touch(Host.ScreenPointOf(go)); Host.Run(0.1f); break;
            case "swipe":
                // Four numbers, x1 y1 x2 y2, parsed with the invariant culture so "1.5" reads the
                // same on any machine.
                var p = args.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                Host.Swipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3])); Host.Run(0.3f); break;
            // Every "key" command sends Escape, whatever follows it.
            case "key": Host.Key(KeyCode.Escape); Host.Frame(); break;
            case "wait": Host.Run(float.Parse(args[0], CultureInfo.InvariantCulture)); break;
            case "pause": Host.Pause(); break;
            case "resume": Host.Resume(); Host.Frame(); break;
            case "show": Show(args.Length > 0 ? args[0] : null, output); break;
            case "quit": return false;
            default: output.WriteLine($"unknown command: {words[0]}"); break;
        }
        // Playing goes on until something in the scene requests quit.
        return !Host.QuitRequested;
    }

    static void Click(string target, string[] args, TextWriter output)
    {
        // The split is at the last dot, so "SmithingGame.Click" gives the path "SmithingGame" and
        // the method "Click". A target with no dot leaves method null.
        int dot = target.LastIndexOf('.');
        var component = dot < 0 ? null : Host.FindComponent(target.Substring(0, dot));
        // Picks the first public method with that name and as many parameters as were given.
        var method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (method == null) { output.WriteLine($"click {target}: no such handler in the scene"); return; }
        object[] values;
        // Each word is converted to its parameter's type, so "3" becomes an int 3 for an int
        // parameter.
        try { values = method.GetParameters().Select((prm, i) => Convert.ChangeType(args[i], prm.ParameterType, CultureInfo.InvariantCulture)).ToArray(); }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { output.WriteLine($"click {target}: {string.Join(" ", args)} is not what it takes"); return; }
        // Static handlers get no instance. An exception thrown inside the handler is unwrapped and
        // logged, and the player keeps running.
        try { method.Invoke(method.IsStatic ? null : component, values); }
        catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static void Show(string path, TextWriter output)
    {
        output.WriteLine($"[scene {Host.SceneName}]");
        // Only non-empty texts are listed, one per line, with their line breaks replaced by
        // spaces. GUI labels are listed only when no path is given.
        foreach (var (p, text) in Host.Texts(path).Where(t => !string.IsNullOrEmpty(t.text)))
            output.WriteLine($"{p}: {text.Replace("\n", " ")}");
        if (path == null)
            foreach (var label in Host.GuiLabels) output.WriteLine($"GUI: {label}");
    }

    static int Main(string[] args)
    {
        string prefs = "playerprefs.txt", file = null;
        for (int i = 0; i < args.Length; i++)
        {
            // "--prefs" takes the next argument as the prefs file; any other argument is the
            // command file, and the last one given wins.
            if (args[i] == "--prefs") prefs = args[++i];
            else file = args[i];
        }
        Boot(prefs);
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        string line;
        // Reads until the input ends or Do returns false.
        while ((line = input.ReadLine()) != null && Do(line, Console.Out)) { }
        return 0;
    }
}
