using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using RobotStandIn;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using Xunit;

namespace Game.Tests
{
    // Shared setup of the robot control tests: the app's persistent services, the robot stand-in on
    // the app's server link, the profile kept locally, and the scene parts the control screens use.
    public abstract class ControlStage : Stage
    {
        protected RobotDevice Robot;

        /// <summary>The services the control screens call, as the first scene holds them.</summary>
        protected static void Services()
        {
            Make<RobotDeviceCommand>();
            Make<PushService>();
            Make<ActionService>();
            Make<LocalService>();
            Make<TapService2D>();
        }

        /// <summary>
        /// Starts the app's server (alone, or within NetworkService as the first scene holds it) and
        /// connects the robot stand-in to it.
        /// </summary>
        protected RobotDevice ConnectRobot(RobotOptions options = null, bool network = false)
        {
            ServerService.AppPort = FreePort();
            if (network) Network(FreePort(), "robot");
            else
            {
                ServerService server = Make<ServerService>("NetworkService");
                UnityEngine.Object.DontDestroyOnLoad(server.gameObject); // as NetworkService keeps itself
                server.init();
            }

            options = options ?? new RobotOptions();
            options.DiscoveryPort = -1; // the link is made at once, no discovery
            options.ApPort = -1;
            options.AppPort = ServerService.AppPort;
            Robot = new RobotDevice(options);
            Robot.Start();
            Assert.True(Robot.ConnectToApp());
            Assert.True(FrameLoop.RunUntil(() => ServerService.ConnectionCount > 0, 5f, realTime: true));
            return Robot;
        }

        /// <summary>
        /// The profile as the app keeps it on the phone: CloudService stays offline (its start-up
        /// check and uploads go to the cloud, which is the cloud jobs' part), so ProfileService reads
        /// and writes the copy in PlayerPrefs.
        /// </summary>
        protected static void LocalProfile(string json = null)
        {
            if (json != null) PlayerPrefs.SetString(CloudService.CSSettings.PPPlayerProfileKey, json);
            CloudService cloud = Make<CloudService>();
            cloud.enabled = false;
            typeof(CloudService).GetProperty("nextOnlineCheck").SetValue(cloud, DateTime.MaxValue);
            Make<ProfileService>();
        }

        /// <summary>The profile as it was last written to the phone.</summary>
        protected static JSONNode StoredProfile()
        {
            return JSON.Parse(PlayerPrefs.GetString(CloudService.CSSettings.PPPlayerProfileKey));
        }

        /// <summary>Loads the profile again from the phone's copy, as the next screen would.</summary>
        protected static void ReloadProfile()
        {
            bool loaded = false;
            ProfileService.Load(r => loaded = true);
            Assert.True(FrameLoop.RunUntil(() => loaded, 1f));
        }

        /// <summary>A profile holding custom actions: (id, name, category, action key, audio key).</summary>
        protected static string ProfileWithActions(params string[][] actions)
        {
            JSONNode p = JSON.Parse("{}");
            p["trooper_number"] = "1A2B";
            JSONArray list = new JSONArray();
            foreach (string[] a in actions)
            {
                JSONNode n = JSON.Parse("{}");
                n["id"] = a[0];
                n["name"] = a[1];
                n["cat"] = a[2];
                n["action"] = a[3];
                n["audio_key"] = a[4];
                list.Add(n);
            }
            p["custom_actions"] = list;
            return p.ToString();
        }

        /// <summary>Commands the robot got after the index <paramref name="after"/>, with this number.</summary>
        protected List<ReceivedCommand> Got(ushort cmd, int after = 0)
        {
            return Robot.Received.Skip(after).Where(c => c.Command == cmd).ToList();
        }

        protected ReceivedCommand WaitFor(ushort cmd, int after = 0)
        {
            ReceivedCommand c = Robot.WaitFor(cmd, 3000, "app", after);
            Assert.True(c != null, "the robot got no " + cmd);
            return c;
        }

        /// <summary>The lines of the first script (3002) the robot got after index <paramref name="after"/>.</summary>
        protected List<string> Script(int after = 0)
        {
            return Decode.ScriptLines(WaitFor(3002, after).Payload);
        }

        public override void Dispose()
        {
            ServerService.Close(string.Empty);
            if (Robot != null) Robot.Dispose();
            base.Dispose();
        }

        // ---------- scene parts (scene data: what the scene file would hold) ----------

        /// <summary>Sets serialized fields, as the scene file does before the object wakes.</summary>
        protected static T Wire<T>(T target, params object[] nameValuePairs)
        {
            for (int i = 0; i < nameValuePairs.Length; i += 2)
                SetField(target, (string)nameValuePairs[i], nameValuePairs[i + 1]);
            return target;
        }

