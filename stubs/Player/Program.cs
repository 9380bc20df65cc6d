// Stand-in for the Unity player's entry point: parses the command line and feeds command lines to the Host.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        const string Usage =
            "usage: Player [--level NAME] [COMMAND_FILE]\n" +
            "  starts the game (or only the level NAME, as the Unity editor plays one scene), then reads commands,\n" +
            "  one a line, from COMMAND_FILE or standard input:\n" +
            "    move X Y | click X Y | click NAME | rclick X Y | rclick NAME | press X Y | press NAME | release X Y | release NAME\n" +
            "    | focus off | focus on | key NAME | type TEXT | wait SECONDS | show | quit\n" +
            "  press holds the left button down through the moves and waits that follow, release lets it up;\n" +
            "  focus off / on: the window loses / regains focus (OnApplicationFocus);\n" +
            "  coordinates are the game's (1920x1080); NAME for click, press, release is an active object's name (its collider's centre, or the part of it nothing nearer covers);\n" +
            "  NAME for key is a KeyCode name (Return, Escape, Space, Backspace ...) or one character.";

        public static int Main(string[] args)
        {
            string level = null;
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--level" && i + 1 < args.Length)
                    level = args[++i];
                else if (args[i] == "--help" || args[i] == "-h")
                {
                    System.Console.WriteLine(Usage);
                    return 0;
                }
                else if (file == null && !args[i].StartsWith("--"))
                    file = args[i];
                else
                {
                    System.Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            TextReader input = file != null ? File.OpenText(file) : System.Console.In;
            bool echo = file != null || System.Console.IsInputRedirected;

            // Which level is made, as it is made (a level can come and go between two commands).
            UnityEngine.Engine.LevelLoaded += id => System.Console.WriteLine("[level] " + id);

            Host host = new Host();
            try
            {
                if (level != null)
                    host.BootLevel(level);
                else
                    host.Boot();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error: " + e);
            }

            string line;
            while (!host.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                    System.Console.WriteLine("> " + line.Trim());
                try
                {
                    System.Console.Write(host.Execute(line));
                }
                catch (ArgumentException e)
                {
                    System.Console.WriteLine("error: " + e.Message);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("error: " + e);
                }
            }
            return 0;
        }
    }
}
