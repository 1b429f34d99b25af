// Builds the game's scenes in code from its real classes, as Unity would load them: the loader scene and the scene "Game".
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScene
    {
        public const string Loader = "Loader", Game = "Game";

        // ---- what the areas build on (set by BuildGame) ----
        internal static GameObject SceneRoot;        // Menu.SceneRoot: the level (sections, platforms, signs); hidden on the end screen
        internal static GameObject Prefabs;          // inactive root: prefabs live under it (active themselves, so clones are active)
        internal static GameObject HUDCanvas;        // HUD + Menu + their Animator
        internal static GameObject EndScreen;        // shown by the Animator state Menu.EndScreenMenu
        internal static GameObject RemoveAdsPrompt, ContinueQuestion, SettingsPanel;
        internal static RuntimeAnimatorController HUDController;
        internal static Frog Frog;
        internal static HUD HUD;
        internal static Menu Menu;
        internal static FrogCamera FrogCamera;
        internal static SaveGame SaveGame;
        internal static StatsManager Stats;
        internal static MissionsManager Missions;
        internal static GameManager GameManager;
        internal static Tutorial Tutorial;
        internal static BugTips BugTips;
        internal static SectionManager Sections;     // the main SectionManager
        internal static Transform SceneGeneratorRoot, DynamicPlatformsRoot;
        internal static TimeOfDayManager TimeOfDay;
        internal static RainManager Rain;
        internal static MusicManager Music;
        internal static SwampAmbientSounds Ambience;
        internal static AudioMixer Mixer;
        internal static Crocodile Crocodile;
        internal static Hippo Hippo;
        internal static Blimp Blimp;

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

        public static Image MakeImage(string name, Transform parent)
        {
            return MakeUI(name, parent).AddComponent<Image>();
        }

        // A SpriteRenderer with a blank sprite of that size, on go itself or, when a child name is given, on a new child.
        public static SpriteRenderer MakeSprite(GameObject go, string sprite, float w, float h, string child = null, float x = 0f, float y = 0f)
        {
            if (child != null) { go = Make(child, go.transform); go.transform.localPosition = new Vector3(x, y, 0f); }
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Sprite.Create(sprite, w, h);
            return sr;
        }

        public static ParticleSystem MakeParticles(string name, Transform parent)
        {
            var ps = Make(name, parent).AddComponent<ParticleSystem>();
            ps.playOnAwake = false;
            return ps;
        }

        // A straight curve from (0,a) to (1,b), as an inspector curve.
        public static AnimationCurve Curve(float a = 0f, float b = 1f) { return new AnimationCurve(new Keyframe(0f, a, b - a, b - a), new Keyframe(1f, b, b - a, b - a)); }

        // Placeholder clips (a name and a length) for every clip field of a component that the scene leaves empty.
        public static void FillClips(Component c, float seconds = 0.5f)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType == typeof(AudioClip) && f.GetValue(c) == null) f.SetValue(c, AudioClip.Create(f.Name, seconds));
                else if (f.FieldType == typeof(AudioClip[]) && f.GetValue(c) == null) f.SetValue(c, new[] { AudioClip.Create(f.Name + "_0", seconds) });
            }
        }

        static Vector2[] Box(float w, float h)
        {
            return new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
        }

        // ---- the loader scene: GameLoader with its tip text and its loading strings ----
        static void BuildLoader()
        {
            var canvas = MakeUI("LoaderCanvas", null);
            canvas.AddComponent<Canvas>();
            var loader = Make("GameLoader").AddComponent<GameLoader>();
            loader.m_LoadingFunnyText = MakeText("LoadingText", canvas.transform);
            loader.m_LoadingStrings = new string[10];
            for (int i = 0; i < loader.m_LoadingStrings.Length; i++) loader.m_LoadingStrings[i] = "open_" + i;
        }

        // ---- the scene "Game" ----
        // Components wake in the order they are added here: the camera and the toad first, SaveGame (whose Start
        // loads the save and restarts the toad) after the toad and before the Tutorial, the prefab pools last.
        static void BuildGame()
        {
            SceneRoot = Make("SceneRoot");
            Prefabs = Make("Prefabs", null, false);
            Make("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
            Make("PurchaseController").AddComponent<PurchaseController>();
            Make("GameServices").AddComponent<GameServices>();
            BuildCamera();
            BuildFrog();
            BuildManagers();
            BuildHUD();
            BuildWorld();
            // Each area adds its objects in its own part (GameScene.<Area>.cs); the order here is the order of Awake.
            BuildPowerUps();
            BuildMissionLevels();
            BuildSettings();
            BuildMenus();
            BuildTutorial();
            BuildCreatures();
            Make("PrefabPools").AddComponent<CreatePrefabPools>();
        }

        static partial void BuildPowerUps();      // tongue, bugs, power-ups, hippo, cave and underwater sections
        static partial void BuildMissionLevels(); // MissionsManager's levels, their missions and icons
        static partial void BuildSettings();      // the settings panel, the approve-reset panel, languages
        static partial void BuildMenus();         // pause, how to play, stats, toad select, leaderboard, credits, ads
        static partial void BuildTutorial();      // Tutorial, hints, bug tips
        static partial void BuildCreatures();     // owl, blimp, turtles, butterflies, posters, weather, music, poem

        // The camera: orthographic, 7 units half-height at 4:3 (5.5 in play at 16:9, about 9.7 units either side of its centre).
        static void BuildCamera()
        {
            var go = Make("Main Camera");
            go.transform.position = new Vector3(0f, 0.7f, -10f);
            var cam = go.AddComponent<Camera>();
            cam.isMainCamera = true;
            cam.orthographicSize = 7f;
            var shake = go.AddComponent<ShakeGenerator>();
            shake.m_ShakeX = new AnimationCurve();
            shake.m_ShakeY = new AnimationCurve();
            FrogCamera = go.AddComponent<FrogCamera>();
            FrogCamera.m_FrogPosInCameraSpace = new Vector3(0.3f, 0.35f, 10f);
        }

        // The toad: body, collider with a physics material, animators, tongue on its own pivot, wings, tank, splashes.
        // It starts off-screen to the left: the start launch (7.5, 15) carries it about 23 units, to x 0.1 on the first platform
        // (centred at x 0.5, or -0.75 during the first-run tutorial). It is not part of the level that the end screen hides:
        // its Update feeds ToadController, whose swipes the end screen's menus read (SwipeScroller).
        static void BuildFrog()
        {
            var go = Make("Frog");
            go.transform.position = new Vector3(-22.7f, -3.25f, 0f);
            go.AddComponent<Rigidbody2D>();
            var col = go.AddComponent<BoxCollider2D>();
            col.size = new Vector2(0.6f, 0.5f);
            col.sharedMaterial = new PhysicsMaterial2D("ToadMaterial") { friction = 6f };

            var toad = new RuntimeAnimatorController("Toad");
            toad.Bools("Charging", "Jumping", "JumpCanceled", "Dead", "InWater", "OnPlatform", "Underwater", "BalloonActive")
                .Float("JumpStrength").Float("IdleRand").Trigger("WingFlap");
            var layer = toad.AddLayer("Base");
            layer.AddState("Idle", 1f, loop: true).AddEvent(0.99f, "RandomizeToadIdleAnimation");
            layer.AddState("Charge", 0.5f, loop: true);
            layer.AddState("Jump", 1f);
            layer.AddTransition("Idle", "Charge", 0.05f).When("Charging", true);
            layer.AddTransition("Charge", "Idle", 0.05f).When("Charging", false).When("Jumping", false);
            layer.AddAnyStateTransition("Jump", 0.05f).When("Jumping", true);
            layer.AddTransition("Jump", "Idle", 0.1f).When("Jumping", false);
            go.AddComponent<Animator>().runtimeAnimatorController = toad;

            var wings = go.AddComponent<Animation>();
            foreach (var clip in new[] { "WingIdle", "WingJumping", "WingFlap" }) wings.AddClip(AnimationClip.Create(clip, 0.5f), clip);

            var body = MakeSprite(go, "Toad_Body", 1f, 0.8f, "Toad_Body");
            body.sharedMaterial = new Material("ToadBody");
            var extras = go.AddComponent<ToadExtraAnimations>();
            extras.BackWing = MakeSprite(go, "Wing_Back", 0.6f, 0.4f, "BackWing", -0.2f, 0.3f);
            extras.FrontWing = MakeSprite(go, "Wing_Front", 0.6f, 0.4f, "FrontWing", 0.1f, 0.3f);
            extras.Tank = MakeSprite(go, "Tank", 0.3f, 0.4f, "Tank", -0.3f, 0f);
            extras.Strap = MakeSprite(go, "Strap", 0.4f, 0.1f, "Strap", -0.1f, 0f);
            extras.GoldenWingSprite_Front = Sprite.Create("GoldenWing_Front", 0.6f, 0.4f);
            extras.GoldenWingSprite_Back = Sprite.Create("GoldenWing_Back", 0.6f, 0.4f);
            extras.UnderwaterBubble = MakeParticles("UnderwaterBubble", go.transform);
            extras.WingSparkle = MakeParticles("WingSparkle", go.transform);
            extras.m_WaterSplash1 = MakeParticles("WaterSplash1", null);
            extras.m_WaterSplash2 = MakeParticles("WaterSplash2", null);

            // The tongue turns and scales its parent, so it sits on its own pivot; its hot spot runs out about 3 units and back.
            var pivot = Make("TonguePivot", go.transform);
            pivot.transform.localPosition = new Vector3(0.3f, 0.1f, 0f);
            var tongueGo = Make("Tongue", pivot.transform);
            MakeSprite(tongueGo, "Tongue_0", 0.5f, 0.1f);
            var tongue = tongueGo.AddComponent<Tongue>();
            float[] reach = { 0.4f, 1f, 1.8f, 2.6f, 3.2f, 3.2f, 2.4f, 1.4f, 0.5f };
            tongue.sprites = reach.Select((r, i) => Sprite.Create("Tongue_" + i, r, 0.1f, new Vector2(0f, 0.5f))).ToArray();
            tongue.ToungeHotspots = reach.Select(r => new Vector3(r, 0f, 0f)).ToArray();
            tongue.TongueAnchors = new Vector3[12];
            tongue.TongueHotSpot = Make("TongueHotSpot", tongueGo.transform);

            var puppet = go.AddComponent<PuppetFrog>();
            // One skin per toad: sprites named like the ones the toad wears, so ReplaceSkin swaps them by name.
            Sprite[] Skin() => new[] { "Toad_Body", "Wing_Back", "Wing_Front", "Tank", "Strap" }.Select(n => Sprite.Create(n, 1f, 1f)).ToArray();
            puppet.arrBaseSprites = Skin();
            puppet.arrPilotSprites = Skin();
            puppet.arrBubbleSprites = Skin();
            puppet.arrSenseiSprites = Skin();
            puppet.arrBalloonAnimationSprites = new Sprite[0];
            go.AddComponent<ApplySmartTinting>();

            Frog = go.AddComponent<Frog>();
            Frog.m_MaxCharge = 1.5f;   // toad 0's charge as DeterminToadSkills sets it: toad 0 never swaps skins on the first frame
            Frog.m_ToadBody = body;
            Frog.m_Bubble = MakeSprite(go, "Bubble", 1.4f, 1.4f, "Bubble");
            Frog.m_CaveInSceneDynamic = Make("CaveInSceneDynamic", SceneRoot.transform);
        }

        // Managers, each on its own object, in the order their Awake and Start must run.
        static void BuildManagers()
        {
            SaveGame = Make("SaveGame").AddComponent<SaveGame>();
            SaveGame.m_SaveVersion = new SaveGameVersion();
            Stats = Make("StatsManager").AddComponent<StatsManager>();
            var rank = Make("ToadRankSystem").AddComponent<ToadRankSystem>();
            rank.m_PointsPerPlatform = 10; rank.m_PointsPerBug = 20; rank.m_PointsPerMission = 500; rank.m_MissionLevelPointBonus = 100;
            rank.m_ToadUnlockRanks = new[] { 0, 2, 4, 6 };
            Missions = Make("MissionsManager").AddComponent<MissionsManager>();

            GameManager = Make("GameManager").AddComponent<GameManager>();
            GameManager.m_StandOnPhysicsMaterial = new PhysicsMaterial2D("StandOn") { friction = 1f };
            GameManager.m_BounceFromPhysicsMaterial = new PhysicsMaterial2D("BounceFrom") { friction = 0f, bounciness = 0.3f };
            DynamicPlatformsRoot = Make("DynamicPlatforms", SceneRoot.transform).transform;
            GameManager.m_DynamicPlatformsRoot = DynamicPlatformsRoot;
            GameManager.m_DistanceSignPrefabs = new[] { MakeDistanceSign() };
            GameManager.m_HighScorePolePrefab = MakeHighScorePole();

            Make("ToadController").AddComponent<ToadController>();

            // Tint targets: index 6 is the sky colour, 8 the global colour, 9 the sky; one is named BackRocks (the aim line's tint).
            var tod = Make("TimeOfDayManager");
            string[] tints = { "Water", "BackRocks", "MidRocks", "Platforms", "Toad", "Bugs", "BackStars", "Clouds", "Global", "Sky" };
            foreach (var t in tints)
                Make("tint_" + t, tod.transform).AddComponent<SmartTintParams>().m_arrParams = Enumerable.Repeat(new Vector4(1f, 1f, 1f, 1f), 4).ToArray();
            TimeOfDay = tod.AddComponent<TimeOfDayManager>();
            TimeOfDay.m_TimeOfDayProgressCurve = Curve(0f, 1f);
            TimeOfDay.m_SaturationForTimeOfDayCurve = Curve(1f, 1f);
            TimeOfDay.arrWaterColorMaterials = new Material[0];
            TimeOfDay.arrGlobalColorMaterials = new Material[0];

            var rain = Make("RainManager");
            Rain = rain.AddComponent<RainManager>();
            Rain.m_arrThunders = new[] { AudioClip.Create("Thunder1", 3f), AudioClip.Create("Thunder2", 3f) };
            Rain.m_RainCircleParticles = MakeParticles("RainCircles", rain.transform);
            Rain.m_ThunderBrightnessCurve = Curve(1f, 0f);
            Rain.m_ThunderSaturationCurve = Curve(1f, 0f);

            Mixer = new AudioMixer("Mixer",
                new[] { "Master", "Master/Music", "Master/Music/SpecialTunes", "Master/SFX", "Master/Ambient", "Master/Ambient/Flavour" },
                new[] { "Standard", "NoBGM" });
            Music = Make("MusicManager").AddComponent<MusicManager>();
            Music.Mixer = Mixer;
            FillClips(Music, 60f);
            Music.arrGoldenFlyTunes = new[] { AudioClip.Create("GoldenFlyIntro", 4f), AudioClip.Create("GoldenFlyLoop", 20f) };
            Ambience = Make("SwampAmbientSounds").AddComponent<SwampAmbientSounds>();
            Ambience.Mixer = Mixer;
            FillClips(Ambience, 10f);
            FillClips(Make("ToadSounds").AddComponent<ToadSounds>());
            FillClips(Make("UISounds").AddComponent<UISounds>());
        }

        // The HUD canvas holds HUD and Menu and the Animator they share (layer 3 "Menu" runs the end screen).
        static void BuildHUD()
        {
            HUDCanvas = MakeUI("HUD", null);
            HUDCanvas.AddComponent<Canvas>();
            HUDCanvas.AddComponent<CanvasScaler>();
            var menuRaycaster = HUDCanvas.AddComponent<GraphicRaycaster>();

            HUDController = new RuntimeAnimatorController("HUD");
            HUDController.Bools("ShowBigMissionIcons", "ShowHTP", "EndScreen", "CleanScreen", "SettingsMenu", "StatsMenu", "ToadSelectMenu", "LeaderMenu", "CreditsMenu", "ShowMissionIconSummary")
                .Trigger("AchieveMission1", "AchieveMission2", "AchieveMission3", "LevelCleared", "EndSummary", "RankUp");
            HUDController.AddLayer("Tips").AddState("NoTip");
            HUDController.AddLayer("HowToPlay").AddState("Small", 0.25f);
            HUDController.AddLayer("Missions").AddState("Start", 0.25f);
            var menu = HUDController.AddLayer("Menu");
            // The end screen: after the score summary, EndScreenMenu shows the panel and its clip's event lets the buttons work.
            menu.AddState("Default", 0.25f).SetActive("EndScreen", false);
            menu.AddState("ScoreSummary", 0.5f);
            menu.AddState("EndScreenMenu", 0.5f).SetActive("EndScreen", true).AddEvent(0.9f, "DisableSceneRendering");
            menu.AddTransition("Default", "ScoreSummary", 0.1f).When("EndScreen", true);
            menu.AddTransition("ScoreSummary", "EndScreenMenu", 0.25f).When("EndSummary");
            menu.AddTransition("EndScreenMenu", "Default", 0.1f).When("EndScreen", false);
            menu.AddTransition("ScoreSummary", "Default", 0.1f).When("EndScreen", false);
            HUDController.AddLayer("Layer4").AddState("Idle");
            HUDController.AddLayer("Layer5").AddState("Idle");
            HUDController.AddLayer("RankUp").AddState("Idle");
            HUDController.AddLayer("IconSummary").AddState("Idle");
            HUDCanvas.AddComponent<Animator>().runtimeAnimatorController = HUDController;

            HUD = HUDCanvas.AddComponent<HUD>();
            Menu = HUDCanvas.AddComponent<Menu>();
            HUD.m_MenuRaycaster = menuRaycaster;
            var inGameUI = MakeUI("InGameUI", HUDCanvas.transform);   // distance pill, power-up icons, pause, mission icon roots
            HUD.m_InGameRaycaster = inGameUI.AddComponent<GraphicRaycaster>();
            HUD.m_HUDCanvasGruop = inGameUI.AddComponent<CanvasGroup>();
            var pill = MakeImage("DistancePill", inGameUI.transform);
            HUD.m_ProgressText = MakeText("DistanceText", pill.transform);
            Image Counter(string name)
            {
                var icon = MakeImage(name, pill.transform);
                MakeText(name + "Count", icon.transform);
                icon.gameObject.AddComponent<UIScaleBumper>().AC = Curve(0f, 0f);
                return icon;
            }
            HUD.Heart = Counter("Heart");
            HUD.Target = Counter("Target");
            HUD.Bubble = Counter("Balloon");
            HUD.Wing = Counter("Wings");
            HUD.PauseButton = MakeUI("PauseButton", inGameUI.transform).GetComponent<RectTransform>();
            HUD.m_arrMissionIconRoots = Enumerable.Range(1, 3).Select(i =>
            {
                var root = MakeUI("MissionIcon" + i, inGameUI.transform);
                MakeImage("CheckBackground", root.transform);
                return (RectTransform)root.transform;
            }).ToArray();
            HUD.m_StartMenuCanvasGroup = MakeUI("StartMenu", HUDCanvas.transform).AddComponent<CanvasGroup>();
            FrogCamera.m_FPSText = MakeText("FPS", HUDCanvas.transform);

            // The end screen: the run's summary line (AlternatingScoreText, on a Text whose parent is a Text) and the buttons' panel.
            EndScreen = MakeUI("EndScreen", HUDCanvas.transform);
            var title = MakeText("Title", EndScreen.transform, "Game over");
            var score = MakeText("Score", title.transform).gameObject.AddComponent<AlternatingScoreText>();
            score.m_ToadUnlockBG = MakeImage("ToadUnlockBG", EndScreen.transform);
            score.m_ToadUnlockEdge = MakeImage("ToadUnlockEdge", EndScreen.transform);
            Menu.m_SummaryTopLevelText = MakeText("Rank", EndScreen.transform);
            Menu.m_SummaryTopLevelText2 = MakeText("Rank2", EndScreen.transform);
            MakeText("Buttons", EndScreen.transform, "Replay | Settings | Stats | Toads | Leaderboard");
            RemoveAdsPrompt = MakeUI("RemoveAdsPrompt", HUDCanvas.transform);
            MakeText("Question", RemoveAdsPrompt.transform, "Remove ads? (yes / no)");
            RemoveAdsPrompt.SetActive(false);
            Menu.SceneRoot = SceneRoot;
            Menu.m_remove_ads_prompt = RemoveAdsPrompt;
            Menu.m_MissionAchievedClips = new[] { AudioClip.Create("MissionAchieved", 1f) };
            FillClips(Menu);

            // Ads: the reward-ad "continue?" question and the interstitial on replay (Android game id as in the inspector).
            var ads = Make("AdsManager", HUDCanvas.transform);
            var adsButton = ads.AddComponent<UnityAdsButton>();
            typeof(UnityAdsButton).GetField("androidGameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(adsButton, "1234567");
            adsButton.m_menu = HUDCanvas;
            adsButton.m_in_game_canvas = HUD.m_InGameRaycaster;
            ContinueQuestion = MakeUI("ContinueQuestion", HUDCanvas.transform);
            MakeText("Question", ContinueQuestion.transform, "Watch an ad to continue?");
            ContinueQuestion.SetActive(false);
            adsButton.m_continue_question = ContinueQuestion;
            Menu.m_Ads_Manager = ads;

            // Settings: the panel Menu.LeaveSubMenuInternal reads at every game over; it wakes once at load (FirstLoadDisabler).
            SettingsPanel = MakeUI("Settings", HUDCanvas.transform);
            var settings = SettingsPanel.AddComponent<SettingsMenu>();
            RectTransform Row(string name)
            {
                var row = MakeUI(name, SettingsPanel.transform);
                MakeImage("Icon", row.transform);
                MakeText("Value", row.transform);
                return (RectTransform)row.transform;
            }
            settings.m_bg_music = Row("Music");
            settings.m_save_battery = Row("SaveBattery");
            foreach (var lang in new[] { "English", "French", "German", "Spanish", "Russian", "Korean", "ChineseTR", "ChineseSI", "Portuguese", "Thai", "Japanese", "Hindi", "Hebrew" })
                typeof(SettingsMenu).GetField("m_" + lang).SetValue(settings, MakeImage(lang, SettingsPanel.transform).gameObject);
            settings.m_ApproveResetRoot = MakeUI("ApproveReset", SettingsPanel.transform);
            settings.m_ApproveResetRoot.AddComponent<CanvasGroup>();
            SettingsPanel.SetActive(false);
            Make("FirstLoadDisabler").AddComponent<FirstLoadDisabler>().ArrayOfDisabledObjects = new[] { SettingsPanel, EndScreen };

            // The tutorial and the bug tips: every run reads them (GameScene.Tutorial.cs).
            BuildTutorialAndBugTips();
        }

        // The level: two sections of platforms, the crocodile, the bugs, the blimp and the hippo.
        static void BuildWorld()
        {
            var generator = Make("SceneGenerator", SceneRoot.transform);
            SceneGeneratorRoot = generator.transform;
            var sections = Make("Sections");
            GameObject rock = MakePlatform("Rock", Platform.PlatformType.Rock, 2.4f, 1.2f);
            Section("Swamp", sections.transform, 3f, 5f, (rock, 3f),
                (MakePlatform("Lily", Platform.PlatformType.Lily, 2.2f, 0.8f), 2f),
                (MakePlatform("SinkingBoat", Platform.PlatformType.Boat, 2.4f, 1f, p =>
                {
                    p.DrowningPlatform = true;
                    var body = p.GetComponent<Rigidbody2D>();
                    body.isKinematic = false; body.gravityScale = 0f; body.drag = 20f; body.mass = 2f;
                    var loop = p.gameObject.AddComponent<AudioSource>();
                    loop.clip = AudioClip.Create("BoatSinkLoop", 2f);
                    loop.loop = true;
                }), 1f));
            Section("FloatingRocks", sections.transform, 3f, 5f, (rock, 2f),
                (MakePlatform("ScrollingLog", Platform.PlatformType.Log, 2.6f, 0.8f, p => { p.ScrollSpeed = -0.3f; p.MovingPlatform = true; }), 1f),
                (MakePlatform("Cloud", Platform.PlatformType.Cloud, 2.4f, 0.8f, p => { p.CloudPlatform = true; Float(p); }), 2f),
                (MakePlatform("BreakingRock", Platform.PlatformType.FloatingRock, 2.2f, 1f, p =>
                {
                    p.BreakingPlatform = true;
                    Float(p);
                    p.m_ArrayOfBreakingSprites = new[] { Sprite.Create("BreakingRock_Crack1", 2.2f, 1f), Sprite.Create("BreakingRock_Crack2", 2.2f, 1f) };
                    p.m_ArrayOfBrokenBits = new[] { -0.7f, 0f, 0.7f }.Select((x, i) =>
                    {
                        var bit = MakeSprite(p.gameObject, "BreakingRock_Bit" + i, 0.8f, 0.8f, "Bit" + i, x, 0f).gameObject;
                        bit.SetActive(false);
                        return bit;
                    }).ToArray();
                }), 2f),
                (MakeTotem(), 1f));
            Sections = sections.AddComponent<SectionManager>();
            Sections.m_SceneGeneratorRoot = generator;
            Sections.m_FirstChoiceSections = new[] { sections.transform.GetChild(0).GetComponent<Section>() };

            // The crocodile swims at the water line, moved by its own code: a kinematic body and a trigger.
            var croc = Make("Crocodile", SceneRoot.transform);
            MakeSprite(croc, "Crocodile", 3f, 0.8f);
            croc.AddComponent<Rigidbody2D>().isKinematic = true;
            var jaws = croc.AddComponent<BoxCollider2D>();
            jaws.size = new Vector2(2.6f, 0.6f);
            jaws.isTrigger = true;
            croc.AddComponent<AudioSource>().clip = AudioClip.Create("CrocBite", 1f);
            Crocodile = croc.AddComponent<Crocodile>();

            var bugs = Make("BugGenerator").AddComponent<BugGenerator>();
            bugs.BugPrefab = MakeBug();
            bugs.Butterflies = new GameObject[0];

            // The hippo brings a toad with hearts out of the water (its clip's events boost it, or feed it to the crocodile).
            var hippo = Make("Hippo", SceneRoot.transform);
            hippo.transform.position = new Vector3(0f, -12f, 0f);
            MakeSprite(hippo, "Hippo", 2.5f, 1.5f);
            var hc = new RuntimeAnimatorController("Hippo");
            hc.Bool("GoBoostFrog");
            var hl = hc.AddLayer("Base");
            hl.AddState("Idle", 1f, loop: true);
            hl.AddState("GoGiveBoost", 1f).AddEvent(0.5f, "TimeToBoostTheFrog");
            hl.AddTransition("Idle", "GoGiveBoost", 0.1f).When("GoBoostFrog", true);
            hl.AddTransition("GoGiveBoost", "Idle", 0.1f).ExitTime(1f);
            hippo.AddComponent<Animator>().runtimeAnimatorController = hc;
            Hippo = hippo.AddComponent<Hippo>();

            // The blimp hangs a claw on a chain of links: every direct child of its rig has a body, the last link a box collider.
            // Eight links: Blimp.FixedUpdate holds the blimp about 8 link lengths above the toad, so the claw reaches it.
            var rig = Make("BlimpRig");
            var blimp = Make("Blimp", rig.transform);
            MakeSprite(blimp, "Blimp", 4f, 2f);
            blimp.AddComponent<Rigidbody2D>().isKinematic = true;
            blimp.AddComponent<AudioSource>().clip = AudioClip.Create("BlimpEngine", 5f);
            blimp.AddComponent<LineRenderer>();
            Blimp = blimp.AddComponent<Blimp>();
            FillClips(Blimp);
            Rigidbody2D prev = blimp.GetComponent<Rigidbody2D>();
            for (int i = 1; i <= 8; i++)
            {
                var link = Make("Link" + i, rig.transform);
                var body = link.AddComponent<Rigidbody2D>();
                var joint = link.AddComponent<DistanceJoint2D>();
                joint.connectedBody = prev;
                prev = body;
                if (i == 8)
                {
                    link.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                    var claw = Make("Claw", link.transform).AddComponent<CraneToadGrabber>();
                    claw.m_OnBlimp = true;
                    claw.m_ClawGrabClip = AudioClip.Create("ClawGrab", 1f);
                    Blimp.m_ToadGrabber = claw;
                }
            }
        }

        // A section of the main SectionManager with one main platform layer (the first prefab starts each section).
        static void Section(string name, Transform parent, float lengthMin, float lengthMax, params (GameObject prefab, float weight)[] prefabs)
        {
            var go = Make(name, parent);
            var layerGo = Make("Platforms", go.transform);
            var layer = layerGo.AddComponent<GraphicsLayer>();
            layer.m_IsMainPlatformLayer = true;
            layer.m_AlwaysStartWithFirstObject = true;
            layer.m_CreateInParent = DynamicPlatformsRoot;
            layer.m_arrPrefabs = prefabs.Select(p => p.prefab).ToArray();
            layer.m_arrProperties = prefabs.Select(p => new GraphicsLayer.ObjectProperties { Weight = p.weight }).ToArray();
            layer.m_DefaultProperties = new GraphicsLayer.ObjectProperties
            {
                YMin = -4.3f, YMax = -3.9f, ScaleMin = 1f, ScaleMax = 1f, DistanceMin = 2f, DistanceMax = 2.5f
            };
            var section = go.AddComponent<Section>();
            section.m_DifficultyMin = 1;
            section.m_DifficultyMax = 100;
            section.m_SectionLengthMin = lengthMin;
            section.m_SectionLengthMax = lengthMax;
        }

        // A platform prefab: Platform, body, polygon collider and trigger on one object (layer Platforms), a ParallaxSprite and its sprite.
        static GameObject MakePlatform(string name, Platform.PlatformType type, float w, float h, Action<Platform> kind = null)
        {
            var go = Make(name, Prefabs.transform);
            go.layer = LayerMask.NameToLayer("Platforms");
            MakeSprite(go, name, w, h);
            var body = go.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.freezeRotation = true;
            go.AddComponent<PolygonCollider2D>().points = Box(w, h);
            var trigger = go.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(w, h);
            trigger.isTrigger = true;
            var p = go.AddComponent<Platform>();
            p.m_Types = new[] { type };
            p.m_ArrayOfBrokenBits = new GameObject[0];
            p.m_ArrayOfBreakingSprites = new Sprite[0];
            go.AddComponent<ParallaxSprite>();
            kind?.Invoke(p);
            return go;
        }

        // A floating platform: a dynamic body held where it spawned by a spring anchored in the world.
        static void Float(Platform p)
        {
            var body = p.GetComponent<Rigidbody2D>();
            body.isKinematic = false; body.gravityScale = 0f; body.mass = 2f;
            var spring = p.gameObject.AddComponent<SpringJoint2D>();
            spring.frequency = 2f; spring.dampingRatio = 0.7f; spring.distance = 0f;
        }

        // A totem: a pole whose top part, the platform the toad lands on (a moving platform: Totem sets its body's velocity),
        // rises 2 units and falls back, its shadow following; Totem's loop starts when the pool spawns it.
        static GameObject MakeTotem()
        {
            var go = Make("Totem", Prefabs.transform);
            MakeSprite(go, "Totem", 1.2f, 2.4f);
            go.AddComponent<ParallaxSprite>();
            var top = MakePlatform("TotemTop", Platform.PlatformType.Totem, 1.8f, 0.6f, p => p.MovingPlatform = true);
            UnityEngine.Object.DestroyImmediate(top.GetComponent<ParallaxSprite>());
            top.transform.SetParent(go.transform, false);
            top.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            var totem = go.AddComponent<Totem>();
            totem.m_TopPart = top;
            totem.m_ShadowPart = MakeSprite(go, "TotemShadow", 1.2f, 0.3f, "Shadow", 0f, 1.05f).gameObject;
            totem.m_ShadowOffset = Vector3.up;
            totem.m_TopRange = 2f;
            FillClips(totem);
            return go;
        }

        static GameObject MakeDistanceSign()
        {
            var go = Make("DistanceSign", Prefabs.transform);
            MakeSprite(go, "SignPost", 0.3f, 2f);
            var sign = go.AddComponent<DistanceSign>();
            sign.m_Numbers = Enumerable.Range(0, 10).Select(i => Sprite.Create("Digit_" + i, 0.3f, 0.4f)).ToArray();
            sign.m_Digit_1 = MakeSprite(go, "Digit_0", 0.3f, 0.4f, "Digit1", -0.3f, 0.8f);
            sign.m_Digit_2 = MakeSprite(go, "Digit_0", 0.3f, 0.4f, "Digit2", 0f, 0.8f);
            sign.m_Digit_3 = MakeSprite(go, "Digit_0", 0.3f, 0.4f, "Digit3", 0.3f, 0.8f);
            go.AddComponent<ParallaxSprite>();
            return go;
        }

        static GameObject MakeHighScorePole()
        {
            var go = Make("HighScorePole", Prefabs.transform);
            MakeSprite(go, "Pole", 0.2f, 4f);
            var flag = MakeSprite(go, "Flag", 0.8f, 0.5f, "Flag", 0f, 1.8f).gameObject;
            var flagBody = flag.AddComponent<Rigidbody2D>();
            flagBody.isKinematic = true;
            flagBody.gravityScale = 0f;
            var keep = flag.AddComponent<KeepDirection2D>();
            keep.m_fBendStrength = 5f;
            go.AddComponent<HighScorePole>().m_Flag = flag;
            go.AddComponent<ParallaxSprite>();
            return go;
        }

        // The bug prefab: one object per kind of bug (each with its legacy flap clip), a butterfly, particles, a trigger for tongue hints.
        static GameObject MakeBug()
        {
            var go = Make("Bug", Prefabs.transform);
            MakeSprite(go, "Bug", 0.3f, 0.3f);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.GetComponent<CircleCollider2D>().isTrigger = true;
            var bug = go.AddComponent<Bug>();
            go.AddComponent<BugTrigger>();
            GameObject Kind(string name, string clip)
            {
                var kind = MakeSprite(go, name, 0.3f, 0.3f, name).gameObject;
                if (clip != null) kind.AddComponent<Animation>().AddClip(AnimationClip.Create(clip, 0.25f), clip);
                return kind;
            }
            bug.m_FireFly = Kind("FireFly", "FireflyAnim");
            bug.m_DragonFly = Kind("DragonFly", "DragonflyAnim");
            bug.m_Fly = Kind("Fly", "FlyAnim");
            bug.m_GoldenFly = Kind("GoldenFly", "FlyAnim");
            bug.m_Bug = Kind("LadyBug", "BugAnim");
            bug.m_Fish = Kind("Fish", null);
            var butterfly = Kind("ButterFly", null);
            var bc = new RuntimeAnimatorController("ButterFly");
            bc.Int("ButterflyType").Bool("Fly");
            bc.AddLayer("Base").AddState("New State", 1f, loop: true);
            butterfly.AddComponent<Animator>().runtimeAnimatorController = bc;
            butterfly.AddComponent<ButterFly>();
            bug.m_ButterFly = butterfly;
            bug.m_HeartParticles = MakeParticles("HeartParticles", go.transform);
            bug.m_UWHeartParticles = MakeParticles("UWHeartParticles", go.transform);
            bug.m_DashedLineParticles = MakeParticles("DashedLineParticles", go.transform);
            bug.m_WingsParticles = MakeParticles("WingsParticles", go.transform);
            bug.m_BubbleParticles = MakeParticles("BubbleParticles", go.transform);
            return go;
        }

        // ---- what `show` prints ----
        public static void Describe(StringBuilder sb)
        {
            if (EngineHost.CurrentScene != Game || Frog == null) return;
            var f = Frog;
            Vector3 p = f.m_Transform.position;
            Vector2 v = f.m_RigidBody2D.isKinematic ? Vector2.zero : f.m_RigidBody2D.velocity;
            string where = f.InStartScreen() ? "waiting to start" : f.IsDead() ? "dead (" + f.m_LastDeathType + ")"
                : f.m_CollidingPlatform != null ? "on " + Clean(f.m_CollidingPlatform.name)
                : f.IsInWater() ? "in the water" : f.m_bInWater ? "falling in the water" : f.IsInJump() ? "jumping" : "in the air";
            if (f.IsCharging()) where += ", charging " + f.m_ChargingTime.ToString("0.00") + "s";
            if (GameManager.IsGamePaused()) where += ", paused (" + GameManager.GetPauseReason() + ")";
            sb.AppendLine(string.Format("toad: {0}, {1} at ({2:0.0}, {3:0.0}) speed ({4:0.0}, {5:0.0}), progress {6:0.0}",
                f.GameState, where, p.x, p.y, v.x, v.y, f.m_fGameProgress));
            sb.AppendLine(string.Format("hud: distance {0} | hearts {1} | wings {2} | balloons {3} | aim {4}",
                HUD.m_ProgressText.text, Count(HUD.Heart), Count(HUD.Wing), Count(HUD.Bubble), Count(HUD.Target)));
            PlayerStats s = Stats.m_SessionStats, a = Stats.m_AllTimeStats;
            sb.AppendLine(string.Format("stats: this run {0} jumps, {1} platforms, {2:0.0}m | all time {3} runs, {4} jumps, {5} platforms, {6:0.0}m, best {7:0.0}m",
                s.m_NumSuccessfulJumps, s.m_NumPlatformsLandedOn, s.m_TotalDistance, a.m_NumPlaySessions, a.m_NumSuccessfulJumps, a.m_NumPlatformsLandedOn, a.m_TotalDistance, a.m_BestDistance));
            var platforms = UnityEngine.Object.FindObjectsOfType<Platform>().OrderBy(pl => pl.transform.position.x)
                .Where(pl => pl.transform.position.x > p.x - 6f).Take(5)
                .Select(pl => Clean(pl.name) + " " + pl.GetCollider2D().bounds.min.x.ToString("0.0") + ".." + pl.GetCollider2D().bounds.max.x.ToString("0.0")
                    + (pl.IsOfType(Platform.PlatformType.Totem) ? " (top at y " + pl.GetCollider2D().bounds.max.y.ToString("0.0") + ")" : ""));
            sb.AppendLine("platforms ahead: " + string.Join(", ", platforms));
            var signs = UnityEngine.Object.FindObjectsOfType<DistanceSign>().Select(d => DigitsOf(d) + "m sign at x " + d.transform.position.x.ToString("0"))
                .Concat(UnityEngine.Object.FindObjectsOfType<HighScorePole>().Select(h => "best-distance pole at x " + h.transform.position.x.ToString("0")));
            sb.AppendLine("signs: " + string.Join(", ", signs));
            var bugs = UnityEngine.Object.FindObjectsOfType<Bug>().Select(b => b.GetFlyType() + string.Format(" at ({0:0.0}, {1:0.0})", b.transform.position.x, b.transform.position.y));
            sb.AppendLine("bugs: " + string.Join(", ", bugs));
            Vector3 croc = Crocodile.transform.position;
            sb.AppendLine(string.Format("creatures: crocodile at ({0:0.0}, {1:0.0})", croc.x, croc.y));
            var panels = new[] { EndScreen, RemoveAdsPrompt, ContinueQuestion, SettingsPanel }.Where(g => g.activeInHierarchy).Select(g => g.name);
            sb.AppendLine("panels: " + string.Join(", ", panels) + (SceneRoot.activeSelf ? "" : " (scene hidden)"));
            DescribePowerUps(sb);
            DescribeMissions(sb);
            DescribeSettings(sb);
            DescribeMenus(sb);
            DescribeTutorial(sb);
            DescribeCreatures(sb);
        }

        // Each area adds a line or two to `show` in its own part.
        static partial void DescribePowerUps(StringBuilder sb);
        static partial void DescribeMissions(StringBuilder sb);
        static partial void DescribeSettings(StringBuilder sb);
        static partial void DescribeMenus(StringBuilder sb);
        static partial void DescribeTutorial(StringBuilder sb);
        static partial void DescribeCreatures(StringBuilder sb);

        static string Clean(string name) { return name.Replace("(Clone)", ""); }

        static string Count(Image icon) { string t = icon.GetComponentInChildren<Text>(true).text; return t.Length == 0 ? "-" : t; }

        static string DigitsOf(DistanceSign d)
        {
            return string.Concat(new[] { d.m_Digit_1, d.m_Digit_2, d.m_Digit_3 }.Where(r => r.sprite != null).Select(r => r.sprite.name.Replace("Digit_", "")));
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
