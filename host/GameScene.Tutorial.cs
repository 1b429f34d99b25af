// The tutorial area: the first-run tutorial (Tutorial and its animator panels), the hints' tool tips, the toad's bug
// trigger area, the bug tips and the tutorial section, on top of what the base of the scene "Game" builds (GameScene.cs).
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        static readonly Bug.FlyType[] s_TipTypes = { Bug.FlyType.Fly, Bug.FlyType.LadyBug, Bug.FlyType.FireFly, Bug.FlyType.DragonFly, Bug.FlyType.ButterFly };

        // Called by BuildHUD: the Tutorial wakes before the world, so on a scene reset it decides whether the first-run
        // tutorial runs before the SectionManager lays out the first platform (at -0.75 during the tutorial).
        static void BuildTutorialAndBugTips()
        {
            // The first-run tutorial's panels, shown by its animator as the steps go by (Tutorial_Start, then
            // Tutorial_SwipeDone when the firefly is eaten, Tutorial_AllDone at 1.3 m; the code plays "Start" at each reset).
            var tut = MakeUI("Tutorial", HUDCanvas.transform);
            var steps = new[]
            {
                ("CatchBug", "Swipe at the firefly to catch it with your tongue!"),
                ("Jump", "Tap to hop. Hold, then let go to jump!"),
                ("WellDone", "Well done!"),
            };
            foreach (var (name, text) in steps) Panel(name, tut.transform, text);
            var tc = new RuntimeAnimatorController("Tutorial");
            tc.Bools("Tutorial_Start", "Tutorial_SwipeDone", "Tutorial_TapDone", "Tutorial_AllDone");
            var tl = tc.AddLayer("Base");
            void Step(string state, string panel, float length = 1f)
            {
                var s = tl.AddState(state, length);
                foreach (var (name, _) in steps) s.SetActive(name, name == panel);
            }
            Step("Start", null);
            Step("CatchBug", "CatchBug");
            Step("Jump", "Jump");
            Step("AllDone", "WellDone", 2f);
            tl.AddTransition("Start", "CatchBug", 0.1f).When("Tutorial_Start", true);
            tl.AddTransition("CatchBug", "Jump", 0.1f).When("Tutorial_SwipeDone", true);
            tl.AddTransition("Jump", "AllDone", 0.1f).When("Tutorial_AllDone", true);
            tl.AddTransition("AllDone", "Start", 0.1f).ExitTime(1f);
            // Layer 4 holds the older swipe hint that TutorialSwipeFromGround/Air play (nothing starts them).
            for (int i = 1; i < 4; i++) tc.AddLayer("Layer" + i).AddState("Idle");
            var swipe = tc.AddLayer("Swipe");
            swipe.AddState("Idle");
            swipe.AddState("SwipeNewIn");
            tut.AddComponent<Animator>().runtimeAnimatorController = tc;
            Tutorial = tut.AddComponent<Tutorial>();

            // The hints' tool tips: hidden panels (a canvas group, a "TipText" and a bobbing arrow) the hints fade in.
            CanvasGroup Tip(string name, string term, Vector2 pos, out Image arrow)
            {
                var tip = MakeUI(name, tut.transform);
                tip.transform.localPosition = pos;
                MakeText("TipText", tip.transform, I2.Loc.LocalizationManager.GetTermTranslation(term));
                arrow = MakeImage(name + "_Arrow", tip.transform);
                arrow.transform.localPosition = new Vector3(0f, -60f, 0f);
                var group = tip.AddComponent<CanvasGroup>();
                group.alpha = 0f;
                tip.SetActive(false);
                return group;
            }
            Tutorial.m_WingsToolTip = Tip("WingsToolTip", "ingame_tut_use_wings", new Vector2(-300f, 200f), out Tutorial.m_WingsToolTip_Arrow);
            Tutorial.m_BalloonToolTip = Tip("BalloonToolTip", "ingame_tut_balloon_activate", new Vector2(-150f, 200f), out Tutorial.m_BalloonToolTip_Arrow);
            Tutorial.m_TongueToolTip = Tip("TongueToolTip", "ingame_catch_bugs", new Vector2(0f, 100f), out Tutorial.m_TongueToolTip_Arrow);

            // The area ahead of the toad where a bug prompts the tongue hint (the bug's BugTrigger reports it).
            var trigger = Make("BugTrigger", Frog.transform).AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;
            Tutorial.m_BugTriggerCollider = trigger;
            Tutorial.m_ShowTutorialAfterNoTongueOnGround = 60f;
            Tutorial.m_ShowTutorialAfterNoTongueInAir = 90f;
            Tutorial.m_ShowWingsToolTipAfterUnusedSeconds = 30f;
            Tutorial.m_ShowBalloonToolTipAfterUnusedSeconds = 30f;

            // The bug tips: one panel per bug type, shown by the trigger Tip<Type> and hidden by HideTips.
            var tips = MakeUI("BugTips", HUDCanvas.transform);
            var texts = new[]
            {
                "Flies give you wings: tap in the air to flap!",
                "Ladybugs give you a heart: it saves you from the water.",
                "Fireflies light up your aim line.",
                "Dragonflies fill your balloon: tap in the air to float.",
                "Butterflies are just a snack.",
            };
            var bc = new RuntimeAnimatorController("BugTips");
            bc.Trigger("HideTips");
            var bl = bc.AddLayer("Base");
            var noTip = bl.AddState("NoTip");
            for (int i = 0; i < s_TipTypes.Length; i++)
            {
                string name = "Tip" + s_TipTypes[i];
                Panel(name, tips.transform, texts[i]);
                noTip.SetActive(name, false);
                var show = bl.AddState(name, 1f, loop: true);
                foreach (var other in s_TipTypes) show.SetActive("Tip" + other, other == s_TipTypes[i]);
                bl.AddAnyStateTransition(name, 0.1f).When(name);
            }
            bl.AddAnyStateTransition("NoTip", 0.1f).When("HideTips");
            tips.AddComponent<Animator>().runtimeAnimatorController = bc;
            BugTips = tips.AddComponent<BugTips>();
        }

        // A hidden panel with one text, for an animator state to show.
        static void Panel(string name, Transform parent, string text)
        {
            var panel = MakeUI(name, parent);
            MakeText("Text", panel.transform, text);
            panel.SetActive(false);
        }

        // The tutorial section: the first section of a run while the tutorial is due, rocks and lilies at easy gaps.
        static partial void BuildTutorial()
        {
            Section("Tutorial", Sections.transform, 2f, 3f, (Prefabs.transform.Find("Rock").gameObject, 2f), (Prefabs.transform.Find("Lily").gameObject, 1f));
            Sections.m_TutorialSection = Sections.transform.Find("Tutorial").GetComponent<Section>();
        }

        static partial void DescribeTutorial(StringBuilder sb)
        {
            var t = Tutorial;
            string first = !t.m_ShowFirstTutorial ? "off" : t.m_Complete ? "complete" : "running";
            if (t.m_ShowFirstTutorial && !t.m_Complete)
                first += (t.m_ToadCanHop ? "" : ", hop locked") + (t.m_ToadCanJump ? "" : ", jump locked");
            var tips = new[] { t.m_WingsToolTip, t.m_BalloonToolTip, t.m_TongueToolTip }.Where(g => g.gameObject.activeSelf).Select(g => g.name + " " + g.alpha.ToString("0.00"));
            bool[] seen = Stats.m_AllTimeStats.m_BugTipShown, now = Stats.m_SessionStats.m_BugTipShown;
            var shown = s_TipTypes.Where(b => seen[(int)b] || now[(int)b]);
            sb.AppendLine("tutorial: first run " + first + " | tool tips: " + (tips.Any() ? string.Join(", ", tips) : "-") + (t.m_bDemoShowing ? " (demo)" : "")
                + " | bug tip " + (BugTips.m_bTipIsShowing ? "showing" : "-") + ", tips seen: " + (shown.Any() ? string.Join(", ", shown) : "-"));
        }
    }
}
