using System;
using System.Collections.Generic;
using System.IO;
using BrickHost;
using Xunit;

// The game keeps static state (the engine stand-in, mGameData, the views' singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrickGame.Tests
{
    /// <summary>Starts the game through the host, on a save file of the test's own.</summary>
    public static class TestGame
    {
        /// <summary>A first start: a new, empty save file.</summary>
        public static Game Fresh()
        {
            Environment.SetEnvironmentVariable("BRICKGAME_PREFS", Path.Combine(Path.GetTempPath(), "brickgame-test-" + Guid.NewGuid().ToString("N") + ".json"));
            return Game.Start();
        }

        /// <summary>The program started again on the same save file.</summary>
        public static Game Restart()
        {
            return Game.Start();
        }

        /// <summary>Runs each command and returns all that they printed.</summary>
        public static string Run(this Game game, params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
            {
                output += game.Run(command);
            }
            return output;
        }

        /// <summary>The board as `show` prints it: (column, row) -> mark of each occupied cell.</summary>
        public static Dictionary<(int, int), string> Board(string show)
        {
            var cells = new Dictionary<(int, int), string>();
            foreach (string line in show.Split('\n'))
            {
                string[] t = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int row;
                if (t.Length == 12 && int.TryParse(t[0], out row))
                    for (int x = 0; x <= 10; x++) if (t[x + 1] != ".") cells[(x, row)] = t[x + 1];
            }
            return cells;
        }

        public static Dictionary<(int, int), string> Board(this Game game)
        {
            return Board(game.Run("show"));
        }
    }
}
