using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Plays to the menus as a player does: a returning player's save, a run, the end screen, the buttons.
    public static class MenuPlay
    {
        // Boots on a save at mission level 1 (no tutorial, pause allowed) with that many runs already played.
        public static void StartOnLevel1(int runs = 0)
        {
            Play.StartWithSave(new PlayerProgressData { StatsHistory = new PlayerStats { m_NumPlaySessions = runs }, Level = 1,
                InLevelMissionCompletion = new bool[0], MissionProgerss_Int = new int[0], MissionProgress_Float = new float[0] });
            Play.Frames(240);   // the launch lands the toad on the first platform
        }

        // What a button does; the host answers "" when the object, component and method exist.
        public static void Click(string what) { Assert.Equal("", Play.Run("click " + what)); }

        // The crocodile takes the toad; then the score summary plays (sped up by a key, as a player may) until the end screen's buttons work.
        public static void Die()
        {
            Frog.instance.KillFrog(Frog.DeathTypes.Crocodile);
            Play.Frames(200);
            Play.Run("key Return");   // any key speeds up the score summary
            var menu = GameScene.HUDCanvas.GetComponent<Animator>();
            for (int i = 0; i < 3000 && !(menu.GetCurrentAnimatorStateInfo(3).IsName("EndScreenMenu") && menu.GetCurrentAnimatorStateInfo(3).normalizedTime >= 1f); i++)
                Play.Frames(1);
            Assert.True(GameScene.EndScreen.activeInHierarchy);
        }

        // Replay from the end screen, answering "no" to the remove-ads prompt when it asks.
        public static void Replay()
        {
            Click("HUD Menu.ClickedReplay");
            if (GameScene.RemoveAdsPrompt.activeSelf) Click("HUD Menu.RemoveAdsPopupAnswerClicked false");
            Play.Frames(240);
        }

        // The texts of a list's rows (the template row and its clones under Content).
        public static List<string[]> Rows(GameObject panel)
        {
            return panel.GetComponentsInChildren<RectTransform>(true).Where(t => t.parent != null && t.parent.name == "Content")
                .Select(r => Enumerable.Range(0, r.childCount).Select(i => r.GetChild(i).GetComponent<Text>().text).ToArray()).ToList();
        }

        // The lines the game prints from now on.
        public static List<string> Log()
        {
            var log = new List<string>();
            EngineHost.Log = log.Add;
            return log;
        }
    }

    public class MenuTests
    {
        static Animator HUDAnimator { get { return GameScene.HUDCanvas.GetComponent<Animator>(); } }

        [Fact]
        public void PauseStopsTheToadAndHowToPlayOpensOverIt()
        {
            MenuPlay.StartOnLevel1();
            Play.Run("hold 34");
            MenuPlay.Click("HUD HUD.PauseClicked");
            Vector3 at = Frog.instance.transform.position;
            Play.Frames(60);
            Assert.Equal(GameManager.PauseReason.UserRequest, GameManager.instance.GetPauseReason());
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Vector3.Distance(at, Frog.instance.transform.position) < 0.001f);
            Assert.True(HUDAnimator.GetCurrentAnimatorStateInfo(1).IsName("BigMissionIcons"));
            Assert.Equal("Game Paused", InGameMissionView.instance.Level.text);

            MenuPlay.Click("HUD HUD.LeftPauseOrHowToPlayClicked");
            Play.Frames(30);
            Assert.True(GameScene.HowToPlayPanel.activeInHierarchy);
            MenuPlay.Click("HUD HUD.PauseClicked");   // a tap while it shows closes how to play only
            Play.Frames(30);
            Assert.False(GameScene.HowToPlayPanel.activeInHierarchy);
            Assert.True(GameManager.instance.IsGamePaused());

            MenuPlay.Click("HUD HUD.PauseClicked");
            Play.Frames(10);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(HUDAnimator.GetBool("ShowBigMissionIcons"));
            Assert.True(Vector3.Distance(at, Frog.instance.transform.position) > 0.1f);
        }

        [Fact]
        public void StatsListTheAllTimeStatsAndTheMenuButtonLeaves()
        {
            MenuPlay.StartOnLevel1(runs: 2);
            Play.Run("hold 34");
            Play.Frames(120);
            MenuPlay.Die();
            MenuPlay.Click("HUD Menu.ClickedStats");
            Play.Frames(20);
            var rows = MenuPlay.Rows(GameScene.StatsPanel).ToDictionary(r => r[0], r => r[1]);
            Assert.Equal(21, rows.Count);
            Assert.Equal("3", rows["Castle escape attempts"]);
            Assert.Equal("1", rows["Succesful jumps"]);
            Assert.Equal(StatsManager.instance.m_AllTimeStats.m_BestDistance.ToString("0.0") + "m", rows["Best distance in one run"]);
            Assert.False(GameScene.EndScreen.activeInHierarchy);

            Play.Run("key Backspace");
            Play.Frames(20);
            Assert.False(GameScene.StatsPanel.activeSelf);
            Assert.True(GameScene.EndScreen.activeInHierarchy);
            Assert.Single(MenuPlay.Rows(GameScene.StatsPanel));
        }

        [Fact]
        public void TheToadChosenInToadSelectStartsTheNextRunWithItsSkinAndKit()
        {
            MenuPlay.StartOnLevel1();
            MenuPlay.Die();
            MenuPlay.Click("HUD Menu.ClickedToadSelect");
            Play.Frames(20);
            var workshop = GameScene.Menu.WorkshopAnimator;
            Assert.True(GameScene.ToadSelectPanel.activeInHierarchy);
            Assert.True(workshop.GetBool("GreenSelected"));
            foreach (var (swipe, toad) in new[] { ("300", "Blue"), ("-300", "Green"), ("300", "Blue") })   // one toad a swipe
            {
                Play.Run("swipe " + swipe + " 0");
                Play.Frames(10);
                Assert.True(workshop.GetBool(toad + "Selected"));
            }
            Assert.False(workshop.GetBool("GreenSelected"));
            Assert.Equal(1, SaveGame.instance.m_PlayerSettings.SelectedToad);
            MenuPlay.Click("HUD Menu.LeaveSubMenu");
            Play.Frames(20);

            MenuPlay.Replay();
            Assert.Equal("5", GameScene.HUD.Wing.GetComponentInChildren<Text>(true).text);
            Assert.Equal("ToadRed", Frog.instance.GetComponent<ApplySmartTinting>().m_OverrideTexture.name);
        }

        [Fact]
        public void TheLeaderboardShowsTheBestDistancePostedAtGameOver()
        {
            MenuPlay.StartOnLevel1();
            var board = GameScene.LeaderboardPanel.GetComponent<LeaderboardMenu>();
            float best = 0f;
            for (int run = 1; run <= 2; run++)   // the leaderboard opened at each game over lists the best score
            {
                if (run == 2) { MenuPlay.Click("HUD Menu.LeaveSubMenu"); Play.Frames(60); MenuPlay.Replay(); }
                Play.Run("hold 34");
                Play.Frames(120);
                Assert.True(StatsManager.instance.m_SessionStats.m_BestDistance > 0f);
                best = Mathf.Max(best, StatsManager.instance.m_SessionStats.m_BestDistance);
                MenuPlay.Die();
                MenuPlay.Click("HUD Menu.ClickedLeaderboards");
                Play.Frames(5);
                var row = Assert.Single(MenuPlay.Rows(GameScene.LeaderboardPanel));
                Assert.Equal(new[] { "1", "Player", ((long)(best * 100) / 100f).ToString("0.00") }, row);
                Assert.Equal(1f, board.m_ScrollGroup.alpha);
                Play.Run("swipe 0 60");   // a vertical swipe scrolls the list, and back
                Play.Frames(10);
                Assert.True(board.m_Scroller.verticalNormalizedPosition < 0.5f);
                Play.Run("swipe 0 -60");
                Play.Frames(10);
                Assert.Equal(1f, board.m_Scroller.verticalNormalizedPosition, 3);
            }
        }

        [Fact]
        public void CreditsOpenInPlaceOfTheEndScreenAndLeaveBackToIt()
        {
            MenuPlay.StartOnLevel1();
            MenuPlay.Die();
            MenuPlay.Click("HUD Menu.ClickedCredits");
            Play.Frames(20);
            Assert.True(GameScene.CreditsPanel.activeInHierarchy);
            Assert.False(GameScene.EndScreen.activeInHierarchy);
            MenuPlay.Click("HUD Menu.LeaveSubMenu");
            Play.Frames(20);
            Assert.False(GameScene.CreditsPanel.activeSelf);
            Assert.True(GameScene.EndScreen.activeInHierarchy);
        }

        [Fact]
        public void RateUsOpensTheGamesStorePage()
        {
            MenuPlay.StartOnLevel1();
            var log = MenuPlay.Log();
            MenuPlay.Click("HUD Menu.RateUs");
            Assert.Contains(log, l => l.StartsWith("Application.OpenURL: market://details?id="));
        }

        [Fact]
        public void PauseIsRefusedOnLevelZeroAndOutsideARun()
        {
            Play.Start();   // a fresh install plays level 0, the tutorial
            Play.Frames(240);
            Assert.Equal(Frog.GameStatus.Playing, Frog.instance.GameState);
            MenuPlay.Click("HUD HUD.PauseClicked");
            MenuPlay.Click("HUD HUD.LeftPauseOrHowToPlayClicked");
            Assert.False(GameManager.instance.IsGamePaused());

            MenuPlay.StartOnLevel1();
            MenuPlay.Die();
            MenuPlay.Click("HUD HUD.PauseClicked");
            MenuPlay.Click("HUD HUD.LeftPauseOrHowToPlayClicked");
            Assert.False(GameManager.instance.IsGamePaused());
        }

        [Fact]
        public void EachToadHasItsSkillsAndStartingKit()
        {
            MenuPlay.StartOnLevel1();
            var frog = Frog.instance;
            float[] Skills() => new[] { frog.m_MaxCharge, frog.m_ToadSkillJumpScaleCoeff, frog.m_ToadSkillWingFlapCoeff,
                frog.m_ToadSkillBalloonDownCoeff, frog.m_ToadSkillShotPreviewCoeff, frog.m_Tongue.TongueSpeed };
            float[] asBuilt = Skills();   // the green toad at the start, before any skin swap
            // red, gold, green, blue (last: its launch shows the balloon demo, which pauses): key, wings, balloons, aim; max charge, jump, flap, balloon pull, aim line, tongue speed
            foreach (var (key, kit, skills) in new[]
            {
                ("Alpha8", new[] { 5, 0, 0 }, new[] { 1.5f, 1.05f, 0.65f, -8f, 0.012f, 1f }),
                ("Alpha0", new[] { 0, 0, 0 }, new[] { 1f, 1.15f, 0.5f, -8f, 0f, 1.5f }),
                ("Alpha7", new[] { 0, 0, 5 }, new[] { 1.5f, 1f, 0.5f, -8f, 0.015f, 1f }),
                ("Alpha9", new[] { 0, 5, 0 }, new[] { 1.25f, 1.1f, 0.5f, -10f, 0.008f, 1f }),
            })
            {
                Play.Run("key " + key);
                Play.Run("key R");
                Assert.Equal(kit, new[] { frog.GetNumWingFlaps(), frog.GetNumBubbles(), frog.GetNumSeeLineOfSight() });
                Assert.Equal(skills, Skills());
                if (key == "Alpha7") Assert.Equal(asBuilt, skills);   // green again plays as at the start
                Play.Frames(240);   // the new run's launch lands the toad (key R works only in a run)
            }
        }

        [Fact]
        public void ALeaderboardWithNoScoresShowsItsMessage()
        {
            MenuPlay.StartOnLevel1();
            GameServices.instance.m_bLoggedIn = false;   // signed out when the run ends: nothing is posted
            MenuPlay.Die();
            MenuPlay.Click("HUD Menu.ClickedLeaderboards");
            Play.Frames(5);
            var board = GameScene.LeaderboardPanel.GetComponent<LeaderboardMenu>();
            Assert.Equal("no leaderboard scores were found", board.m_Mesage.text);
            Assert.Equal(0f, board.m_ScrollGroup.alpha);
        }
    }
}
