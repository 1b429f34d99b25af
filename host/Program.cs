// The start: does what Unity does when it loads the game (builds the scenes, runs frames, hands over input) and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// The screen-centre point where every hold and swipe starts. As a static readonly field it
        /// is computed once, when Program is first used, and is not updated afterwards.
        /// </summary>
        static readonly Vector2 s_Finger = new Vector2(Screen.width / 2f, Screen.height / 2f);

        public static int Main(string[] args)
        {
            string data = "save", script = null;
            int seed = 12345;
            // The --data and --seed flags consume the next argument. Any other argument becomes
            // the script path, and the last one wins. A trailing "--data" with no value falls
            // through and is itself taken as the script path.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else script = args[i];
            }
            // Commands come from the script file when one was given, otherwise from standard
            // input.
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            Start(data, seed);
            string line;
            // The loop ends on an engine quit request, at end of input, or at a "quit" line.
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without being echoed, so Run
                // never sees an empty line.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (line == "quit") break;
                // A failing command, such as one with a missing or unparsable argument, prints
                // only its message and the loop goes on with the next line.
                try { Console.Write(Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            return 0;
        }

        /// <summary>The tip the loading screen showed at the start.</summary>
        public static string LoadingTip { get; private set; }

        /// <summary>Boots as the player does: the loader scene, then frames until it has loaded the scene "Game".</summary>
        public static void Start(string dataPath, int seed)
        {
            EngineHost.Reset();
            EngineHost.Configure(dataPath, seed);
            GameScene.Register();
            EngineHost.LoadScene(GameScene.Loader);
            // One frame runs the loader scene, so its Text objects exist before the tip is read.
            EngineHost.Step();
            // Takes the first active Text found, or null if there is none.
            LoadingTip = Object.FindObjectsOfType<Text>().Select(t => t.text).FirstOrDefault();
            // Waits at most ten frames for the scene "Game". If it has not arrived by then, boot
            // carries on without an error.
            for (int i = 0; i < 10 && EngineHost.CurrentScene != GameScene.Game; i++) EngineHost.Step();
            EngineHost.Step(2);
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Run(string line)
        {
            // Words are split on spaces. A missing word makes p[1] or p[2] throw, and Main reports
            // that as an error.
            var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "frames": EngineHost.Step(int.Parse(p[1])); return "";
                case "hold": Hold(int.Parse(p[1])); return "";
                case "swipe": Swipe(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture)); return "";
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); return "";
                // Every word after the third is joined into one argument, so "click Menu Shop.Buy
                // red hat" passes "red hat".
                case "click": return Click(p[1], p[2], p.Length > 3 ? string.Join(" ", p.Skip(3)) : null);
                case "show": return Show();
                default: return "unknown command: " + p[0] + "\n";
            }
        }

        public static void Hold(int frames)
        {
            EngineHost.SetMouse(true, s_Finger);
            // The button is held down for at least one frame, so "hold 0" behaves like "hold 1".
            EngineHost.Step(Math.Max(1, frames));
            EngineHost.SetMouse(false, s_Finger);
            EngineHost.Step();
        }

        public static void Swipe(float dx, float dy)
        {
            // With four steps, a swipe of dx=100 moves the pointer to +25, +50, +75 and +100, then
            // releases at +100. That takes six frames in all.
            const int steps = 4;
            EngineHost.SetMouse(true, s_Finger);
            EngineHost.Step();
            for (int i = 1; i <= steps; i++)
            {
                EngineHost.SetMouse(true, s_Finger + new Vector2(dx, dy) * (i / (float)steps));
                EngineHost.Step();
            }
            EngineHost.SetMouse(false, s_Finger + new Vector2(dx, dy));
            EngineHost.Step();
        }

        public static void Key(KeyCode key)
        {
            // The key is down for one frame and up for the next, so it reads as a single press.
            EngineHost.SetKey(key, true);
            EngineHost.Step();
            EngineHost.SetKey(key, false);
            EngineHost.Step();
        }

        /// <summary>What a UI Button's onClick does: calls the public Component.Method on the shown (active) scene object of that name.</summary>
        public static string Click(string objectName, string target, string arg)
        {
            // FindObjectsOfType returns only active objects, and the first one whose name matches
            // is used.
            var go = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == objectName);
            if (go == null)
                return Resources.FindObjectsOfTypeAll<Transform>().Any(t => t.name == objectName) ? objectName + " is not shown\n" : "no object named " + objectName + "\n";
            // The component is matched by its short type name. A target with no dot makes
            // Substring throw, which surfaces as an error.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            var comp = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
            if (comp == null) return objectName + " has no " + typeName + "\n";
            // Non-public methods are included only so their existence can be reported. The
            // parameter count must be zero, or one when an argument was given.
            var methods = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1)).ToList();
            if (methods.Count == 0) return typeName + " has no method " + methodName + "\n";
            // Of the matching overloads, the first public one is called.
            var method = methods.FirstOrDefault(m => m.IsPublic);
            if (method == null) return typeName + "." + methodName + " is not public\n";
            object[] values = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
            method.Invoke(comp, values);
            // One frame runs after the call so its effects show in later commands.
            EngineHost.Step();
            return "";
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            // Enum names are matched case-insensitively. Other types go through ChangeType with
            // the invariant culture, so "1.5" becomes a float 1.5 whatever the machine locale.
            if (t.IsEnum) return Enum.Parse(t, s, true);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>The state a player sees: the scene, the toad, and the texts of what is shown.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("loading tip: " + LoadingTip);
            sb.AppendLine("scene: " + EngineHost.CurrentScene);
            GameScene.Describe(sb);
            foreach (var text in Object.FindObjectsOfType<Text>())
            {
                // Disabled or empty texts are skipped, as are those GameScene.IsShown rejects.
                if (!text.enabled || string.IsNullOrEmpty(text.text) || !GameScene.IsShown(text.transform)) continue;
                // Multi-line text is flattened onto one line, with " / " between its lines.
                sb.AppendLine("  " + Path(text.transform) + ": " + text.text.Replace("\n", " / "));
            }
            return sb.ToString();
        }

        public static string Path(Transform t)
        {
            var names = new List<string>();
            // The path is built root first, for example Canvas/Panel/Label.
            for (; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }
    }
}
