// The start: does the host's part. It registers the five scenes, loads the main menu, then reads
// the player's commands from standard input, one a line, and runs the frames (README.md).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while (!Engine.quitting && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                case "hold":
                    Engine.Run(int.Parse(words[2]), words[1].Split('+').Select(Enum.Parse<KeyCode>).ToArray());
                    break;
                case "wait":
                    Engine.Run(int.Parse(words[1]));
                    break;
                case "type":
                    Engine.Type(words[1], words.Length > 2 ? words[2] : "");
                    break;
                case "click":
                    Engine.Click(line.Trim().Substring("click".Length).Trim());
                    break;
                case "pause":
                    Engine.Pause();
                    break;
                case "show":
                    Console.Write(Engine.Screen());
                    break;
                default:
                    Console.WriteLine($"Unknown command: {line}");
                    break;
            }
        }
    }
}
