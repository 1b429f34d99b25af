// Builds the game's scenes in code from its real classes, as Unity would load them: the loader scene and the scene "Game".
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class GameScene
    {
        public const string Loader = "Loader", Game = "Game";

        public static void Register()
        {
            EngineHost.RegisterScene(Loader, BuildLoader);
            EngineHost.RegisterScene(Game, BuildGame);
        }

        // ---- helpers ----
        public static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static GameObject MakeUI(string name, Transform parent)
        {
            var go = Make(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static Text MakeText(string name, Transform parent, string text = "")
        {
            var t = MakeUI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        // ---- the loader scene: GameLoader with its tip text and its loading strings ----
        static void BuildLoader()
        {
            var canvas = MakeUI("LoaderCanvas", null);
            canvas.AddComponent<Canvas>();
            var loader = Make("GameLoader").AddComponent<GameLoader>();
            loader.m_LoadingFunnyText = MakeText("LoadingText", canvas.transform);
            loader.m_LoadingStrings = new string[11];
            for (int i = 0; i < loader.m_LoadingStrings.Length; i++) loader.m_LoadingStrings[i] = "open_" + i;
        }

        // ---- the scene "Game" ----
        static void BuildGame()
        {
            Make("SceneRoot");
        }

        // ---- what `show` prints ----
        public static void Describe(StringBuilder sb)
        {
        }

        // A text is shown when its object is active and no canvas group above it is transparent.
        public static bool IsShown(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            for (; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.alpha <= 0f) return false;
            }
            return true;
        }
    }
}
