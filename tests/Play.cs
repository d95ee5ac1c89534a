// Drives the example's scenes as a player would, and reads the screen and the save file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    private static string SavePath => Path.Combine(Application.persistentDataPath, "Save.json");

    // New-game values, an empty save folder, and the main menu with the help over it.
    public static void NewGame(params PlayerInfo[] saved)
    {
        Engine.Reset();
        PlayerManager.Default();
        PauseMenu.isGamePaused = false;
        GameProcessManager.nickname = null;
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (saved.Length > 0) File.WriteAllText(SavePath, string.Join(Environment.NewLine, saved.Select(p => JsonConvert.SerializeObject(p))));
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(2);
    }

    public static void Accept(string nickname)
    {
        Engine.Type("Nickname", nickname);
        Engine.Click("Accept");
    }

    // From the main menu into the current level.
    public static void EnterLevel(string nickname = "Player1")
    {
        Engine.Click("Close");
        Accept(nickname);
        Engine.Click("Play");
        Engine.Run(2);
    }

    public static PlayerInfo Saved(string nickname, int level = 1, float time = 0, string character = "samurai") => new PlayerInfo
    {
        nickname = nickname, currentCharacter = character, level = level, hp = 5, speed = 4, jumpForce = 10,
        attack = 1, potionSpeed = 1, potionHP = 1, time = time,
    };

    public static PlayerInfo[] SaveFile() =>
        File.Exists(SavePath) ? File.ReadAllLines(SavePath).Select(JsonConvert.DeserializeObject<PlayerInfo>).ToArray() : new PlayerInfo[0];

    public static string[] Screen() => Engine.Screen().Split(Environment.NewLine);

    // The line of the first object shown with this name, or null.
    public static string Line(string name) => Screen().FirstOrDefault(l => l.TrimStart().StartsWith(name + " ("));

    // The line of a part shown under the first object with the parent's name, or null.
    public static string Part(string parent, string part)
    {
        var lines = Screen();
        int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(parent + " ("));
        int depth = i < 0 ? 0 : lines[i].Length - lines[i].TrimStart().Length;
        for (int j = i + 1; i >= 0 && j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > depth; j++)
        {
            if (lines[j].TrimStart().StartsWith(part + " (")) return lines[j];
        }
        return null;
    }

    public static bool Shown(string name) => Line(name) != null;

    public static int Count(string what) => Screen().Count(l => l.Contains(what));

    public static float X(string name) => Coordinate(name, 0);

    public static float Y(string name) => Coordinate(name, 1);

    private static float Coordinate(string name, int index)
    {
        string line = Line(name);
        int open = line.IndexOf('(');
        return float.Parse(line.Substring(open + 1, line.IndexOf(')') - open - 1).Split(", ")[index], CultureInfo.InvariantCulture);
    }

    // What the frames print: sounds and messages.
    public static string Output(Action action)
    {
        var was = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(was); }
        return output.ToString();
    }

    // Puts the active hero at x, as if it had walked there.
    public static void Teleport(float x)
    {
        var hero = GameObject.FindGameObjectWithTag(PlayerManager.activeCharacter == "samurai" ? "Samurai" : "Archer");
        hero.transform.position = new Vector3(x, hero.transform.position.y, 0);
        Engine.Run(1);
    }
}
