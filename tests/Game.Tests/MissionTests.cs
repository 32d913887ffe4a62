using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // What a mission scene holds, built with the project's own classes: the scene objects carry the
    // values their inspectors would.
    public abstract class MissionStage : Stage
    {
        // A component on a new object, set up before it wakes, as a scene loads it.
        protected static T Build<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            T c = go.AddComponent<T>();
            if (setup != null) setup(c);
            go.SetActive(true);
            return c;
        }

        protected static GameObject Child(Component parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        // A serialized field the inspector sets, private ones included.
        protected static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException(field);
        }

        protected static T Get<T>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new ArgumentException(field);
        }

        // The services the first scene leaves awake.
        protected static void Services()
        {
            Make<RobotDeviceCommand>();
            Build<SoundService>("SoundService", s => { s.GlobalSfx = new AudioClip[0]; s.GlobalMusic = new AudioClip[0]; });
            GameObject host = new GameObject("SceneService");
            host.SetActive(false);
            host.AddComponent<SceneService>();
            host.AddComponent<Fader>();
            host.SetActive(true);
        }

        protected static PhasmaHelp Phasma()
        {
            return Build<PhasmaHelp>("PhasmaHelp", p =>
            {
                p.window = Child(p, "window");
                p.field = Child(p, "field");
                p.Wtext = Child(p, "text").AddComponent<Text>();
                p.firstOrderLogo1 = Child(p, "logo1");
                p.firstOrderLogo2 = Child(p, "logo2");
                p.phasmaImage = Child(p, "image");
                p.continueButton = Build<GlobalButton>("continue", b =>
                {
                    b.ticker = Child(b, "ticker").AddComponent<GlobalTickerText>();
                    b.ticker_ab = Child(b, "ticker_ab").AddComponent<GlobalTickerText>();
                    GameObject icon = Child(b, "icon", false);
                    icon.AddComponent<BoxCollider>();
                    icon.AddComponent<GlobalButtonIcon>();
                    icon.SetActive(true);
                    b.icon = icon.AddComponent<SpriteRenderer>();
                    b.button = Child(b, "back");
                    b.glowGO = Child(b, "glow");
                }, p.transform);
            });
        }

        protected static ShortButton Short(string name)
        {
            return Build<ShortButton>(name, b =>
            {
                b.gameObject.AddComponent<BoxCollider>();
                b.iconSR = Child(b, "icon").AddComponent<SpriteRenderer>();
                b.title = Child(b, "title").AddComponent<Text>();
                b.back = Child(b, "back");
                b.glowIcon = Child(b, "glow");
            });
        }
    }

    public class MissionSetupTests : MissionStage
    {
        [Fact]
        public void MissionSetupStoresTheRolledMissionAndLoadsItsScene()
        {
            Services();
            Phasma();
            PersistentLevelData level = Make<PersistentLevelData>();
            MissionSetupPlaceholder setup = Build<MissionSetupPlaceholder>("MissionSetup", m =>
            {
                m.EasyButton = Short("Easy");
                m.MidButton = Short("Mid");
                m.HardButton = Short("Hard");
                m.LevelMissions = new List<MissionTypeSROBJ>();
                m.PlanetName = Child(m, "planet").AddComponent<Text>();
                m.MissionObjectiveText = Child(m, "objective").AddComponent<Text>();
                m.LoadImage = Child(m, "loading", false);
                m.PCanvas = Child(m, "canvas").transform;
                m.SceneToLoad = "TileGrid";
            });
            FrameLoop.Step();
            Assert.Equal("desert", setup.ActiveWorldName);
            Assert.Equal(3, setup.EasyMissionObjects[0].ReconTiles);

            setup.LoadMission();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "TileGrid", 5f));

            MissionInfo info = level.MyMissionInfo;
            Assert.False(level == null);
            Assert.Equal("Desert Outpost", info.World.WorldName);
            Assert.Equal("Supply Raid", info.Mission.MissionName);
            Assert.Equal(3 + 1, info.Mission.ReconTiles);
            Assert.Equal(setup.seed, info.Seed);
            Assert.NotEqual(0, info.Seed);
            Assert.Equal(5, info.GridXMax);
        }
    }
}
