// The missions of the scene "Game": MissionsManager's levels (each level's mission components and one icon child per
// mission), InGameMissionView (the level's missions written in the scene at the start of a run), the HUD animator's
// states for a mission achieved, the level cleared and the score summary, and the end screen's summary block.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        // Level 0 is what the first-run tutorial completes; every later level has three missions, one per HUD icon root.
        // Targets are in the game's own units (progress meters: a jump between platforms is about 0.6 m).
        static partial void BuildMissionLevels()
        {
            Level(M<CompleteTutorialMission>());
            Level(M<NumberOfJumpsMission>(m => m.m_NumberOfJumps = 3), M<UseTongue>(m => m.m_TongueUse = 2), M<EnduranceTotalJumps>(m => m.m_NumberOfJumps = 6));
            Level(M<CollectTotalBugsMission>(m => m.m_Bugs = 1), M<LandOnPlatformXTimes>(m => { m.m_PlatformType = Platform.PlatformType.Lily; m.m_NumberOfTimes = 2; }),
                M<ReachDistanceMission>(m => m.m_Distance = 3f));
            Level(M<JumpDistanceMission>(m => m.m_Distance = 0.7f), M<CollectBugsMission>(m => { m.m_BugType = Bug.FlyType.Fly; m.m_NumberOfBugsToEat = 1; }),
                M<DistanceWithoutDying>(m => m.m_Distance = 4f));
            Level(M<FlapWingsXTimes>(m => m.m_NumberOfTimesTOFlap = 3), M<EnduranceEatBugMission>(m => { m.m_AnyBug = true; m.m_NumberOfBugsToEat = 5; }),
                M<BreakDistanceHighScore>());
            Level(M<FlyDistanceWithWings>(m => m.m_DistanceToFly = 1f), M<CatchABugWhileJumpingSitting>(m => m.Jumping = true),
                M<JumpFromToMission>(m => { m.from = Platform.PlatformType.Rock; m.to = Platform.PlatformType.Lily; }));
            Level(M<BallonFlyDistance>(m => m.m_DistanceToFly = 1f), M<FullPowerJumps>(m => m.m_Jumps = 2), M<TutrleWalk>());
            Level(M<CatchBugWhileBallon>(), M<EnduranceTotalDistancePlayed>(m => m.m_DistanceToPlay = 20f), M<LandOnXAfterBigJump>(m => m.to = Platform.PlatformType.Cloud));
            Level(M<BallonToPlatformLand>(m => m.to = Platform.PlatformType.Lily), M<EnduranceFlywithWings>(m => m.m_DistanceToFly = 3f),
                M<JumpOnPlatformXtimesInARow>(m => { m.m_Plat = Platform.PlatformType.Rock; m.m_Times = 3; }));
            Level(M<WingAndBallon1Jump>(), M<CatchAllBugsInOneRun>(),
                M<EnduranceLandOnPlatformXTimes>(m => { m.m_PlatformType = Platform.PlatformType.Cloud; m.m_NumberOfTimes = 5; }));
            Level(M<Catch2BugsSingleJump>(), M<CrocBounce>(m => m.m_NumberOfCrocSaves = 1), M<CrocSave>(m => m.m_NumberOfCrocSaves = 1));
            Level(M<CatchBugFromGatorKick>(), M<GatorKickToWingFlap>(), M<UseWingsFromWater>(m => m.m_NeededWingFlap = 1));
            Level(M<BonusFullHouse>(), M<CatchBugsWhileGolden>(m => m.m_NumberOfBugsToEat = 2), M<LastSecEscapeBreakingRock>(m => m.m_NumberOfTimes = 1));
            Level(M<DieFromBlimp>(), M<EscapeFromBlimpMission>(m => m.m_TargetEscapes = 1), M<LastSecEscapeBlimp>(m => m.m_NumberOfTimes = 1));
            Level(M<EscapeBirds>(m => m.m_NumberOfBirds = 1), M<ScareButterflies>(m => m.m_NumberOfButterflies = 2),
                M<EnduranceScareButterflies>(m => m.m_ScaredButterfliesNeeded = 5));
            Level(M<CollectPostersMission>(m => m.m_Posters = 1), M<EnduranceCollectPosters>(m => m.m_Posters = 3), M<LandOnBranchWithSnake>());

            BuildMissionView();
            BuildMissionAnimations();
            BuildSummary();
        }

        static Func<GameObject, BaseMission> M<T>(Action<T> set = null) where T : BaseMission
        {
            return go => { var m = go.AddComponent<T>(); set?.Invoke(m); return m; };
        }

        // A level: its missions on one object, and per mission an icon child (image, "Bar" filled by progress, "Description").
        static void Level(params Func<GameObject, BaseMission>[] missions)
        {
            var level = Make("Level" + Missions.transform.childCount, Missions.transform);
            foreach (var add in missions)
            {
                BaseMission m = add(level);
                var icon = MakeImage(m.GetType().Name, level.transform);
                MakeImage("Bar", icon.transform).fillAmount = 0f;
                MakeText("Description", icon.transform, m.GetDisplayName());
            }
        }

        // InGameMissionView: a board in the scene near the start that writes the level and its missions as each run begins.
        static void BuildMissionView()
        {
            var view = MakeUI("InGameMissionView", SceneRoot.transform);
            view.transform.position = new Vector3(6f, 1.5f, 0f);
            MakeSprite(view, "MissionBoard", 6f, 3f, "Board");
            view.AddComponent<Canvas>();
            view.AddComponent<CanvasGroup>();
            var parallax = view.AddComponent<ParallaxSprite>();
            parallax.DynamicallyCreated = false;
            parallax.NoDestroyOnSceneReset = parallax.NoDestroyOnLeaveScene = true;
            Text Faded(string name)
            {
                var t = MakeText(name, view.transform);
                var fader = t.gameObject.AddComponent<TextFader>();
                fader.fadeIn = fader.fadeOut = 0.5f;
                return t;
            }
            var board = view.AddComponent<InGameMissionView>();
            board.Level = Faded("Level");
            board.Missions = Enumerable.Range(1, 3).Select(i => Faded("Mission" + i)).ToArray();
            board.MissionLines = board.Missions.Select(t => MakeImage("Line", t.transform)).ToArray();
        }

        // HUD animator: a mission achieved (one layer per icon, so two at once both end), the level cleared (its clip's
        // events: the new-missions sound, then the level up), the rank-up and the summary's mission icon.
        static void BuildMissionAnimations()
        {
            for (int i = 0; i < 3; i++)
            {
                var icon = HUDController.AddLayer("MissionIcon" + (i + 1));
                icon.AddState("Idle");
                icon.AddState("Achieved", 1f).AddEvent(0.9f, "MissionAchievedAnimationDone", i);
                icon.AddAnyStateTransition("Achieved", 0f).When("AchieveMission" + (i + 1));
                icon.AddTransition("Achieved", "Idle", 0f).ExitTime(1f);
            }
            var missions = HUDController.GetLayer(2);
            missions.AddState("LevelCleared", 2f).AddEvent(0f, "LevelCompleteAnimationStart").AddEvent(0.5f, "LevelUpTime");
            // Only in play: on the end screen the level has already moved on at game over.
            missions.AddAnyStateTransition("LevelCleared", 0.05f).When("LevelCleared").When("EndScreen", false);
            missions.AddTransition("LevelCleared", "Start", 0.05f).ExitTime(1f);
            var rankUp = HUDController.GetLayer(6);
            rankUp.AddState("RankUp", 1f);
            rankUp.AddAnyStateTransition("RankUp", 0f).When("RankUp");
            rankUp.AddTransition("RankUp", "Idle", 0f).ExitTime(1f);
            var iconSummary = HUDController.GetLayer(7);
            iconSummary.AddState("IconSummaryAnim", 0.5f).AddEvent(0.5f, "PlayMissionAchievedSFXInSummary");
            iconSummary.AddTransition("Idle", "IconSummaryAnim", 0f).When("ShowMissionIconSummary", true);
            iconSummary.AddTransition("IconSummaryAnim", "Idle", 0f).When("ShowMissionIconSummary", false);
        }

        // The score summary: the rank bar with its dot, the rank names, the points still needed, this run's platforms and
        // bugs, and the root the completed missions' icons visit; shown from the summary state to the end of the end screen.
        static void BuildSummary()
        {
            var panel = MakeUI("ScoreSummary", HUDCanvas.transform);
            var p = panel.transform;
            Menu.m_SummaryTopBar = MakeImage("RankBar", p);
            Menu.m_SummaryTopBarDot = MakeImage("Dot", Menu.m_SummaryTopBar.transform);
            Menu.m_SummaryCurLevelText = MakeText("CurrentRank", p);
            Menu.m_SummaryNextLevelText = MakeText("NextRank", p);
            Menu.m_SummaryRemainingPointsText = MakeText("PointsToNextRank", p);
            Menu.m_SummaryPlatformsBar = MakeImage("PlatformsBar", p);
            Menu.m_SummaryPlatformsText = MakeText("Platforms", Menu.m_SummaryPlatformsBar.transform);
            Menu.m_SummaryBugsBar = MakeImage("BugsBar", p);
            Menu.m_SummaryBugsText = MakeText("Bugs", Menu.m_SummaryBugsBar.transform);
            Menu.m_SummaryMissionIconRoot = MakeUI("MissionIcons", p).transform;
            panel.SetActive(false);
            var menu = HUDController.GetLayer(3);
            menu.Find("Default").SetActive("ScoreSummary", false);
            menu.Find("ScoreSummary").SetActive("ScoreSummary", true);
        }

        static partial void DescribeMissions(StringBuilder sb)
        {
            MissionLevel level = Missions.GetActiveLevel();
            var missions = level == null ? Enumerable.Empty<string>() : level.arrMissions.Select((m, i) =>
            {
                var bar = i < level.arrMissionIcons.Length && level.arrMissionIcons[i] != null ? level.arrMissionIcons[i].transform.Find("Bar") : null;
                return m.GetDisplayName() + (bar != null ? " [bar " + bar.GetComponent<Image>().fillAmount.ToString("0.00") + "]" : "") + (m.m_Completed ? " done" : "");
            });
            sb.AppendLine("missions: level " + Missions.m_CurrentLevelIndex + (level == null ? " (none active)" : "") + " | " + string.Join(" | ", missions));
            var checks = HUD.m_arrMissionIconRoots.Select(r => r.childCount > 1 && r.GetChild(1).GetComponent<Image>().color.a > 0.5f ? "checked" : "-");
            int pts = SaveGame.m_PlayerProgress.ToadRankPoints, rank = ToadRankSystem.instance.GetRankFromPoints(pts);
            sb.AppendLine("mission check marks: " + string.Join(" ", checks) + " | rank points " + pts + ", rank " + Menu.GetRankName(rank + 1));
        }
    }
}
