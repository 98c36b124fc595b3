/*
 * Console entry point that starts one game, then passes each non-blank, non-# line of standard
 * input to Run and writes what Run returns. Lines are echoed with "> " only when input is
 * redirected, so a transcript shows each command above its output. The quit command ends the loop;
 * at end of input, Run("quit") is sent instead.
 */
using System;

namespace BrickHost
{
    public static class Program
    {
        /// <summary>Starts the game, then runs the commands read from standard input until EOF or quit (EOF also saves).</summary>
        public static void Main()
        {
            Game game = Game.Start();
            bool echo = Console.IsInputRedirected;
            Console.WriteLine("BrickHost: the game is up (views: " + game.VisibleViews() + "). Type help for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                Console.Write(game.Run(line));
                if (line == "quit")
                {
                    return;
                }
            }
            Console.Write(game.Run("quit"));
        }
    }
}
