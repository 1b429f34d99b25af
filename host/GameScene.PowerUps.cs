// The power-ups' part of the scene "Game": the aim line, the charge meter, the hippo's second event, the golden lily and
// the cave entrance among the platforms, and the cave and underwater SectionManagers with their sections.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    public static partial class GameScene
    {
        internal static ShotPreview ShotPreview;

        static partial void BuildPowerUps()
        {
            // The aim line: a LineRenderer whose material's tiling the preview sets.
            var shot = Make("ShotPreview", SceneRoot.transform);
            shot.AddComponent<LineRenderer>().sharedMaterial = new Material("ShotLine");
            ShotPreview = shot.AddComponent<ShotPreview>();

            // The radial charge meter: a world-space canvas that follows the toad's body.
            var bar = MakeUI("CirclePowerBar", SceneRoot.transform);
            bar.AddComponent<Canvas>();
            var meter = bar.AddComponent<CirclePowerBar>();
            meter.OuterEmpty = MakeImage("OuterEmpty", bar.transform);
            meter.OuterFull = MakeImage("OuterFull", bar.transform);
            meter.InnerEmpty = MakeImage("InnerEmpty", bar.transform);
            meter.InnerFull = MakeImage("InnerFull", bar.transform);
            meter.m_ToadBodySprite = Frog.m_ToadBody;

            // The hippo's clip calls TimeToBoostTheFrog at mid-clip (the base built it) and TimeToEatTheFrog near its end; each
            // acts only on a toad still in the water.
            Hippo.GetComponent<Animator>().runtimeAnimatorController.GetLayer(0).Find("GoGiveBoost").AddEvent(0.8f, "TimeToEatTheFrog");

            // Among the swamp's platforms: lilies, golden from 30 m on (rarer with each one and after a dive), and a rock with
            // a cave hut on it (kept from 30 m on, by chance).
            var swamp = Sections.transform.Find("Swamp").GetComponentInChildren<GraphicsLayer>();
            int lily = System.Array.FindIndex(swamp.m_arrPrefabs, p => p.name == "Lily");
            var lilies = Make("Lilies", Prefabs.transform).AddComponent<PrefabGroup>();
            GoldenLily golden = null;
            lilies.arrPrefabs = new[] { swamp.m_arrPrefabs[lily],
                MakePlatform("GoldenLily", Platform.PlatformType.GoldenLily, 2.2f, 0.8f, p => golden = p.gameObject.AddComponent<GoldenLily>()) };
            lilies.arrWeights = new[] { 3f, 1f };
            lilies.arrMinDistance = new[] { 0f, golden.m_MinGoldenLilyDist };
            lilies.GoldenLilyIndex = 1;
            swamp.m_arrPrefabs[lily] = lilies.gameObject;
            var caveRock = MakePlatform("CaveRock", Platform.PlatformType.Rock, 2.4f, 1.2f);
            var hut = MakePlatform("CaveEntrance", Platform.PlatformType.Cave, 1.2f, 0.8f, p => p.gameObject.AddComponent<CaveEntrance>());
            Object.DestroyImmediate(hut.GetComponent<ParallaxSprite>());
            hut.transform.SetParent(caveRock.transform, false);
            hut.transform.localPosition = new Vector3(0.5f, 1f, 0f);
            swamp.m_arrPrefabs = swamp.m_arrPrefabs.Append(caveRock).ToArray();
            swamp.m_arrProperties = swamp.m_arrProperties.Append(new GraphicsLayer.ObjectProperties()).ToArray();

            // The cave (the toad is put at y 30): a row of ledges in sequence; past the last one the toad drops out below y 14.
            var ledge = MakePlatform("CaveLedge", Platform.PlatformType.CavePlatform, 2.4f, 0.8f, p => p.gameObject.AddComponent<CavePlatform>());
            Frog.m_CaveSection = SectionManagerFor("CaveSections", "Cave", true, 25f, Enumerable.Repeat(ledge, 5).ToArray());
            // Underwater (the toad is put at y -30): weed on the bottom; fish come from BugGenerator.
            var weed = Make("Seaweed", Prefabs.transform);
            MakeSprite(weed, "Seaweed", 1f, 3f);
            weed.AddComponent<ParallaxSprite>().OverrideParallax = 1f;
            Frog.m_UnderWaterSection = SectionManagerFor("UnderWaterSections", "Reef", false, -36f, weed);
        }

        // An inactive SectionManager (woken when the toad goes there) with one section of one layer at height y.
        static GameObject SectionManagerFor(string name, string section, bool platforms, float y, params GameObject[] prefabs)
        {
            var go = Make(name, SceneRoot.transform, false);
            var sec = Make(section, go.transform);
            var layer = Make(platforms ? "Platforms" : "Scenery", sec.transform).AddComponent<GraphicsLayer>();
            layer.m_IsMainPlatformLayer = platforms;
            layer.m_CreateObjectsInSequence = platforms;
            layer.m_CreateInParent = DynamicPlatformsRoot;
            layer.m_arrPrefabs = prefabs;
            layer.m_arrProperties = prefabs.Select(p => new GraphicsLayer.ObjectProperties()).ToArray();
            layer.m_DefaultProperties = new GraphicsLayer.ObjectProperties { YMin = y, YMax = y, ScaleMin = 1f, ScaleMax = 1f, DistanceMin = 2f, DistanceMax = 2.5f };
            var s = sec.AddComponent<Section>();
            s.m_DifficultyMax = 100;
            go.AddComponent<SectionManager>().m_SceneGeneratorRoot = SceneGeneratorRoot.gameObject;
            return go;
        }

        static partial void DescribePowerUps(StringBuilder sb)
        {
            var f = Frog;
            var line = ShotPreview.GetComponent<LineRenderer>();
            var on = new List<string>();
            if (f.m_Tongue.IsActive()) on.Add("tongue out");
            if (f.IsBalloonUp()) on.Add("balloon up");
            if (f.m_GoldenWings) on.Add("golden wings");
            if (f.m_InCave) on.Add("in the cave");
            if (f.m_InUnderWater) on.Add("underwater");
            if (line.enabled)
            {
                Vector3 end = line.GetPosition(line.positionCount - 1);
                on.Add(string.Format("{0} aim line to ({1:0.0}, {2:0.0})", f.GetNumSeeLineOfSight() > 0 ? "full" : "short", end.x, end.y));
            }
            Vector3 h = Hippo.transform.position;
            bool boosting = Hippo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GoGiveBoost");
            sb.AppendLine(string.Format("power-ups: {0} | {1} bugs eaten | hippo {2}at ({3:0.0}, {4:0.0})",
                on.Count == 0 ? "none in use" : string.Join(", ", on), f.NumInsectsDevoured, boosting ? "giving a boost " : "", h.x, h.y));
        }
    }
}
