// The start on the stand-in for the Unity engine: loads the splash, then plays the game from typed
// commands, one a line (see README.md).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Registers the scenes before loading the splash, since Engine.Load ignores a name with no
    /// registered scene; each command line then runs in full, frames included, before the next line
    /// is read.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Engine.Load("splash");
        string line;
        // ReadLine gives null at the end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>wait SECONDS, down X Y, up, key KEY, click CLASS METHOD [INT]; # starts a comment.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 steps of
                    // 1/60 s, and wait 0.005 rounds 0.3 down to 0 and runs none.
                    for (int frames = (int)Math.Round(Number(words[1]) * 60); frames > 0; frames--) Engine.Step(1 / 60f);
                    break;
                case "down":
                    Input.Press(Number(words[1]), Number(words[2]));
                    break;
                case "up":
                    Input.Release();
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    // The class is looked up by name in the game's assembly, reached through
                    // LevelController, and the call goes to the first live component that is of
                    // that type.
                    Type type = typeof(LevelController).Assembly.GetType(words[1]) ?? throw new ArgumentException("no class " + words[1]);
                    UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + words[1]);
                    MethodInfo method = type.GetMethod(words[2]) ?? throw new ArgumentException("no method " + words[2]);
                    method.Invoke(target, words.Length > 3 ? new object[] { int.Parse(words[3]) } : null);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }
        catch (Exception e)
        {
            // Invoke wraps a thrown exception, so its inner message is the one shown; a missing
            // word or a bad number ends up here too.
            Console.WriteLine("error " + (e.InnerException ?? e).Message + " in: " + line);
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
