/*
 * Tests the power-ups and their HUD counters on a returning player's save. Key commands grant a
 * power-up, and jumps, taps and swipes use it; the tests then check the toad's counters, its
 * velocity and the HUD texts. Landed reboots and waits until the toad stands on the first
 * platform, so every test starts from a grounded toad. Bugs, golden lilies and cave rocks are
 * spawned from the pool or the prefabs and placed relative to the toad, so each encounter happens
 * at a known spot instead of by random generation. Shown reads the count text under a HUD icon.
 */
using System.Linq;
using Host;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PowerUpTests
    {
        static Frog Toad { get { return Frog.instance; } }

        /// <summary>
        /// Passing true includes inactive children, so the count can be read while its text object
        /// is hidden.
        /// </summary>
        static string Shown(Image icon) { return icon.GetComponentInChildren<Text>(true).text; }

        // A returning player (jumps are free) standing on the first platform.
        static void Landed()
        {
            RunTests.StartReturningPlayer();
            // The wait is capped at 40 steps of 10 frames; the assert below reports a toad that
            // never settled on a platform.
            for (int i = 0; i < 40 && !(Toad.HadFirstLand() && Toad.IsStatic()); i++) Play.Frames(10);
            Assert.NotNull(Toad.m_CollidingPlatform);
        }

        [Fact]
        public void ASwipeTowardsABugCatchesItAndTheToadEatsIt()
        {
            Landed();
            var bug = Lean.LeanPool.Spawn(BugGenerator.instance.BugPrefab).GetComponent<Bug>();
            bug.AssignRandomFly(true, Bug.FlyType.Fly);
            // StayPut keeps the bug at 1.5 right and 1.5 up from the toad, the direction a swipe
            // of 60, 60 points toward.
            bug.SetLocation(Toad.m_Transform.position + new Vector3(1.5f, 1.5f, 0f), Vector3.zero);
            bug.StayPut();

            Play.Run("swipe 60 60");
            Play.Frames(20);

            Assert.False(bug.m_Fly.activeSelf);
            Assert.Equal(1, Toad.NumInsectsDevoured);
            Assert.Equal(1, StatsManager.instance.m_SessionStats.m_NumBugsEatenByType[(int)Bug.FlyType.Fly]);
            // Eating a Fly also grants wings, so the Wing counter reads 5 without any key.
            Assert.Equal("5", Shown(HUD.instance.Wing));

            // A bug sent back to the pool while the tongue holds it comes back free, not held and eaten at once.
            Play.Frames(60);
            bug = LeanPool.Spawn(BugGenerator.instance.BugPrefab).GetComponent<Bug>();
            bug.AssignRandomFly(true, Bug.FlyType.Fly);
            bug.SetLocation(Toad.m_Transform.position + new Vector3(1.5f, 1.5f, 0f), Vector3.zero);
            bug.StayPut();
            Play.Run("swipe 60 60");
            // The private grabbed flag is read by reflection and polled once per frame, up to 20
            // frames, so the reset below happens while the tongue still holds the bug.
            var grabbed = typeof(Bug).GetField("bGrabbedByTongue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            for (int i = 0; i < 20 && !(bool)grabbed.GetValue(bug); i++) Play.Frames(1);
            Assert.True(Toad.m_Tongue.IsActive());
            bug.SceneReset();
            // The pool hands back the same instance, so whatever the reset left behind would carry
            // into the new spawn.
            Assert.Same(bug, LeanPool.Spawn(BugGenerator.instance.BugPrefab).GetComponent<Bug>());
            bug.AssignRandomFly(true, Bug.FlyType.Fly);
            // The bug is placed at 6 right and 3 up, out of the tongue's path. After 30 frames it
            // must still be flying and the eaten count must still be 1.
            bug.SetLocation(Toad.m_Transform.position + new Vector3(6f, 3f, 0f), Vector3.zero);
            bug.StayPut();
            Play.Frames(30);
            Assert.True(bug.m_Fly.activeSelf);
            Assert.Equal(1, Toad.NumInsectsDevoured);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WingsFlapTheToadUpInTheAir()
        {
            Landed();
            // Key F gives 5 wing flaps. The jump then rises for 10 frames, and a 1-frame tap in
            // the air spends one flap.
            Play.Run("key F");
            Play.Run("hold 34");
            Play.Frames(10);
            Play.Run("hold 1");
            Play.Frames(2);

            Assert.True(Toad.m_RigidBody2D.velocity.y > 5f);
            // One flap is spent: 5 becomes 4, and the HUD shows the same count.
            Assert.Equal(4, Toad.GetNumWingFlaps());
            Assert.Equal("4", Shown(HUD.instance.Wing));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void EachBugGivesItsPowerUpUpToTen()
        {
            Landed();
            foreach (var key in new[] { "F", "F", "F", "G", "G", "G", "T", "T" }) Play.Run("key " + key);
            // Eleven bugs alternate ladybug and fish, and a butterfly follows, so every counter is
            // pushed past the cap of 10.
            for (int i = 0; i < 11; i++) Toad.FrogEatsFly(i % 2 == 0 ? Bug.FlyType.LadyBug : Bug.FlyType.Fish);
            Toad.FrogEatsFly(Bug.FlyType.ButterFly);
            Assert.Equal(new[] { 10, 10, 10, 10 }, new[] { Toad.GetNumWingFlaps(), Toad.GetNumBubbles(), Toad.GetNumSeeLineOfSight(), Toad.GetNumHearts() });
            Assert.Equal(new[] { "10", "10", "10", "10" }, new[] { Shown(HUD.instance.Wing), Shown(HUD.instance.Bubble), Shown(HUD.instance.Target), Shown(HUD.instance.Heart) });
            // 20 is the eight key presses plus the twelve bugs, so each key grant also counts as
            // an eaten insect.
            Assert.Equal(20, Toad.NumInsectsDevoured);

            Play.Run("key K");
            Assert.True(Toad.m_GoldenWings);
            // Golden wings set the flap count back to 5 even from the capped 10.
            Assert.Equal(5, Toad.GetNumWingFlaps());
        }

        [Fact]
        public void AWingFlapNeedsWingsAndTheAir()
        {
            Landed();
            Play.Run("key F");
            Play.Run("hold 1");                        // on a platform a tap hops
            // The tap made a hop, so no flap was spent.
            Assert.Equal(5, Toad.GetNumWingFlaps());

            // Landed reboots, so this half starts with no wings.
            Landed();
            Play.Run("hold 34");
            Play.Frames(10);
            float before = Toad.m_RigidBody2D.velocity.y;
            Play.Run("hold 1");                        // no wings: nothing happens
            // With no wings the tap adds nothing, and gravity keeps slowing the rise.
            Assert.True(Toad.m_RigidBody2D.velocity.y < before);
        }

        [Fact]
        public void TheBalloonGoesUpOnlyWithNoWingsAndSlowsTheFall()
        {
            Landed();
            Play.Run("key G");
            Play.Run("key F");
            Play.Run("hold 34");
            Play.Frames(30);
            Play.Run("hold 1");                        // wings come first
            Assert.False(Toad.IsBalloonUp());
            // Only the wings were spent (5 to 4); the bubbles stay at 5.
            Assert.Equal(new[] { 4, 5 }, new[] { Toad.GetNumWingFlaps(), Toad.GetNumBubbles() });

            Landed();
            Play.Run("key G");
            Play.Run("hold 34");
            Play.Frames(30);
            Play.Run("hold 1");
            Assert.True(Toad.IsBalloonUp());
            Assert.Equal("4", Shown(HUD.instance.Bubble));
            Play.Frames(40);
            // With the balloon up, after 40 frames the fall stays slower than 2 per second.
            Assert.True(Toad.m_RigidBody2D.velocity.y > -2f);
        }

        // Small hops to the right (off the platform's edge into the water) until the condition holds.
        static void HopUntil(System.Func<bool> done)
        {
            // Up to 15 small hops of 15 frames each, with 30 frames after each one; the caller's
            // assert follows only after the condition holds or the tries run out.
            for (int i = 0; i < 15 && !done(); i++) { Play.Run("hold 15"); Play.Frames(30); }
            Assert.True(done());
        }

        [Fact]
        public void AHeartSavesTheToadFromTheWater()
        {
            Landed();
            Play.Run("key B");
            HopUntil(() => Toad.GetNumHearts() == 0);  // in the water the hippo comes and throws the toad out
            // The rescue is counted once in the session's crocodile saves.
            Assert.Equal(1, StatsManager.instance.m_SessionStats.m_NumCrocodileSaves);
            Play.Frames(180);
            // 180 frames give the thrown toad time to come down on a platform again.
            Assert.NotNull(Toad.m_CollidingPlatform);
        }

        // The toad falls, through the physics, onto a golden lily or a cave rock's entrance spawned under it from
        // the real prefab (as the swamp's layer does, without the 30 m and chance rules), goes down or in (onto a cave
        // ledge), and comes back (above the water line).
        [Theory]
        [InlineData("GoldenLily", Platform.PlatformType.GoldenLily)]
        [InlineData("CaveRock", Platform.PlatformType.Cave)]
        public void LandingOnAGoldenLilyOrACaveEntranceTakesTheToadThereAndBack(string prefab, Platform.PlatformType kind)
        {
            Landed();
            Play.Run("hold 34");
            // The spawn waits until the toad is falling (up to 60 frames), so it meets the
            // platform from above.
            for (int i = 0; i < 60 && Toad.m_RigidBody2D.velocity.y >= 0f; i++) Play.Frames(1);
            var clone = LeanPool.Spawn(GameScene.Prefabs.transform.Find(prefab).gameObject);
            var spot = clone.GetComponentsInChildren<Platform>().First(p => p.IsOfType(kind)).transform;
            // The whole clone moves so the chosen child platform sits 1.5 ahead of the toad and 1
            // below the bottom of its collider. For example, a toad at x = 10 with its collider
            // bottom at y = 2 puts the platform at (11.5, 1).
            clone.transform.position += new Vector3(Toad.m_Transform.position.x + 1.5f, Toad.m_Collider2D.bounds.min.y - 1f) - spot.position;
            // Called once the clone is in its final place.
            clone.GetComponent<ParallaxSprite>().InitPlatforms();

            bool cave = kind == Platform.PlatformType.Cave;
            // A golden lily counts as reached once the toad is underwater and below y = -25. A
            // cave counts once the toad is in the cave.
            System.Func<bool> there = () => cave ? Toad.m_InCave : Toad.m_InUnderWater && Toad.m_Transform.position.y < -25f;
            for (int i = 0; i < 60 && !there(); i++) Play.Frames(1);
            Assert.True(there());
            if (cave)
            {
                Play.Frames(90);
                // After 90 frames in the cave, the toad must stand on a cave ledge.
                Assert.True(Toad.m_CollidingPlatform.GetComponent<Platform>().IsOfType(Platform.PlatformType.CavePlatform));
            }
            // Only the cave needs jumps to get out; the underwater trip is only waited on. Both
            // get up to 30 rounds of 60 frames.
            for (int i = 0; i < 30 && there(); i++) { if (cave) Play.Run("hold 34"); Play.Frames(60); }
            Assert.False(cave ? Toad.m_InCave : Toad.m_InUnderWater);
            // Coming back from underwater must put the toad above y = -4.
            if (!cave) Assert.True(Toad.m_Transform.position.y > -4f);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
