// The start: plays the host's part. It names the save folder, fills the build list, loads build
// index 0 and runs one 1/60 s frame per line of standard input, holding the keys the line names.
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        // The folder is the first argument, or "save" under the working directory, made absolute
        // so the save path printed at the end is a full one.
        string saveFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Engine.SetDataPath(saveFolder);
        Scenes.AddAll();
        Engine.Start(0);

        string line;
        // Runs until standard input ends or a frame has made the game quit, whichever comes first.
        while (!Engine.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            // A line starting with ">" is typed, not played: the rest of it and a newline go to
            // the selected input field, and no frame passes.
            if (line.StartsWith(">"))
            {
                Engine.Type(line.Substring(1) + "\n");
                continue;
            }
            // Key names match KeyCode case-insensitively, so "d Space" holds D and Space for one
            // frame. An unknown name warns and holds KeyCode.None instead, and an empty line holds
            // nothing.
            var keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(k => Enum.TryParse(k, true, out KeyCode code) ? code : Warn(k)).ToArray();
            Engine.Hold(keys);
            Engine.Frame();
        }
        // Sends OnApplicationQuit when input ran out, and does nothing if a frame has already
        // quit.
        Engine.Quit();

        Console.WriteLine("== Loaded scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        Console.WriteLine("== Time scale: " + Time.timeScale);
        foreach (PlayerMovement player in UnityEngine.Object.FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None))
        {
            Console.WriteLine($"== {player.name}: position {player.transform.position}, velocity {player.body.linearVelocity}, magnetized {player.magnetized}");
        }
        if (DebugConsole.current) Console.WriteLine("== Console:\n" + DebugConsole.current.consoleText.text);
        string save = Path.Combine(saveFolder, "Save 1.json");
        Console.WriteLine("== Save: " + save);
        if (File.Exists(save)) Console.WriteLine(File.ReadAllText(save));
    }

    static KeyCode Warn(string name)
    {
        Console.Error.WriteLine("Unknown key: " + name);
        return KeyCode.None;
    }
}
