// Player stand-in: does the engine's part at start-up. It builds what the first scene holds, with the
// project's own components wired as the scene would wire them, and delivers typed commands by
// SendMessage, as an animation event or a button would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ZalleRia;

namespace PlayerStandIn
{
    public class PlayerOptions
    {
        public string DataPath = "player-data";
        public string WifiAddress = AndroidJavaObject.wifiAddress;
        public int BroadcastPort = 4116;
        public string RobotLabel = "fallen";
        public string CloudApi = CloudService.CSSettings.ApiBaseUrl;
        public string FirmwareList = CloudService.CSSettings.FirmwareListUrl;
        public int AppPort = ServerService.AppPort;
        public string RobotApAddress = ClientService.host;
        public int RobotApPort = ClientService.port;
        public string PhoneApAddress = ClientService.local_address;
    }

    public static class Boot
    {
        public const string FirstScene = "logo";

        /// <summary>Builds the first scene; its objects wake as the scene loads, and start on the first frame.</summary>
        public static void Start(PlayerOptions options)
        {
            FrameLoop.Reset(FirstScene, System.IO.Path.GetFullPath(options.DataPath));
            AndroidJavaObject.wifiAddress = options.WifiAddress;
            CloudService.CSSettings.ApiBaseUrl = options.CloudApi;
            CloudService.CSSettings.FirmwareListUrl = options.FirmwareList;
            ServerService.AppPort = options.AppPort;
            ClientService.host = options.RobotApAddress;
            ClientService.port = options.RobotApPort;
            ClientService.local_address = options.PhoneApAddress;

            GameObject[] scene =
            {
                Make("GameState", typeof(GameState)),
                Make("SoundService", typeof(SoundService)),
                Make("SceneService", typeof(SceneService), typeof(Fader)),
                Make("LocalService", typeof(LocalService)),
                Make("TapService2D", typeof(TapService2D)),
                Make("CloudService", typeof(CloudService)),
                Make("ProfileService", typeof(ProfileService)),
                Make("ActionService", typeof(ActionService)),
                Make("VideoService", typeof(VideoService)),
                Make("MoveService", typeof(MoveService)),
                Make("PushService", typeof(PushService)),
                Make("RobotDeviceCommand", typeof(RobotDeviceCommand)),
                Make("NetworkService", typeof(NetworkService)),
                Make("TimerService", typeof(TimerService)),
                Make("BlingMaster", typeof(BlingMaster)),
                Make("StarWars_Scene", typeof(StarWars_Scene)),
            };

            // The theme is art: a blank clip of the theme's name and about its length.
            scene[1].GetComponent<SoundService>().GlobalMusic = new[] { AudioClip.Create("SWTheme", 44100 * 90, 2, 44100, false) };
            scene[1].GetComponent<SoundService>().GlobalSfx = new AudioClip[0];

            WireNetwork(scene[12].GetComponent<NetworkService>(), options.BroadcastPort, options.RobotLabel);

            scene[15].GetComponent<StarWars_Scene>().navigationState = ScriptableObject.CreateInstance<ConnectivityNavigationState>();

            foreach (GameObject go in scene) go.SetActive(true);
        }

        /// <summary>
        /// Gives NetworkService what the scene holds for it: the services it requires, beside it, and
        /// the discovery port and the JSON key of the robot's number.
        /// </summary>
        public static void WireNetwork(NetworkService network, int broadcastPort, string robotLabel)
        {
            foreach (Type part in new[] { typeof(BroadcastService), typeof(ServerService), typeof(RobotService), typeof(LobbyService), typeof(GameServer), typeof(GameClient), typeof(ClientService) })
                SetField(network, network.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part).Name, network.GetComponent(part));
            IntRefrence port = new IntRefrence();
            SetField(port, "ConstantValue", broadcastPort);
            SetField(network, "broadcast_port", port);
            SetField(network, "robot_label", new StringReference { Value = robotLabel });
            SetField(network, "app_name", new StringReference { Value = "trooper" });
            SetField(network, "app_guid", new StringReference { Value = SystemInfo.deviceUniqueIdentifier });
        }

        // An object as the scene holds it: asleep until the whole scene is built.
        static GameObject Make(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Delivers "&lt;object name&gt; &lt;method&gt; [argument]" by SendMessage; the argument is
        /// converted to the type the receiving method takes. Returns false when no such object is active.
        /// </summary>
        public static bool Send(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) return false;
            GameObject target = GameObject.Find(parts[0]);
            if (target == null) { Debug.LogWarning("No active object named " + parts[0]); return false; }
            object argument = null;
            if (parts.Length == 3)
            {
                argument = parts[2];
                foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = mb.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m != null && m.GetParameters().Length == 1)
                    {
                        Type t = m.GetParameters()[0].ParameterType;
                        argument = t.IsEnum ? Enum.Parse(t, parts[2]) : Convert.ChangeType(parts[2], t, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }
            target.SendMessage(parts[1], argument);
            return true;
        }
    }
}