        protected static T Part<T>(string name, GameObject parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>An object that stays asleep until the test has wired it and calls SetActive(true).</summary>
        protected static GameObject Asleep(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go;
        }

        static GameObject s_Prefabs;

        /// <summary>A prefab: an object outside the live scene that the code copies.</summary>
        protected static GameObject Prefab(string name)
        {
            if (s_Prefabs == null) s_Prefabs = Asleep("prefabs");
            GameObject go = new GameObject(name);
            go.transform.SetParent(s_Prefabs.transform);
            return go;
        }

        protected static Sprite BlankSprite(int w = 64, int h = 64)
        {
            return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }

        protected static GlobalButton Button(string name)
        {
            GameObject go = Asleep(name);
            GlobalButton b = go.AddComponent<GlobalButton>();
            b.icon = Part<SpriteRenderer>("icon", go);
            b.icon.gameObject.AddComponent<BoxCollider>();
            b.icon.gameObject.AddComponent<GlobalButtonIcon>().globalbutton = b;
            b.ticker = Part<Text>("ticker", go).gameObject.AddComponent<GlobalTickerText>();
            b.ticker_ab = Part<Text>("ticker_ab", go).gameObject.AddComponent<GlobalTickerText>();
            b.glowGO = Part<SpriteRenderer>("glow", go).gameObject;
            b.button = Part<SpriteRenderer>("back", go).gameObject;
            go.SetActive(true);
            return b;
        }

        protected static SendOrderButton SendButton()
        {
            SendOrderButton b = Part<SendOrderButton>("send");
            b.sendOrderText = Part<Text>("text", b.gameObject);
            b.pulse_go = Child(b.gameObject, "pulse");
            return b;
        }

        protected static ShortButton Short(string name, GameObject parent)
        {
            GameObject go = Asleep(name, parent);
            go.AddComponent<BoxCollider>();
            ShortButton b = go.AddComponent<ShortButton>();
            b.iconSR = Part<SpriteRenderer>("icon", go);
            b.title = Part<Text>("title", go);
            b.back = Child(go, "back");
            go.SetActive(true);
            return b;
        }

        /// <summary>
        /// The custom-action picker: a scroller of items made from a template with IconKey, IconName
        /// and Highlight parts. Wire callbacks on the returned control before it is shown.
        /// </summary>
        protected static ActionSelectorControl Selector(string name, GameObject callbackObject = null)
        {
            GameObject go = Asleep(name);
            ActionSelectorControl s = go.AddComponent<ActionSelectorControl>();
            GameObject deck = Child(go, "deck");
            GameObject scroll = Child(deck, "scroller");
            scroll.AddComponent<BoxCollider2D>();
            s.scrollerController = scroll.AddComponent<ScrollerController>();
            s.scrollerController.ShowTapArea = false;
            GameObject item = Child(scroll, "item");
            Part<Text>("IconKey", item);
            Part<Text>("IconName", item);
            Child(item, "Highlight");
            s.scrollItemTemplate = item;
            s.scrim = Child(go, "scrim");
            s.help = Child(go, "help");
            s.callbackObject = callbackObject;
            go.SetActive(true);
            return s;
        }

        protected sealed class PatrolScreen
        {
            public PatrolRouteGrid Grid;
            public PatrolPasswordGrid Passwords;
            public PatrolData Data;
            public GameObject PasswordPanel;
            public PatrolGridButton Cell(int row, int col) { return Grid.cells.First(c => c.Row == row && c.Col == col); }
        }

        /// <summary>
        /// The patrol grid of the builder: the 5x5 route grid made from one cell, the password grid
        /// (on a panel that opens with the first tile) and PatrolData on <paramref name="root"/>.
        /// </summary>
        protected static PatrolScreen PatrolGrid(GameObject root, GameObject actionPanel)
        {
            PatrolScreen p = new PatrolScreen();
            GameObject help = new GameObject("help");
            p.PasswordPanel = Asleep("password panel");

            GameObject pg = Asleep("password grid", p.PasswordPanel);
            pg.SetActive(true);
            pg.AddComponent<AudioSource>();
            p.Passwords = pg.AddComponent<PatrolPasswordGrid>();
            p.Passwords.passwords = Enumerable.Range(1, 10).Select(i => "Password" + i).ToArray();
            p.Passwords.clips = new AudioClip[10];
            GameObject key = Child(pg, "password");
            key.AddComponent<BoxCollider>();
            NoIconShortButton nb = key.AddComponent<NoIconShortButton>();
            nb.title = Part<Text>("title", key);
            nb.back = Child(key, "back");
            nb.glowIcon = Child(key, "glow");
            p.Passwords.gridButton0 = key;

            GameObject go = Asleep("route grid");
            p.Grid = go.AddComponent<PatrolRouteGrid>();
            p.Grid.AddPathButton = Part<Image>("add", go).gameObject.AddComponent<Button>();
            p.Grid.RemovePathButon = Part<Image>("remove", go).gameObject.AddComponent<Button>();
            GameObject cell = Child(go, "cell");
            cell.AddComponent<BoxCollider>();
            PatrolGridButton b = cell.AddComponent<PatrolGridButton>();
            b.IconRenderer = Part<SpriteRenderer>("icon", cell);
            b.IconRenderer.sprite = BlankSprite();
            b.ArrowIcon = Child(cell, "arrow");
            b.PauseIcon = Child(cell, "pause");
            b.StartIcon = Child(cell, "start");
            b.ActionIcon = Child(cell, "action");
            Wire(b, "Help_Empty", Child(help, "empty"), "Help_Path", Child(help, "path"), "Help_Password", Child(help, "password"),
                 "Help_Action", Child(help, "action"), "Help_FirstElement", Child(help, "first"),
                 "Password_Panel", p.PasswordPanel, "Action_Panel", actionPanel);
            p.Grid.gridButton0 = cell;
            go.SetActive(true);

            p.Data = root.AddComponent<PatrolData>();
            Wire(p.Data, "_PatrolRouteGrid", p.Grid, "_PatrolPasswordGrid", p.Passwords);
            return p;
        }

        /// <summary>The items the picker shows now, by their names.</summary>
        protected static GameObject PickerItem(ActionSelectorControl s, string iconName)
        {
            foreach (Transform t in s.scrollerController.transform)
                if (t.gameObject.name == iconName) return t.gameObject;
            return null;
        }
    }
}
