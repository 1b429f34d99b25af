// Test helper: starts the game as the host does, as a fresh process would (the game's statics as at launch),
// in a fresh data folder, and runs typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Play
    {
        static List<(FieldInfo field, object value)> s_LaunchStatics;

        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "toad-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Boots from the loader scene into the scene "Game", as `dotnet run --project host` does.</summary>
        public static string Start(string data = null, int seed = 12345, Action<string> log = null)
        {
            data = data ?? NewDataFolder();
            EngineHost.Log = log ?? (s => { });
            EngineHost.Reset();
            RestoreLaunchStatics();
            Host.Program.Start(data, seed);
            return data;
        }

        /// <summary>Boots once to write this save (the current save version), then boots again on it, as a returning player.</summary>
        public static string StartWithSave(PlayerProgressData progress)
        {
            string data = Start();
            progress.SaveVersion = SaveGame.instance.m_SaveVersion.SaveVersion = 0x70AD0006;
            SaveGame.PlayerPrefsSerializer.Save("RT_SaveVersion", SaveGame.instance.m_SaveVersion);
            SaveGame.PlayerPrefsSerializer.Save("RT_SaveGame", progress);
            Start(data);
            return data;
        }

        public static string Run(string command) { return Host.Program.Run(command); }

        public static void Frames(int n) { EngineHost.Step(n); }

        public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        // The game's static fields (events, counters, caches) and the stand-ins' kept state go back to what a new process has.
        static void RestoreLaunchStatics()
        {
            var fields = typeof(Frog).Assembly.GetTypes()
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
            if (s_LaunchStatics == null)
                s_LaunchStatics = fields.Select(f => (f, Copy(f.GetValue(null)))).ToList();
            else
                foreach (var (f, v) in s_LaunchStatics) f.SetValue(null, Copy(v));
            Prime31.PlayGameServices.resetStandIn();
            UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Finished;
        }

        static object Copy(object v)
        {
            if (v is Array a) return a.Clone();
            if (v is IList l && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), l);
            return v;
        }
    }
}
