using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A fresh world for each test: every object gone, the clock at zero, its own persistent-data folder.
    public abstract class Stage : IDisposable
    {
        protected readonly string DataPath;

        protected Stage(string firstScene = "logo")
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            FrameLoop.Reset(firstScene, DataPath);
            // No test reaches the code's own outside addresses: unless a test points them at a
            // stand-in, the cloud's addresses go to a closed port on this machine.
            CloudService.CSSettings.ApiBaseUrl = "http://127.0.0.1:9/Prod/api";
            CloudService.CSSettings.FirmwareListUrl = "http://127.0.0.1:9/Firmware/LatestVersion";
        }

        protected static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        // SoundService and SceneService with its cover Fader, as the first scene holds them.
        protected static SoundService SceneServices()
        {
            SoundService sound = Make<SoundService>("SoundService");
            GameObject host = new GameObject("SceneService");
            host.SetActive(false);
            host.AddComponent<SceneService>();
            host.AddComponent<Fader>();
            host.SetActive(true);
            return sound;
        }

        // NetworkService and the services it requires, wired as the first scene holds them; its server
        // takes ServerService.AppPort.
        protected static NetworkService Network(int broadcastPort, string robotLabel)
        {
            GameObject go = new GameObject("NetworkService");
            go.SetActive(false);
            NetworkService network = go.AddComponent<NetworkService>();
            PlayerStandIn.Boot.WireNetwork(network, broadcastPort, robotLabel);
            go.SetActive(true);
            return network;
        }

        // A long button as its prefab holds it: a collider, the icon, the localized title and the back.
        protected static LongButton Long(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            LongButton b = go.AddComponent<LongButton>();
            b.iconSR = ChildWith<SpriteRenderer>(go, "icon");
            b.title = ChildWith<Text>(go, "title");
            b.title.gameObject.AddComponent<Localize>();
            b.title.gameObject.AddComponent<LongButtonTitle>();
            b.back = ChildWith<SpriteRenderer>(go, "back").gameObject;
            go.SetActive(true);
            return b;
        }

        // A switch button as its prefab holds it: its sprite and the localized title.
        protected static GlobalSwitchButton Switch(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<SpriteRenderer>();
            GlobalSwitchButton b = go.AddComponent<GlobalSwitchButton>();
            b.titleText = ChildWith<Text>(go, "title").gameObject.AddComponent<Localize>();
            go.SetActive(true);
            return b;
        }

        static T ChildWith<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        // A serialized field as the scene file sets it, private ones and base classes' included;
        // on a Type, its static field.
        internal static FieldInfo FieldOf(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = (target is Type ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
            }
            throw new ArgumentException(type.Name + " has no field " + name);
        }

        internal static void SetField(object target, string name, object value) { FieldOf(target, name).SetValue(target is Type ? null : target, value); }

        internal static T GetField<T>(object target, string name) { return (T)FieldOf(target, name).GetValue(target is Type ? null : target); }

        protected static int FreePort()
        {
            System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        protected static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

        public virtual void Dispose()
        {
            FrameLoop.Reset("none", DataPath);
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
