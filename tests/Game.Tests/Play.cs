// Test helper: starts the game as the host does, in a fresh data folder, and runs typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Play
    {
        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "toad-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Boots from the loader scene into the scene "Game", as `dotnet run --project host` does.</summary>
        public static string Start(string data = null, int seed = 12345)
        {
            data = data ?? NewDataFolder();
            EngineHost.Log = s => { };
            Host.Program.Start(data, seed);
            return data;
        }

        public static string Run(string command) { return Host.Program.Run(command); }
    }
}
