using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// dotnet run --project player [-- options]   (starts at the intro, which moves on to the main menu; a new game runs
    /// the tutorial missions, Exit opens the pause menu)
    ///   --new-game cat|dog   start a new game by the main menu's New Game button for that animal
    ///   --load NAME          load the save NAME from the main menu's load panel
    ///   --frames N           frames to run once there (default 60)
    ///   --save NAME          then save the game under NAME through the pause menu, as the player does
    ///   --goto horse|park    then ride the mounted horse to the horse map, or walk the dog on the player's leash to the park
    ///   --quiet              keep the game's log off the console (the developer console still answers)
    /// Then each line of standard input is typed into the game's developer console (in the Main scene) and what the
    /// console prints goes to standard output; the program ends with the input, or when the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string newGame = null;
            string load = null;
            int frames = 60;
            string save = null;
            string goTo = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--new-game":
                        newGame = value;
                        i++;
                        break;
                    case "--load":
                        load = value;
                        i++;
                        break;
                    case "--frames":
                        frames = int.Parse(value ?? "60");
                        i++;
                        break;
                    case "--save":
                        save = value;
                        i++;
                        break;
                    case "--goto":
                        goTo = value;
                        i++;
                        break;
                    case "--quiet":
                        Debug.WriteToConsole = false;
                        break;
                    default:
                        System.Console.Error.WriteLine($"Unknown option {args[i]}");
                        return 2;
                }
            }

            Boot.Start();
            if (Boot.LoadIntro() == null)
            {
                System.Console.Error.WriteLine("The intro did not move on to the main menu");
                return 1;
            }
            if (newGame != null)
            {
                AnimalType animal = newGame.Equals("dog", StringComparison.OrdinalIgnoreCase) ? AnimalType.Dog : AnimalType.Cat;
                if (!Boot.NewGame(animal))
                {
                    System.Console.Error.WriteLine("The Main scene was not reached");
                    return 1;
                }
            }
            else if (load != null && !Boot.LoadGame(load))
            {
                System.Console.Error.WriteLine($"The save '{load}' was not loaded");
                return 1;
            }
            Boot.RunFrames(frames);
            if (save != null && Boot.Save(save) == null)
            {
                System.Console.Error.WriteLine($"The game was not saved as '{save}'");
                return 1;
            }
            if (goTo != null && !Boot.GoTo(goTo == "horse" ? SceneName.HorseRiding : goTo == "park" ? SceneName.Park : SceneName.Main))
            {
                System.Console.Error.WriteLine($"The scene '{goTo}' was not reached");
                return 1;
            }

            string line;
            while (!Boot.HasQuit && (line = System.Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                System.Console.Out.Write(Boot.Console(line.Trim()));
                System.Console.Out.Flush();
            }
            return 0;
        }
    }
}
