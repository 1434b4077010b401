// The start: plays the Unity engine's part. It loads scene 0, reads one command a line from standard input, runs
// frames through the stand-in and prints what the screen shows, until input ends or the game quits.
//   N KEY...     N frames with those keys held (D, A, S, Space, LeftShift, CapsLock, Mouse0, Mouse1, Escape)
//   click NAME   clicks the button of that name, then runs a frame (and the first frame of a scene it loads)
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        Scenes.Register();
        Engine.Boot(0);
        Engine.Frame();
        Console.WriteLine(Scenes.Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click")
            {
                if (!Scenes.Click(words[1]))
                {
                    Console.Write(words[1] + " takes no click | ");
                }
                Engine.Frame();
            }
            else if (words.Length > 0 && int.TryParse(words[0], out int frames)
                && words.Skip(1).All(w => Enum.TryParse(w, out KeyCode _)))
            {
                KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
                for (int i = 0; i < frames && !Engine.quit; i++)
                {
                    Engine.Frame(keys);
                }
            }
            else
            {
                Console.WriteLine("unknown command: " + line);
                continue;
            }
            if (Engine.sceneFrames == 0)
            {
                // A freshly loaded scene shows once its first frame has run.
                Engine.Frame();
            }
            Console.WriteLine(Engine.quit ? "the game quit" : Scenes.Screen());
        }
    }
}
