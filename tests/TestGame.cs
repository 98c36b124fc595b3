using System;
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
    }
}
