/*
 * Tests the core run on a returning player's save: landing and distance, the totem, the charge
 * limits, and how game over merges and saves the stats. StartReturningPlayer is public so the
 * other test classes share the same start. Touch builds the collision the physics would send, and
 * SendMessage delivers it. This lets a test choose exactly when, and while rising or falling, the
 * toad meets a platform. FramesUntil steps one frame at a time up to a cap and fails nothing by
 * itself; the asserts after it decide.
 */
using System;
using System.Linq;
using System.Reflection;
using Host;
using Lean;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A run: start, charge and jump, landing, distance, water, the crocodile, game over.
    public class RunTests
    {
        // A returning player: the save says the first level's first mission (the first-run tutorial) is done, so jumps are
        // free, and holds the stats of earlier runs (the tongue used lately, so no tongue hint pauses the first seconds).
        public static Frog StartReturningPlayer(PlayerStats history = null)
        {
            // No level is given, so the save uses the default level. One completed mission slot is
            // enough to mark the tutorial done.
            Play.StartWithSave(new PlayerProgressData { StatsHistory = history ?? new PlayerStats(),
                InLevelMissionCompletion = new[] { true }, MissionProgerss_Int = new int[1], MissionProgress_Float = new float[1] });
            return Frog.GetMainFrog();
        }

        static Menu Menu() { return HUD.instance.GetComponent<Menu>(); }

        static void FramesUntil(Func<bool> done, int max = 600)
        {
            for (int i = 0; i < max && !done(); i++) Play.Frames(1);
        }

        // From a platform (2.2 to 2.6 wide, gaps of 2 to 2.5), `hold 24` falls short of the next one.
        static void FallShort(Frog frog)
        {
            Play.Run("hold 24");
            // The fall is given at most 120 frames to reach the water.
            FramesUntil(frog.IsInWater, 120);
        }

        [Fact]
        public void AJumpFromTheFirstPlatformLandsOnAnotherAndTheDistanceGrows()
        {
            var frog = StartReturningPlayer();
            // 240 frames let the toad come down on the first platform.
            Play.Frames(240);
            Transform first = frog.m_CollidingPlatform;
            Assert.NotNull(first);
            Assert.Equal("0.0m", HUD.instance.m_ProgressText.text);
            // The first distance sign stands at x = 40.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<DistanceSign>(), s => s.transform.position.x == 40f);

            Play.Run("hold 34");
            Play.Frames(100);

            Assert.NotNull(frog.m_CollidingPlatform);
            Assert.NotSame(first, frog.m_CollidingPlatform);
            // One full jump gives 0.4 to 0.9 of progress. The HUD shows it to one decimal, so 0.63
            // reads "0.6m".
            Assert.InRange(frog.m_fGameProgress, 0.4f, 0.9f);
            Assert.Equal(frog.m_fGameProgress.ToString("0.0") + "m", HUD.instance.m_ProgressText.text);
            Assert.Equal(1, StatsManager.instance.m_SessionStats.m_NumSuccessfulJumps);
            // Two landings: the first platform, then this one.
            Assert.Equal(2, StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn);

            // The next jump comes down on a totem spawned from the pool just ahead of the falling toad (as the floating
            // rocks' layer spawns it): the toad lands on its top part, which rises after a second's rest carrying the
            // toad, then falls back.
            Play.Run("hold 30");
            // The totem is spawned once the toad starts falling (within 60 frames), so it comes
            // down onto the top part.
            FramesUntil(() => frog.m_RigidBody2D.velocity.y < 0f, 60);
            var totem = LeanPool.Spawn(GameScene.Prefabs.transform.Find("Totem").gameObject);
            Transform top = totem.GetComponent<Totem>().m_TopPart.transform;
            // The top part is placed 1.5 ahead of the toad and 1 below the bottom of its collider,
            // the same placement as the golden lily test.
            totem.transform.position += new Vector3(frog.transform.position.x + 1.5f, frog.m_Collider2D.bounds.min.y - 1f) - top.position;
            totem.GetComponent<ParallaxSprite>().InitPlatforms();
            FramesUntil(() => frog.m_CollidingPlatform == top, 60);
            Assert.Same(top, frog.m_CollidingPlatform);
            Assert.True(top.GetComponent<Platform>().IsOfType(Platform.PlatformType.Totem));
            // The totem's top is the third landing of the run.
            Assert.Equal(3, StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn);
            float y = top.position.y, toadY = frog.transform.position.y;
            Play.Frames(180);
            // After 180 frames the top has risen 1.5 to 2, and the toad on it has risen 1.4 to
            // 2.1.
            Assert.InRange(top.position.y - y, 1.5f, 2f);
            Assert.Same(top, frog.m_CollidingPlatform);
            Assert.InRange(frog.transform.position.y - toadY, 1.4f, 2.1f);
            Play.Frames(180);
            // After another 180 frames the top is back at its starting height, to three decimals.
            Assert.Equal(y, top.position.y, 3);

            // Time stood on earlier platforms does not count toward the next: a platform touched while rising keeps the jump.
            Play.Run("hold 34");
            Play.Frames(5);
            Assert.True(frog.GetVelocity().y > 0f);
            var next = UnityEngine.Object.FindObjectsOfType<Platform>().OrderBy(p => p.transform.position.x).First(p => p.transform.position.x > frog.transform.position.x + 1f);
            // The touch comes 5 frames into a rising jump; both enter and stay are sent, so
            // neither may end the jump.
            frog.SendMessage("OnCollisionEnter2D", Touch(next));
            frog.SendMessage("OnCollisionStay2D", Touch(next));
            Assert.True(frog.IsInJump());
            Assert.Empty(EngineHost.Exceptions);
        }

        // What the physics sends the toad when it touches a platform's collider from above.
        static Collision2D Touch(Platform platform)
        {
            const BindingFlags internals = BindingFlags.Instance | BindingFlags.NonPublic;
            // The contact's normal is Vector2.up, the direction of a touch from above. The
            // constructors are non-public and are matched by argument types, so Activator throws
            // if these argument lists stop matching them.
            var contact = Activator.CreateInstance(typeof(ContactPoint2D), internals, null, new object[] { Vector2.up }, null);
            var contacts = Array.CreateInstance(typeof(ContactPoint2D), 1);
            contacts.SetValue(contact, 0);
            return (Collision2D)Activator.CreateInstance(typeof(Collision2D), internals, null,
                new object[] { platform.GetCollider2D(), platform.GetComponent<Rigidbody2D>(), contacts }, null);
        }

        [Fact]
        public void ALandingCountsOnlyWhenTheToadFallsOntoAPlatform()
        {
            var frog = StartReturningPlayer();
            // The leftmost platform is the one the toad starts on.
            var platform = UnityEngine.Object.FindObjectsOfType<Platform>().OrderBy(p => p.transform.position.x).First();
            Play.Frames(30);
            Assert.True(frog.GetVelocity().y > 0f);

            // A touch while rising is ignored: no landing is counted and the jump goes on.
            frog.SendMessage("OnCollisionEnter2D", Touch(platform));
            Assert.True(frog.IsInJump());
            Assert.False(frog.HadFirstLand());
            Assert.Equal(0, StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn);
            // The exit ends the first contact before the falling touch below.
            frog.SendMessage("OnCollisionExit2D", Touch(platform));

            Play.Frames(90);
            Assert.True(frog.GetVelocity().y < 0f);
            // The same touch while falling counts as the first landing.
            frog.SendMessage("OnCollisionEnter2D", Touch(platform));
            Assert.False(frog.IsInJump());
            Assert.True(frog.HadFirstLand());
            Assert.Equal(1, StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn);
        }

        [Fact]
        public void TheChargeIsHeldBetweenTheMinimumAndTheMaximumCharge()
        {
            var frog = StartReturningPlayer();
            Play.Frames(240);

            Play.Run("hold 1");
            // A tap uses the minimum charge, and the jump size is the charge divided by the
            // maximum: MinCharge/MaxCharge.
            Assert.Equal(frog.m_MinCharge / frog.m_MaxCharge, frog.m_fLastJumpSize, 4);
            Assert.True(frog.IsAboutToJump());
            Play.Frames(60);
            Assert.True(frog.IsStatic());

            var finger = new Vector2(Screen.width / 2f, Screen.height / 2f);
            EngineHost.SetMouse(true, finger);
            Play.Frames(120);
            Assert.True(frog.IsCharging());
            // Held for 120 frames, the charge time stops at the maximum.
            Assert.Equal(frog.m_MaxCharge, frog.m_ChargingTime);
            EngineHost.SetMouse(false, finger);
            Play.Frames(1);
            // Releasing from the maximum charge gives a jump size of exactly 1.
            Assert.Equal(1f, frog.m_fLastJumpSize);
        }

        [Fact]
        public void GameOverMergesTheSessionIntoTheAllTimeStatsAndSavesThem()
        {
            // After one run the history should read: 3 sessions + 1 = 4, 10 jumps + 1 = 11, and 12
            // landings + 2 (the first platform and one jump) = 14.
            var history = new PlayerStats { m_NumPlaySessions = 3, m_NumSuccessfulJumps = 10, m_NumPlatformsLandedOn = 12, m_TotalDistance = 20f, m_BestDistance = 0.5f };
            var frog = StartReturningPlayer(history);
            Play.Frames(240);
            Play.Run("hold 34");
            Play.Frames(100);
            FallShort(frog);
            FramesUntil(frog.IsDead);
            float distance = frog.m_fGameProgress;

            var allTime = StatsManager.instance.m_AllTimeStats;
            Assert.Equal(4, allTime.m_NumPlaySessions);
            Assert.Equal(11, allTime.m_NumSuccessfulJumps);
            Assert.Equal(14, allTime.m_NumPlatformsLandedOn);
            Assert.Equal(20f + distance, allTime.m_TotalDistance, 3);
            // Any distance beyond 0.5 replaces the best distance outright.
            Assert.Equal(distance, allTime.m_BestDistance);
            // The session stats are emptied once they are merged.
            Assert.Equal(0, StatsManager.instance.m_SessionStats.m_NumPlatformsLandedOn);
            var saved = (PlayerProgressData)SaveGame.PlayerPrefsSerializer.Load("RT_SaveGame");
            Assert.Equal(14, saved.StatsHistory.m_NumPlatformsLandedOn);
            Assert.Equal(distance, saved.StatsHistory.m_BestDistance);

            // Up to 1200 frames for the end screen to come up and the score text to show.
            FramesUntil(() => !Menu().SceneRoot.activeSelf, 1200);
            Assert.True(AlternatingScoreText.instance.isActiveAndEnabled);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
