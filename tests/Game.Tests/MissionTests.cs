/*
 * Tests missions by booting a save at a chosen level and driving the toad with typed commands. The
 * tests then check mission progress, completion, level advance and rank. StartAtLevel writes the
 * save through Play.StartWithSave and lets the toad land. Mission<T> reads the mission off
 * MissionsManager's active level, so it finds only missions of the level the save named. Jumps and
 * Drown pair a hold command with enough frames for the jump or the fall to finish. Bar and
 * Description are internal so other test classes can read the HUD's mission icons by index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Missions, mission levels, rank points and the toad rank.
    public class MissionTests
    {
        static MissionsManager Missions { get { return MissionsManager.instance; } }

        static T Mission<T>() where T : BaseMission { return Missions.GetActiveLevel().GetComponent<T>(); }

        // Boots with a save at that level (with those missions of it complete) and earlier runs' stats; the toad lands.
        static string StartAtLevel(int level, bool[] complete = null, PlayerStats stats = null, int points = 0)
        {
            // With no flags given, three missions count as not done. Both progress arrays take the
            // flags' length, so each mission index has an int and a float slot.
            complete = complete ?? new bool[3];
            string data = Play.StartWithSave(new PlayerProgressData { Level = level, StatsHistory = stats ?? new PlayerStats(), ToadRankPoints = points,
                InLevelMissionCompletion = complete, MissionProgerss_Int = new int[complete.Length], MissionProgress_Float = new float[complete.Length] });
            // 200 frames give the toad time to land on the first platform before a test jumps.
            Play.Frames(200);
            return data;
        }

        /// <summary>
        /// Each jump is a 34-frame hold followed by 90 frames, the time these tests allow a full
        /// jump to come down.
        /// </summary>
        static void Jumps(int n) { for (int i = 0; i < n; i++) { Play.Run("hold 34"); Play.Frames(90); } }

        /// <summary>
        /// A 22-frame hold falls short into the water, and 400 frames let the toad drown; a test
        /// asserts IsDead after it.
        /// </summary>
        static void Drown() { Play.Run("hold 22"); Play.Frames(400); }

        internal static Image Bar(int icon) { return HUD.instance.m_arrMissionIconRoots[icon].GetChild(0).Find("Bar").GetComponent<Image>(); }

        internal static string Description(int icon) { return HUD.instance.m_arrMissionIconRoots[icon].GetChild(0).Find("Description").GetComponent<Text>().text; }

        [Fact]
        public void EnduranceProgressOutlivesTheRunAndTheProcessWhileSingleRunProgressStartsOver()
        {
            // The folder is kept so a later boot on it reads what this run saved.
            string data = StartAtLevel(1);
            Jumps(2);
            // Two jumps count against both missions: 2 of 3 gives 66 for the single-run mission,
            // and the same 2 against 6 gives 33 for the endurance one.
            Assert.Equal(66, Mission<NumberOfJumpsMission>().GetProgress());
            Assert.Equal(33, Mission<EnduranceTotalJumps>().GetProgress());
            Play.Frames(60);
            // The HUD bar lags the value, hence the 60 frames; 33 percent shows as a fill near
            // 0.33.
            Assert.InRange(Bar(2).fillAmount, 0.3f, 0.34f);

            // Restarting drops the single-run count to 0 while the endurance count keeps its 33.
            Play.Run("key R");
            Assert.Equal(0, Mission<NumberOfJumpsMission>().GetProgress());
            Assert.Equal(33, Mission<EnduranceTotalJumps>().GetProgress());

            Play.Frames(200);
            Jumps(1);
            Drown();
            Assert.True(Frog.instance.IsDead());
            // A new boot on the same folder is like a new process, so the 50 (3 of 6 jumps) must
            // come from the save written when the toad drowned.
            Play.Start(data);
            Assert.Equal(0, Mission<NumberOfJumpsMission>().GetProgress());
            Assert.Equal(50, Mission<EnduranceTotalJumps>().GetProgress());
        }

        [Fact]
        public void BreakingTheHighScoreMeansBeatingTheBestDistanceNotTheTotal()
        {
            // One jump covers under a metre (RunTests sees 0.4 to 0.9), so only after three jumps
            // does the run pass the best distance of 1. Measured against the total of 100, it
            // would never complete.
            StartAtLevel(4, stats: new PlayerStats { m_BestDistance = 1f, m_TotalDistance = 100f, m_NumPlaySessions = 5 });
            Jumps(1);
            Assert.False(Mission<BreakDistanceHighScore>().m_Completed);
            Jumps(2);
            Assert.True(Mission<BreakDistanceHighScore>().m_Completed);
        }

        [Fact]
        public void ACompleteLevelAdvancesOnceAndTheLastLevelStaysActive()
        {
            StartAtLevel(1, new[] { true, true, true });
            // With all three missions done, game over moves level 1 to 2 at once.
            Missions.OnGameOver();
            Assert.Equal(2, Missions.m_CurrentLevelIndex);
            // The level-cleared clip's event comes after it: the level moves on once.
            Play.Frames(400);
            Assert.Equal(2, Missions.m_CurrentLevelIndex);
            Assert.Same(Missions.m_arrLevels[2], Missions.GetActiveLevel());

            int last = Missions.m_arrLevels.Length - 1;
            // At the last level with everything done, game over must not step past the array: both
            // the saved level and the active level stay on the last one.
            StartAtLevel(last, new[] { true, true, true });
            Assert.Same(Missions.m_arrLevels[last], Missions.GetActiveLevel());
            Play.Frames(400);
            Drown();
            Assert.Equal(last, SaveGame.instance.m_PlayerProgress.Level);
            Assert.Same(Missions.m_arrLevels[last], Missions.GetActiveLevel());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AFinishedMissionCompletesOnceAndItsPointsCountOnce()
        {
            StartAtLevel(8);
            // Key G grants balloons (bubbles); the tap in the air raises one, which carries the
            // toad onto the lily that this level's mission needs.
            Play.Run("key G");
            Play.Run("hold 22");                       // a balloon up in the jump, onto the lily
            Play.Frames(8);
            Play.Run("hold 1");
            Play.Frames(200);
            Assert.True(Mission<BallonToPlatformLand>().m_Completed);
            Play.Run("hold 1");                        // a hop on the same lily
            Play.Frames(90);
            // The condition holds again on the hop, but the session list keeps a single entry, so
            // the points are counted once.
            Assert.Single(HUD.instance.GetComponent<Menu>().m_listMissionsCompleteThisSession);
        }

        [Fact]
        public void TheRankComesFromThePointsAndIsNamedByItsTerm()
        {
            Play.Start();
            var rank = ToadRankSystem.instance;
            // A rank is reached when the points equal its target, and int.MaxValue clamps to the
            // highest rank.
            Assert.Equal(0, rank.GetRankFromPoints(0));
            Assert.Equal(1, rank.GetRankFromPoints(rank.m_ToadRankTargets[1]));
            Assert.Equal(1, rank.GetRankFromPoints(rank.m_ToadRankTargets[1] + 1));
            Assert.Equal(rank.GetMaxRank(), rank.GetRankFromPoints(int.MaxValue));
            // GetRankName takes the rank plus one here: rank 1 becomes name index 2, "Froglet".
            Assert.Equal("Froglet", HUD.instance.GetComponent<Menu>().GetRankName(rank.GetRankFromPoints(rank.m_ToadRankTargets[1] + 1) + 1));

            // A run that crosses the first rank's points: the score summary ranks up and names the current rank and the next.
            StartAtLevel(1, points: ToadRankSystem.instance.m_ToadRankTargets[1] - 5);
            // Starting five points short of rank 1, one jump and a drowning earn enough to cross
            // it. The 1000 frames let the score summary finish, and "show" returns its texts by
            // path.
            Jumps(1);
            Drown();
            Play.Frames(1000);
            string shown = Play.Run("show");
            Assert.Contains("HUD/ScoreSummary/CurrentRank: Froglet", shown);
            Assert.Contains("HUD/ScoreSummary/NextRank: Pond Hopper", shown);
        }
    }
}
