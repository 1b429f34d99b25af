using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The first-run tutorial, the hints and their demos, the bug tips, the reminders and the intro movie.
    public class TutorialTests
    {
        static Frog Toad { get { return Frog.instance; } }
        static Tutorial Tut { get { return Tutorial.instance; } }
        static GameManager Game { get { return GameManager.instance; } }

        // A bug of that type held next to the toad, and the swipe that catches it.
        static void Eat(Bug.FlyType type)
        {
            var bug = Lean.LeanPool.Spawn(BugGenerator.instance.BugPrefab).GetComponent<Bug>();
            bug.AssignRandomFly(true, type);
            bug.SetLocation(Toad.m_Transform.position + new Vector3(1.5f, 1.5f, 0f), Vector3.zero);
            bug.StayPut();
            Play.Run("swipe 60 60");
            Play.Frames(20);
        }

        [Fact]
        public void AtAFreshStartTheToadJumpsOnlyAfterEatingTheFireflyAnd13mFinishTheTutorialWhoseMissionAdvancesTheLevelAtGameOver()
        {
            var log = new List<string>();
            string data = Play.Start(log: log.Add);
            Assert.Contains("Handheld.PlayFullScreenMovie: Openning Animation_1280_Bit_4_6_Audio128.mp4 (Hidden, AspectFill)", log);
            foreach (var n in new[] { "#1 in 1.00:00:00", "#2 in 2.00:00:00", "#3 in 3.00:00:00" })
                Assert.Contains(log, l => l.StartsWith("Android notification (stand-in): " + n + " ") && l.EndsWith("Your toad misses you! Come back, hop on."));
            Play.Frames(200);
            Assert.True(Tut.m_ShowFirstTutorial);
            Assert.Contains(Object.FindObjectsOfType<Bug>(), b => b.GetFlyType() == Bug.FlyType.FireFly);
            Assert.Contains("HUD/Tutorial/CatchBug/Text: Swipe at the firefly", Play.Run("show"));

            Play.Run("hold 34");
            Play.Frames(60);
            Assert.Equal(0f, Toad.m_fGameProgress);
            Assert.Equal(0, StatsManager.instance.m_SessionStats.m_NumSuccessfulJumps);

            Play.Run("swipe 60 130");
            Play.Frames(60);
            Assert.True(Tut.m_ToadCanJump);
            Assert.False(BugTips.instance.m_bTipIsShowing);   // no bug tips during the tutorial

            Play.Run("hold 34");
            Play.Frames(100);
            Assert.False(Tut.m_Complete);
            Play.Run("hold 46");
            Play.Frames(120);
            Assert.True(Toad.m_fGameProgress >= 1.3f);
            Assert.True(Tut.m_Complete);
            Assert.Contains("HUD/Tutorial/WellDone/Text: Well done!", Play.Run("show"));
            Assert.True(Play.Find<CompleteTutorialMission>().m_Completed);
            Play.Frames(90);
            Assert.Equal(1f, MissionTests.Bar(0).fillAmount);

            // Short hops end the run in the water: the level advances, saved with the rank points, and the next start loads it.
            for (int i = 0; i < 3 && !Toad.IsDead(); i++) { Play.Run("hold 22"); Play.Frames(400); }
            Assert.True(Toad.IsDead());
            var missions = MissionsManager.instance;
            Assert.Equal(1, missions.m_CurrentLevelIndex);
            var saved = SaveGame.instance.m_PlayerProgress;
            Assert.Equal(1, saved.Level);
            // The tutorial mission (level 0: no level bonus), the platforms and the firefly.
            Assert.Equal(500 + StatsManager.instance.m_AllTimeStats.m_NumPlatformsLandedOn * 10 + 20, saved.ToadRankPoints);
            Play.Frames(1000);
            string shown = Play.Run("show");
            Assert.Contains("HUD/EndScreen/Rank: Tadpole", shown);
            Assert.Contains("HUD/ScoreSummary/PointsToNextRank: " + (ToadRankSystem.instance.m_ToadRankTargets[1] - saved.ToadRankPoints).ToString("0,0"), shown);
            Assert.Empty(EngineHost.Exceptions);

            Play.Start(data);
            missions = MissionsManager.instance;
            Assert.Same(missions.m_arrLevels[1], missions.GetActiveLevel());
            Assert.NotNull(missions.GetActiveLevel().GetComponent<NumberOfJumpsMission>());
            Assert.StartsWith("<b><size=32>Mission #1</size></b>\nComplete 3 Succesful jumps", MissionTests.Description(0));
            Assert.Contains("SceneRoot/InGameMissionView/Level: Level 1 - Missions", Play.Run("show"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheTutorialRunsOnlyOnLevelZeroWithNoMissionCompleteAndTheMovieIsSkippableAfterTheFirstBoot()
        {
            string data = Play.Start();
            SaveGame.instance.Save();   // as at a game over: the game has run on this device before
            var log = new List<string>();
            Play.Start(data, log: log.Add);
            Assert.Contains("Handheld.PlayFullScreenMovie: Openning Animation_1280_Bit_4_6_Audio128.mp4 (CancelOnInput, AspectFill)", log);
            Play.Frames(200);
            var progress = SaveGame.instance.m_PlayerProgress;
            foreach (var (level, done, shown) in new[] { (0, false, true), (0, true, false), (1, false, false) })
            {
                progress.Level = level;
                progress.InLevelMissionCompletion = new[] { false, done, false };
                Play.Run("key R");
                Play.Frames(200);
                Assert.Equal(shown, Tut.m_ShowFirstTutorial);
                Assert.Equal(!shown, Tut.m_ToadCanJump);
            }
            Play.Run("hold 34");
            Play.Frames(100);
            Assert.True(Toad.m_fGameProgress > 0.3f);
        }

        [Fact]
        public void EachBugTypeShowsItsTipOnceARun()
        {
            RunTests.StartReturningPlayer();
            Play.Frames(240);
            var tips = BugTips.instance.transform;

            Eat(Bug.FlyType.FireFly);
            Assert.True(BugTips.instance.m_bTipIsShowing);
            Assert.True(tips.Find("TipFireFly").gameObject.activeSelf);
            Play.Frames(11 * 60);
            Assert.False(tips.Find("TipFireFly").gameObject.activeSelf);
            Assert.True(StatsManager.instance.m_SessionStats.m_BugTipShown[(int)Bug.FlyType.FireFly]);

            Play.Frames(5 * 60);
            Eat(Bug.FlyType.FireFly);
            Assert.False(BugTips.instance.m_bTipIsShowing);
            Eat(Bug.FlyType.Fly);
            Assert.True(tips.Find("TipFly").gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheDemosPauseTheGameUntilATapAndTheTongueHintUntilASwipe()
        {
            // a player who has not used the tongue for a while
            RunTests.StartReturningPlayer(new PlayerStats { m_TimeSinceGroundTongue = 100f });
            Play.Frames(240);

            // a bug in the area ahead of the toad: the tongue hint pauses for the swipe
            var bug = Lean.LeanPool.Spawn(BugGenerator.instance.BugPrefab).GetComponent<Bug>();
            bug.AssignRandomFly(true, Bug.FlyType.Fly);
            bug.SetLocation(Toad.m_Transform.position + new Vector3(1.5f, 1.5f, 0f), Vector3.zero);
            bug.StayPut();
            Play.Frames(60);
            Assert.Equal(GameManager.PauseReason.SwipeInstruction, Game.GetPauseReason());
            Assert.True(Tut.m_TongueToolTip.gameObject.activeSelf);
            Play.Run("swipe 60 60");
            Assert.False(Game.IsGamePaused());

            // once the fly's tip is gone, wings in the water with no hearts: the wings demo pauses until a tap, which flaps
            Play.Frames(11 * 60);
            Play.Run("hold 24");
            Play.Frames(200);
            Assert.Equal(GameManager.PauseReason.TutorialPowerupDemo, Game.GetPauseReason());
            Assert.True(Tut.m_WingsToolTip.gameObject.activeSelf);
            int wings = Toad.GetNumWingFlaps();
            Play.Run("hold 1");
            Assert.False(Game.IsGamePaused());
            Assert.Equal(wings - 1, Toad.GetNumWingFlaps());

            // a newer save loaded mid-game puts the tool tips' arrows back where they rest on their tips
            SaveGame.instance.LoadMidGame();
            Assert.Equal(new Vector3(0f, -60f, 0f), Tut.m_WingsToolTip_Arrow.transform.localPosition);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
