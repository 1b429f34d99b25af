// The creatures (owl, blimp claw, turtles, side branches with the chameleon, posters), the weather and the time of day
// (rain, sky, water, moon, tints) and the poem, on top of what the base of the scene "Game" builds (GameScene.cs).
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    public static partial class GameScene
    {
        internal static Owl Owl;
        internal static Moon Moon;

        static partial void BuildCreatures()
        {
            BuildOwl();
            // The blimp's chain: 8 links of half a unit and a claw 1.3 below the last, so that the claw reaches the toad from
            // where Blimp.FixedUpdate holds the blimp (8 link lengths and 1.3 above it); parked at (-20, 10) the claw stays clear
            // of the toad's start launch. The claw's three arms close on a grab; the last link knocks on platforms it hits.
            Blimp.m_DefaultLinkLength = 0.5f;
            var claw = Blimp.m_ToadGrabber;
            claw.transform.localPosition = new Vector3(0f, -1.3f, 0f);
            claw.m_LeftArm = MakeSprite(claw.gameObject, "Claw_Left", 0.2f, 0.6f, "LeftArm", -0.2f, 0f).transform;
            claw.m_RightArm = MakeSprite(claw.gameObject, "Claw_Right", 0.2f, 0.6f, "RightArm", 0.2f, 0f).transform;
            claw.m_MiddleArm = MakeSprite(claw.gameObject, "Claw_Middle", 0.2f, 0.4f, "MiddleArm").transform;
            claw.m_LeftArm.localEulerAngles = new Vector3(0f, 0f, 30f);
            claw.m_RightArm.localEulerAngles = new Vector3(0f, 0f, -30f);
            FillClips(claw.transform.parent.gameObject.AddComponent<ClawHitSounds>());
            Frog.GetComponent<ApplySmartTinting>().TinterIndex = 4;   // tint_Toad
            BuildCreaturePlatforms();
            BuildWeatherAndSky();
            BuildPoem();
        }

        // The owl: a body and wings, an animator on the bools its code sets, and a claw (its grab spot) that kills as "Owl".
        // A root object: the owl subscribes to the toad's events once, in Start, and drops them when disabled.
        static void BuildOwl()
        {
            var go = Make("Owl");
            MakeSprite(go, "Owl_Body", 1.2f, 1f);
            MakeSprite(go, "Owl_Wings", 1.6f, 0.6f, "Wings", 0f, 0.3f);
            var c = new RuntimeAnimatorController("Owl");
            c.Bools("Flap", "Catch", "Abort");
            var l = c.AddLayer("Base");
            l.AddState("Swoop", 0.5f, loop: true);
            foreach (var s in new[] { "Catch", "Flap", "Abort" })
            {
                l.AddState(s, 0.5f, loop: true);
                l.AddAnyStateTransition(s, 0.1f).When(s, true);
            }
            l.AddAnyStateTransition("Swoop", 0.1f).When("Catch", false).When("Flap", false).When("Abort", false);
            go.AddComponent<Animator>().runtimeAnimatorController = c;
            var claw = MakeSprite(go, "Owl_Claw", 0.3f, 0.3f, "Claw", 0.3f, -0.7f).gameObject.AddComponent<CraneToadGrabber>();
            claw.m_OnOwl = true;
            claw.m_ReverseAngleOnGrab = true;
            Owl = go.AddComponent<Owl>();
            Owl.m_GrabSpot = claw.transform;
            Owl.m_Grabber = claw;
            FillClips(Owl);
            go.AddComponent<ApplySmartTinting>().TinterIndex = 3;
        }

        // A turtle platform and a tree trunk with a side branch (a Branch platform that may carry the chameleon), in a
        // section of their own; posters on the rocks, lilies and turtles (PosterManager picks their pictures).
        static void BuildCreaturePlatforms()
        {
            var turtle = MakePlatform("Turtle", Platform.PlatformType.Turtle, 2.4f, 0.9f, p =>
            {
                Float(p);
                p.GetComponent<SpriteRenderer>().sharedMaterial = new Material("Turtle");
                var tc = new RuntimeAnimatorController("Turtle");
                tc.Bool("WakeUp").Trigger("Swim");
                var tl = tc.AddLayer("Base");
                tl.AddState("IdleSleep", 1f, loop: true);
                tl.AddState("WakeUp", 0.5f);
                tl.AddState("Idle", 1f, loop: true);
                tl.AddState("Swim", 1.2f);
                tl.AddTransition("IdleSleep", "WakeUp", 0.1f).When("WakeUp", true);
                tl.AddTransition("WakeUp", "Idle", 0.1f).ExitTime(1f);
                tl.AddAnyStateTransition("Swim", 0.1f).When("Swim");
                tl.AddTransition("Swim", "Idle", 0.1f).ExitTime(1f);
                p.gameObject.AddComponent<Animator>().runtimeAnimatorController = tc;
                FillClips(p.gameObject.AddComponent<Turtle>());
            });
            var trunk = MakePlatform("TreeTrunk", Platform.PlatformType.TreeTrunk, 1.2f, 3f);
            var branch = MakeSprite(trunk, "SideBranch", 1.8f, 0.3f, "SideBranch", 1.5f, 0.9f).gameObject;
            branch.layer = trunk.layer;
            var body = branch.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.freezeRotation = true;
            branch.AddComponent<PolygonCollider2D>().points = Box(1.8f, 0.3f);
            var trigger = branch.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(1.8f, 0.3f);
            trigger.isTrigger = true;
            var bp = branch.AddComponent<Platform>();
            bp.m_Types = new[] { Platform.PlatformType.Branch };
            bp.m_ArrayOfBrokenBits = new GameObject[0];
            bp.m_ArrayOfBreakingSprites = new Sprite[0];
            branch.AddComponent<SideBranch>();
            MakeSprite(branch, "Chameleon", 0.6f, 0.3f, "Chameleon", 0.3f, 0.3f).gameObject.AddComponent<Chameleon>();
            var rock = Prefabs.transform.Find("Rock").gameObject;
            Section("TurtlePond", Sections.transform, 3f, 5f, (rock, 2f), (turtle, 2f), (trunk, 1f));

            foreach (var name in new[] { "Rock", "Lily", "Turtle" })
            {
                var platform = Prefabs.transform.Find(name);
                float top = platform.GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
                MakeSprite(platform.gameObject, "Poster", 0.6f, 0.8f, "Poster", 0f, top + 0.4f).gameObject.AddComponent<Poster>();
            }
            Make("PosterManager").AddComponent<PosterManager>().m_Posters =
                Enumerable.Range(1, 4).Select(i => Sprite.Create("Poster_" + i, 0.6f, 0.8f)).ToArray();
        }

        // Rain (sky drops, then the drop circles on the water last: RainManager moves the last one with the water), clouds,
        // tints for the four times of day (morning, midday, twilight, night), the sky, the water and the moon that is the sun
        // by day.
        static void BuildWeatherAndSky()
        {
            MakeParticles("RainDrops", Rain.transform);
            MakeParticles("RainDropsFar", Rain.transform);
            Rain.m_RainCircleParticles.transform.SetAsLastSibling();
            Rain.m_RainClouds = MakeSprite(Rain.gameObject, "RainClouds", 40f, 8f, "RainClouds", 0f, 8f);

            Vector4[] day = { new Vector4(1f, 0.9f, 0.8f, 0.9f), new Vector4(1f, 1f, 1f, 1f), new Vector4(1f, 0.7f, 0.55f, 0.85f), new Vector4(0.4f, 0.45f, 0.7f, 0.6f) };
            foreach (var tint in TimeOfDay.GetComponentsInChildren<SmartTintParams>()) tint.m_arrParams = (Vector4[])day.Clone();

            var sky = Make("Sky", SceneRoot.transform);
            MakeSprite(sky, "Sky", 60f, 30f);
            var skyScript = sky.AddComponent<Sky>();
            skyScript.m_arrSpritesForTimeOfDay = new[] { "Morning", "Midday", "Twilight", "Night" }.Select(n => Sprite.Create("Sky_" + n, 60f, 30f)).ToArray();
            skyScript.m_SkyCloudTexture = Sprite.Create("SkyClouds", 60f, 30f).texture;
            // The water: its top (the pivot) on the horizon at -2.6; it follows the camera and is stretched down to the view's
            // bottom, and registers itself as FrogCamera's water (the rain circles, the moon's horizon).
            var water = Make("Water", SceneRoot.transform);
            water.transform.position = new Vector3(0f, -2.6f, 0f);
            water.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Water", 60f, 3f, new Vector2(0.5f, 1f));
            var waterLayer = water.AddComponent<ParallaxSprite>();
            waterLayer.DynamicallyCreated = false;
            waterLayer.NoDestroyOnSceneReset = waterLayer.NoDestroyOnLeaveScene = true;
            waterLayer.WaterScaleY = true;
            var pivot = Make("MoonPivot", SceneRoot.transform);
            var moon = MakeSprite(pivot, "Moon", 1.5f, 1.5f, "Moon", 0f, 6f);
            Moon = moon.gameObject.AddComponent<Moon>();
            Moon.m_MoonSprite = moon;
            Moon.m_MoonGraphics = moon.sprite;
            Moon.m_SunGraphics = Sprite.Create("Sun", 1.5f, 1.5f);
        }

        // The poem: its words appear one a jump in a text of the HUD.
        static void BuildPoem()
        {
            var poem = Make("PoemManager").AddComponent<PoemManager>();
            poem.m_Text = MakeText("Poem", HUDCanvas.transform);
            poem.m_Poem = "A toad once leapt\nfrom stone to stone\nto find the place\nthe swamp calls home";
            // The layers the poem's second part would insert (never inserted by PoemMain): inactive, empty.
            GraphicsLayer Layer(string name)
            {
                var layer = Make(name, Prefabs.transform).AddComponent<GraphicsLayer>();
                layer.m_arrPrefabs = new GameObject[0];
                layer.m_arrProperties = new GraphicsLayer.ObjectProperties[0];
                return layer;
            }
            poem.m_ThreeLilies = Layer("ThreeLilies");
            poem.m_BigRock = Layer("BigRock");
            poem.m_Part2Layers = new GraphicsLayer[0];
        }

        // ---- what `show` prints for this area ----
        static partial void DescribeCreatures(StringBuilder sb)
        {
            var owlAnim = Owl.GetComponent<Animator>();
            string owl = !Owl.m_Active ? "waiting off screen" : owlAnim.GetBool("Abort") ? "flying off" : owlAnim.GetBool("Flap") ? "carrying the toad"
                : owlAnim.GetBool("Catch") ? "catching" : "swooping";
            string blimp = !Blimp.m_Active ? (Blimp.IsAboutToChase() ? "horn sounding" : "away") : Blimp.m_ToadGrabber.m_bGrabbingToad ? "carrying the toad"
                : Blimp.IsAcivelyChasing() && !Frog.IsDead() ? "chasing" : "leaving";
            var turtles = UnityEngine.Object.FindObjectsOfType<Turtle>().Select(t => "turtle " + t.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash switch
            {
                int h when h == Animator.StringToHash("IdleSleep") => "asleep",
                int h when h == Animator.StringToHash("Swim") => "swimming",
                _ => "awake",
            } + " at x " + t.transform.position.x.ToString("0"));
            var flies = UnityEngine.Object.FindObjectsOfType<ButterFly>().Where(b => b.gameObject.activeInHierarchy).ToList();
            var posters = UnityEngine.Object.FindObjectsOfType<Poster>().Where(p => p.gameObject.activeInHierarchy)
                .Select(p => (p.m_bTaken ? "taken poster" : "poster") + " at x " + p.transform.position.x.ToString("0"));
            sb.AppendLine(string.Format("owl {0} at ({1:0.0}, {2:0.0}) | blimp {3} at ({4:0.0}, {5:0.0}) | {6} butterflies ({7} flying) | {8}",
                owl, Owl.transform.position.x, Owl.transform.position.y, blimp, Blimp.transform.position.x, Blimp.transform.position.y,
                flies.Count, flies.Count(b => b.m_Flying), string.Join(", ", turtles.Concat(posters))));
            PlayerStats s = Stats.m_SessionStats, a = Stats.m_AllTimeStats;
            sb.AppendLine(string.Format("creature stats: this run {0} posters, {1} butterflies scared, {2} owls and {3} blimps escaped, {4} crocodile saves"
                + " | all time deaths by crocodile {5}, bird {6}, blimp {7}; {8} owls and {9} blimps escaped, {10} posters, {11} butterflies",
                s.m_NumPostersTaken, s.m_NumButterfliesScared, s.m_NumBirdsEscaped, s.m_NumBlimpsEscaped, s.m_NumCrocodileSaves,
                a.m_NumDeathsByCrocodile, a.m_NumDeathsByBird, a.m_NumDeathsByBlimp, a.m_NumBirdsEscaped, a.m_NumBlimpsEscaped, a.m_NumPostersTaken, a.m_NumButterfliesScared));

            string[] times = { "morning", "midday", "twilight", "night" };
            Vector4 g = TimeOfDay.arrTintParams.First(t => t.name == "tint_Global").m_CurParams;
            sb.AppendLine(string.Format("weather: rain {0:0.00}, clouds {1:0.00}{2} | time of day {3:0.00} ({4}, a day {5:0}s) | tint ({6:0.00}, {7:0.00}, {8:0.00}) saturation {9:0.00}",
                Rain.GetRainAmount(), Rain.GetCloudAmount(), Rain.m_fTimeInThunder >= 0f ? ", thunder" : "", TimeOfDay.CurTimeOfDay,
                times[Mathf.RoundToInt(TimeOfDay.CurTimeOfDay) % 4], TimeOfDay.DayCycleSeconds, g.x, g.y, g.z, g.w));
            sb.AppendLine(string.Format("water: top at y {0:0.0} | rain circles at y {1:0.0}, {2:0}/s; drops {3:0}/s | moon over y {4:0.0}",
                FrogCamera.m_WaterRenderer.bounds.max.y, Rain.m_RainCircleParticles.transform.position.y, Rain.m_RainCircleParticles.emission.rate.constant,
                Rain.GetComponentInChildren<ParticleSystem>().emission.rate.constant, Moon.transform.parent.position.y));
            // MusicManager adds its six tunes first (standard, blimp, cave, underwater, golden fly, end), then its effect pool.
            string Playing(Component c, int first) => string.Join(", ", c.GetComponents<AudioSource>().Take(first)
                .Where(p => p.isPlaying && p.clip != null).Select(p => p.clip.name + " " + p.volume.ToString("0.00")));
            sb.AppendLine("music: " + Playing(Music, 6) + " | ambience: " + Playing(Ambience, 4));
        }
    }
}
