// The menus of the scene "Game": pause and how to play (HUD animator layer 1), and the end screen's sub-menus (layer 3 "Menu"):
// stats, toad select, leaderboard and credits. Each panel sits under the HUD canvas, inactive until its state shows it.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        internal static GameObject HowToPlayPanel, StatsPanel, ToadSelectPanel, LeaderboardPanel, CreditsPanel;

        static readonly string[] s_ToadNames = { "Green", "Red", "Blue", "Gold" };

        static partial void BuildMenus()
        {
            // The HUD's clips play in unscaled time, so the pause and how-to-play states run while time stands still
            // (Menu.SummarySkipHandler puts this mode back after a sped-up summary).
            HUDCanvas.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            // The sub-menus' clips keep this on; the "Menu" button backs out of them.
            HUD.CanBackOutOfSubMenu = true;

            // Pause: the big mission icons (their descriptions follow ShowBigMissionIcons through the clip's event);
            // how to play opens over them while paused.
            HowToPlayPanel = Panel("HowToPlay", "How to play");
            MakeText("Jump", HowToPlayPanel.transform, "Hold to charge, release to jump");
            MakeText("Tongue", HowToPlayPanel.transform, "Swipe to catch bugs with your tongue");
            MakeText("PowerUps", HowToPlayPanel.transform, "Tap in the air to flap your wings or fill your balloon");
            var pause = HUDController.GetLayer(1);
            pause.Find("Small").AddEvent(1f, "ShowHideMissionIconDescriptions");
            pause.AddState("BigMissionIcons", 0.25f).SetActive("HowToPlay", false).AddEvent(1f, "ShowHideMissionIconDescriptions");
            pause.AddState("HowToPlay", 0.25f).SetActive("HowToPlay", true);
            pause.AddTransition("Small", "BigMissionIcons", 0.05f).When("ShowBigMissionIcons", true);
            pause.AddTransition("BigMissionIcons", "Small", 0.05f).When("ShowBigMissionIcons", false);
            pause.AddTransition("BigMissionIcons", "HowToPlay", 0.05f).When("ShowHTP", true);
            pause.AddTransition("HowToPlay", "BigMissionIcons", 0.05f).When("ShowHTP", false);

            // Stats: StatsScreen fills the first row and clones it under the content for the others.
            StatsPanel = Panel("Stats", "Stats");
            var stats = StatsPanel.AddComponent<StatsScreen>();
            stats.m_Content = (RectTransform)MakeUI("Content", StatsPanel.transform).transform;
            stats.m_StatItem = Row(stats.m_Content, "StatRow", "Name", "Value");

            // Toad select: the workshop's animator keeps each toad's Locked and Selected flags.
            ToadSelectPanel = Panel("ToadSelect", "Choose your toad");
            var wc = new RuntimeAnimatorController("Workshop");
            foreach (var colour in new[] { "Green", "Blue", "Orange", "Purple" }) wc.Bools(colour + "Locked", colour + "Selected");
            wc.AddLayer("Base").AddState("Idle", 1f, loop: true);
            var workshop = ToadSelectPanel.AddComponent<Animator>();
            workshop.runtimeAnimatorController = wc;
            Menu.WorkshopAnimator = workshop;
            ToadSelectPanel.AddComponent<WorkshopMenu>();
            ToadSelectPanel.AddComponent<SwipeScroller>();   // a sideways swipe changes the toad
            // Each skin's sprites sit on their toad's own atlas, which ApplySmartTinting takes as its texture after a swap.
            var puppet = Frog.GetComponent<PuppetFrog>();
            var skins = new[] { puppet.arrBaseSprites, puppet.arrPilotSprites, puppet.arrBubbleSprites, puppet.arrSenseiSprites };
            for (int i = 0; i < skins.Length; i++) foreach (var s in skins[i]) s.texture.name = "Toad" + s_ToadNames[i];

            // Leaderboard: rows of rank, name and score under a scroll group, or the services' message.
            LeaderboardPanel = Panel("Leaderboard", "Leaderboard");
            var board = LeaderboardPanel.AddComponent<LeaderboardMenu>();
            var scroll = MakeUI("Scroll", LeaderboardPanel.transform);
            board.m_Scroller = scroll.AddComponent<ScrollRect>();
            board.m_ScrollGroup = scroll.AddComponent<CanvasGroup>();
            board.m_Content = board.m_Scroller.content = (RectTransform)MakeUI("Content", scroll.transform).transform;
            board.m_StatItem = Row(board.m_Content, "ScoreRow", "Rank", "Name", "Score");
            scroll.AddComponent<SwipeScroller>().m_UseScrollRect = true;   // a vertical swipe scrolls the rows
            board.m_Mesage = MakeText("Message", LeaderboardPanel.transform);
            Object.FindObjectOfType<GameServices>().m_GooglePlayLeaderboardID = "leaderboard_distance";

            CreditsPanel = Panel("Credits", "Credits");
            MakeText("Game", CreditsPanel.transform, "A toad in the swamp");

            // The end screen's sub-menus: CleanScreen and the menu's flag show its panel in place of the end screen; when the
            // flags are cleared (Menu.LeaveSubMenu) the end screen comes back and hides it.
            var menu = HUDController.GetLayer(3);
            foreach (var (state, panel) in new[] { ("StatsMenu", StatsPanel), ("ToadSelectMenu", ToadSelectPanel), ("LeaderMenu", LeaderboardPanel), ("CreditsMenu", CreditsPanel) })
            {
                menu.AddState(state, 0.25f).SetActive(panel.name, true).SetActive(EndScreen.name, false);
                menu.Find("EndScreenMenu").SetActive(panel.name, false);
                menu.AddTransition("EndScreenMenu", state, 0.1f).When("CleanScreen", true).When(state, true);
                menu.AddTransition(state, "EndScreenMenu", 0.1f).When(state, false);
            }
        }

        // An inactive panel under the HUD canvas with its title.
        static GameObject Panel(string name, string title)
        {
            var panel = MakeUI(name, HUDCanvas.transform);
            MakeText("Title", panel.transform, title);
            panel.SetActive(false);
            return panel;
        }

        // A list row: one child Text per column.
        static RectTransform Row(Transform parent, string name, params string[] columns)
        {
            var row = MakeUI(name, parent);
            foreach (var c in columns) MakeText(c, row.transform);
            return (RectTransform)row.transform;
        }

        static partial void DescribeMenus(StringBuilder sb)
        {
            var shown = new[] { HowToPlayPanel, StatsPanel, ToadSelectPanel, LeaderboardPanel, CreditsPanel }.Where(g => g.activeInHierarchy).Select(g => g.name);
            if (HUDCanvas.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName("BigMissionIcons")) shown = shown.Prepend("big mission icons");
            if (ToadSelectPanel.activeInHierarchy)
                shown = shown.Append("(" + string.Join(", ", new[] { "Green", "Blue", "Orange", "Purple" }.Select(c => c + (Menu.WorkshopAnimator.GetBool(c + "Locked") ? " locked" : "")
                    + (Menu.WorkshopAnimator.GetBool(c + "Selected") ? " selected" : ""))) + ")");
            if (LeaderboardPanel.activeInHierarchy)
                shown = shown.Append("(list at " + LeaderboardPanel.GetComponent<LeaderboardMenu>().m_Scroller.verticalNormalizedPosition.ToString("0.00") + ", 1 is the top)");
            sb.AppendLine("menus: " + string.Join(", ", shown));
            var f = Frog;
            var skin = f.GetComponent<ApplySmartTinting>().m_OverrideTexture;
            int toad = SaveGame.m_PlayerSettings.SelectedToad;
            sb.AppendLine(string.Format("toad select: {0} ({1}), skin {2}, max charge {3}, jump x{4}, flap {5}, balloon {6}, aim line {7}, tongue speed {8}",
                toad, toad >= 0 && toad < 4 ? s_ToadNames[toad] : "?", skin != null ? skin.name : "as built", f.m_MaxCharge, f.m_ToadSkillJumpScaleCoeff,
                f.m_ToadSkillWingFlapCoeff, f.m_ToadSkillBalloonDownCoeff, f.m_ToadSkillShotPreviewCoeff, f.m_Tongue.TongueSpeed));
        }
    }
}
