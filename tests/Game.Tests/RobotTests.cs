/*
 * Runs the app's connectivity controllers and scenes against a RobotDevice on loopback, with the
 * state graphs, UI containers and scene objects built by hand in each test. The constructor starts
 * the robot and the app-side services, points the static ClientService and ServerService at the
 * robot's ports, and keeps the cloud offline. Each test then builds a controller or scene and
 * drives it with Run, which steps simulated frames until a condition holds. Assertions read the
 * robot's record of what it received, together with static service state and the shared navigation
 * object. Dispose puts the static addresses and ports back, because those statics outlive each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using RobotStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZalleRia;

namespace Game.Tests
{
    // Robot connection jobs (issue 6): the app's own controllers and scenes against the robot
    // stand-in over loopback. The state graphs and the scene objects are scene data, built here.
    public class RobotTests : Stage
    {
        /// <summary>
        /// Not readonly, because the direct-connect theory replaces it with a robot that carries
        /// another number on the same ports.
        /// </summary>
        RobotDevice robot;
        readonly CloudService cloud;
        /// <summary>
        /// The shared "stay here" state: every transition built by Go uses it as its false branch,
        /// and every controller built here gets it as remainState.
        /// </summary>
        readonly AI_State remain = ScriptableObject.CreateInstance<AI_State>();
        /// <summary>
        /// A single navigation object handed to every controller and scene, so a test can read
        /// path, history, ssid and adding_network from one place after the flow runs.
        /// </summary>
        readonly ConnectivityNavigationState nav = ScriptableObject.CreateInstance<ConnectivityNavigationState>();

        /// <summary>
        /// Ordering matters here: the app port has to be chosen before the robot is built, since
        /// the robot is told which app port to call back on. The client's host and port are read
        /// from the robot only after Start.
        /// </summary>
        public RobotTests()
        {
            // The phone sits on the robot's access point unless a test moves it.
            AndroidJavaObject.wifiAddress = "127.0.0.1";
            ClientService.local_address = "127.0.0.1";
            // The robot gets 0 for both of its own ports and learns the app's port from
            // ServerService.AppPort.
            ServerService.AppPort = FreePort();
            robot = new RobotDevice(new RobotOptions { DiscoveryPort = 0, ApPort = 0, Label = "robot", AppPort = ServerService.AppPort });
            robot.Start();
            ClientService.host = "127.0.0.1";
            // The client connects to whatever port the started robot reports for its access-point
            // side.
            ClientService.port = robot.ApListenPort;

            // The services are made before the first FrameLoop.Step, so they can all initialise on
            // that frame.
            SceneServices();
            Make<TimerService>();
            Make<ProfileService>();
            cloud = Make<CloudService>();
            Make<RobotDeviceCommand>();
            // Discovery traffic goes to the robot's discovery port under the label "robot", the
            // same label given in RobotOptions.
            Network(robot.DiscoveryListenPort, "robot");
            Make<VideoService>().sensordata = new VideoService.SensorData();
            // One frame lets the services start up before the cloud is forced offline below.
            FrameLoop.Step();
            // No cloud here: the service stays offline and keeps the profile in PlayerPrefs.
            cloud.isOnline = false;
            // nextOnlineCheck is set through reflection to DateTime.MaxValue, so a check never
            // falls due and isOnline stays false for the whole test.
            typeof(CloudService).GetProperty("nextOnlineCheck").SetValue(cloud, DateTime.MaxValue);
        }

        /// <summary>
        /// The client is disconnected before the base teardown and the robot are disposed. The
        /// static client host, port and local address then go back to the values the rest of the
        /// app expects outside these tests.
        /// </summary>
        public override void Dispose()
        {
            if (ClientService.IsConnected) ClientService.Disconnect();
            base.Dispose();
            robot.Dispose();
            ClientService.host = "192.168.1.1";
            ClientService.port = 4117;
            ClientService.local_address = "192.168.1.100";
            AndroidJavaObject.wifiAddress = "127.0.0.1";
        }

        // Simulated frames with a short real pause each, so the socket threads keep pace.
        static bool Run(Func<bool> until, float seconds = 30f)
        {
            // This is a real-time budget, not a simulated one. For example, with the 30 s default,
            // each loop sleeps 3 ms and advances 1/30 s of game time until until() is true. The
            // result is false only if the real clock passes the limit first.
            float end = Time.realtimeSinceStartup + seconds;
            while (!until())
            {
                // The check comes before the sleep and the step. A condition that is already true
                // returns true without running a frame.
                if (Time.realtimeSinceStartup >= end) return false;
                Thread.Sleep(3);
                FrameLoop.Step(1f / 30f);
            }
            return true;
        }

        // ---- state graphs
        AIConnectivityState State(string name, GameObject ui, AI_Action[] actions, params AI_Transition[] transitions)
        {
            // Builds a connectivity state out of plain data. A null UI container means the state
            // shows no screen.
            AIConnectivityState s = ScriptableObject.CreateInstance<AIConnectivityState>();
            s.name = name;
            s.ui_container = ui;
            // A null actions argument becomes an empty array, so a state with no actions still
            // runs through its action loop safely.
            s.actions = actions ?? new AI_Action[0];
            s.transitions = transitions;
            return s;
        }

        /// <summary>
        /// A shorthand for states with neither a screen nor actions, only transitions. A state
        /// given no transitions is a dead end, which these tests use as the place a flow stops.
        /// </summary>
        AIConnectivityState State(string name, params AI_Transition[] transitions) { return State(name, null, null, transitions); }

        /// <summary>
        /// The transition moves to the given state when the decision is true. Otherwise it goes to
        /// the shared remain state, so the controller waits and asks again on a later frame.
        /// </summary>
        AI_Transition Go(AI_Decision decision, AI_State to) { return new AI_Transition { decision = decision, trueState = to, falseState = remain }; }

        /// <summary>
        /// The callback is optional: passing null just creates the instance with its defaults.
        /// </summary>
        static T Make<T>(Action<T> set) where T : ScriptableObject
        {
            T t = ScriptableObject.CreateInstance<T>();
            set?.Invoke(t);
            return t;
        }

        /// <summary>
        /// A decision that fires once the UI element with the given id has been tapped.
        /// </summary>
        static ButtonTappedAIDecision Tapped(string id) { return Make<ButtonTappedAIDecision>(d => d.id_to_check = id); }

        T Controller<T>(string id, AI_State start, Transform parent = null) where T : ConnectivityAIStateController
        {
            return (T)Controller(typeof(T), id, start, parent);
        }

        /// <summary>
        /// Attaches a controller of a type chosen at runtime to a new GameObject named after its
        /// id, and parents it under the canvas when one is given. The theory rows need this
        /// non-generic form because they pass the controller type as data.
        /// </summary>
        ConnectivityAIStateController Controller(Type type, string id, AI_State start, Transform parent = null)
        {
            GameObject go = new GameObject(id);
            if (parent != null) go.transform.SetParent(parent);
            ConnectivityAIStateController c = (ConnectivityAIStateController)go.AddComponent(type);
            c.ID = id;
            c.startState = start;
            c.remainState = remain;
            // Every controller shares the same nav object, so a route or history entry set by one
            // controller is seen by the next.
            c.navigationState = nav;
            // The audio player gets its own AudioSource and an empty clip container, so states
            // that play sounds find the fields set.
            c.audioplayer = go.AddComponent<COREAudioPlayer>();
            c.audioplayer.myAudioSource = go.AddComponent<AudioSource>();
            c.audioplayer.MyClips = ScriptableObject.CreateInstance<SOAudioClipContainer>();
            return c;
        }

        // A screen: a UI container prefab holding one plain element per id.
        static GameObject Screen(string id, params string[] elements)
        {
            // The prefab starts inactive, and so does each element, so nothing appears until a
            // controller puts the container on screen.
            GameObject prefab = new GameObject(id);
            prefab.SetActive(false);
            RectTransform rt = prefab.AddComponent<RectTransform>();
            UIContainer container = prefab.AddComponent<UIContainer>();
            container.id = id;
            // Each element id becomes a UIInfo whose prefab carries a CoreUIBase. Every element
            // shares the container's single RectTransform, and its key, key2 and key3 start out
            // empty.
            container.list = elements.Select(e =>
            {
                GameObject element = new GameObject(e);
                element.SetActive(false);
                element.AddComponent<CoreUIBase>();
                return new UIInfo { name = e, prefab = element, rt = rt, element = new UIElement.Props { id = e, key = "", key2 = "", key3 = "" } };
            }).ToArray();
            return prefab;
        }

        static CoreUIBase Element(ConnectivityAIStateController c, string id)
        {
            // Looks the element up in the container the controller has on screen right now. First
            // throws if no child has that id, which fails the test when the expected screen is not
            // showing.
            return c.current_container.children.First(e => e.props.id == id);
        }

        // ---- job 1: direct connect, started from Settings' direct-connect path
        [Theory]
        [InlineData("1A2B")]
        [InlineData("0A2B")] // a leading zero digit
        public void DirectConnectConfiguresTheRobotThenFindsItOnItsOwnNetwork(string trooper)
        {
            // The robot is restarted only when the row's number differs from the running robot's
            // number. The new robot reuses the listen ports already wired into ClientService and
            // the discovery setup.
            if (trooper != robot.RobotNumber)
            {
                robot.Stop(); // the same robot's ports, another robot's number
                robot = new RobotDevice(new RobotOptions { RobotNumber = trooper, DiscoveryPort = robot.DiscoveryListenPort, ApPort = robot.ApListenPort, Label = "robot", AppPort = ServerService.AppPort });
                robot.Start();
            }
            // The controllers are parented under a canvas that carries ScreenspaceCanvasService.
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<ScreenspaceCanvasService>();

            // The graphs are built from the end backwards, because a transition needs the state it
            // leads to. The chain runs DirectConnectFromSettings, then DirectConnect step 1, then
            // DCModeA from waiting for an IP through connect and configure, then SearchRobotDC
            // scanning, and finally RobotFirmware, which stays idle.
            Controller<DCSAIController>("DirectConnectFromSettings", State("DCSGotoDirectConnectState"), canvas.transform);
            AI_State toModeA = State("DirectConnectDCModeAState");
            Controller<DirectConnectAIController>("DirectConnect",
                State("DirectConnectStep1State", null, new AI_Action[] { Make<DirectConnectLaunchSettingsAIAction>(null) },
                    Go(Make<DirectConnectWifiSettingsLaunchedAIDecision>(null), toModeA)), canvas.transform);
            // configure has to exist before connect, because connect's success transition leads to
            // it.
            AI_State configure = State("DCModeAConfigureState", null, new AI_Action[] { Make<DCModeAConfigureAIAction>(null) },
                Go(Make<DCModeAConfiguredAIDecision>(null), State("DCModeConfiguredState")));
            AI_State connect = State("DCModeAConnectState", null, new AI_Action[] { Make<DCModeAClientConnectAIAction>(null) },
                Go(Make<DCModeAClientConnectedAIDecision>(null), configure));
            Controller<DCModeAAIController>("DCModeA",
                State("DCModeAWaitForIPState", Go(Make<DCModeAGotIPFromRobotAIDecision>(null), connect)), canvas.transform);
            Controller<SearchRobotDCAIController>("SearchRobotDC",
                State("SearchRobotDCScanState", null, new AI_Action[] { Make<SearchRobotDCBroadcastAction>(null) },
                    Go(Make<SearchRobotDCConnectedAIDecision>(null), State("SearchRobotDCReadyState"))), canvas.transform);
            Controller<RobotFirmwareAIController>("RobotFirmware", State("RobotFirmwareIdleState"), canvas.transform);

            // Setting the path before the scene is created selects the direct-connect route from
            // Settings.
            nav.path = ConnectivityNavigationState.Path.SETTINGS_DIRECT_CONNECT;
            Connectivity_Scene scene = new GameObject("Connectivity").AddComponent<Connectivity_Scene>();
            scene.navigationState = nav;

            // The flow is done once navigation reaches RobotFirmware.
            Assert.True(Run(() => nav.current == "RobotFirmware"));
            // On its access-point side the robot must have seen exactly the commands 10, 500 and
            // 504, in that order.
            Assert.Equal(new ushort[] { 10, 500, 504 }, robot.Received.Where(r => r.Side == "ap").Select(r => r.Command));
            Assert.True(robot.DirectConnectRequested);
            Assert.Equal(trooper, ProfileService.TrooperNumber);
            Assert.False(ClientService.IsConnected);
            // The client link to the access point is closed, and the robot has connected back to
            // the app's server exactly once.
            Assert.Equal(1, ServerService.ConnectionCount);
            Assert.True(ProfileService.DirectConnected);
            Assert.False(NetworkService.Broadcasting);
            // History lists the latest controller first, the reverse of the order the flow ran in.
            Assert.Equal(new[] { "RobotFirmware", "SearchRobotDC", "DCModeA", "DirectConnect", "DirectConnectFromSettings" }, nav.history);
        }

        // ---- job 2: home Wi-Fi credentials, with the phone on the robot's access point
        [Fact]
        public void WifiSelectSendsTheChosenNetworkAndPasswordToTheRobot()
        {
            // Built from the end backwards: connect ends in a state with no transitions, password
            // leads to connect on a CONNECT tap, and the SSID list leads to password on a CONTINUE
            // tap.
            AI_State connect = State("WifiSelectConnectState", null, new AI_Action[] { Make<WifiSelectConnectAIAction>(null) },
                Go(Make<WifiSelectConnectedAIDecision>(null), State("WifiSelectGotoSearchState")));
            AI_State password = State("WifiSelectPasswordState", Screen("WifiSelectPassword", "PASSWORD", "CONNECT"), null, Go(Tapped("CONNECT"), connect));
            AI_State list = State("WifiSelectListState", Screen("WifiSelectSSID", "NETWORK_LIST", "CONTINUE", "REFRESH"),
                new AI_Action[] { Make<WifiSelectNetworkListAIAction>(null), Make<WifiSelectWasSelectedAIAction>(null) }, Go(Tapped("CONTINUE"), password));
            WifiSelectAIController c = Controller<WifiSelectAIController>("WifiSelect",
                State("WifiSelectIntroState", Screen("WifiSelectIntro", "NEXT"), null, Go(Tapped("NEXT"), list)));
            // The phone has to hold the access-point link before the controller starts, because
            // the list and connect actions talk over it.
            ClientService.Connect();
            Assert.True(Run(() => ClientService.IsConnected));

            // A null argument is passed to StartUpAI.
            c.StartUpAI(null);
            Element(c, "NEXT").invoke();
            Assert.True(Run(() => c.netlist_received));
            // The robot's networks arrive newline-joined in the list box's key3. key2 holds the
            // chosen name, set by hand below in place of a pick.
            Assert.Equal("HomeNetwork\nOfficeNetwork\nCoffeeShop", c.listbox.props.key3);
            c.listbox.props.key2 = "CoffeeShop";
            Element(c, "CONTINUE").invoke();
            Assert.True(Run(() => c.currentState == password));
            // The password is kept as typed, space included. The robot's record below shows "pa
            // ss" arrived unchanged.
            Element(c, "PASSWORD").props.key3 = "pa ss";
            Element(c, "CONNECT").invoke();

            // The connect state leads to a dead-end state, and the controller reports done with
            // SearchRobotWifi as the next controller.
            Assert.True(Run(() => c.done));
            Assert.Equal("SearchRobotWifi", c.Next);
            AddedNetwork added = Assert.Single(robot.AddedNetworks);
            Assert.Equal("CoffeeShop", added.Ssid);
            Assert.Equal("pa ss", added.Password);
            Assert.True(nav.adding_network);
            Assert.Equal("CoffeeShop", nav.ssid);
            // Once the robot has taken the credentials, the access-point link is closed.
            Assert.False(ClientService.IsConnected);

            // Run again after that connection: the next network reaches the robot before it is done.
            ClientService.Connect();
            // The same controller object is started a second time over a new link.
            Assert.True(Run(() => ClientService.IsConnected));
            c.StartUpAI(null);
            Element(c, "NEXT").invoke();
            Assert.True(Run(() => c.netlist_received));
            c.listbox.props.key2 = "OfficeNetwork";
            Element(c, "CONTINUE").invoke();
            Assert.True(Run(() => c.currentState == password));
            // The password is not typed again for this run. Only the SSID is checked on the
            // robot's side.
            Element(c, "CONNECT").invoke();
            Assert.True(Run(() => c.done));
            Assert.False(ClientService.IsConnected); // the robot has answered
            // AddedNetworks builds up across runs, so both networks appear in the order they were
            // sent.
            Assert.Equal(new[] { "CoffeeShop", "OfficeNetwork" }, robot.AddedNetworks.Select(n => n.Ssid));
        }

        // The same job through Wifi_Scene: the robot's networks as rows of the WifiList, one picked
        [Fact]
        public void WifiSceneListsTheRobotsNetworksAndSendsThePickedOneWithItsPassword()
        {
            // An EventSystem has to exist before the PointerEventData below is made from
            // EventSystem.current.
            Make<EventSystem>();
            Wifi_Scene scene = Make<Wifi_Scene>();
            scene.ssidField = Make<InputField>("ssid");
            scene.paswordField = Make<InputField>("password");
            GameObject refresh = new GameObject("refresh");
            refresh.AddComponent<SpriteRenderer>();
            scene.refreshButton = refresh.AddComponent<SimpleButton>();
            scene.directConnectButton = Button("direct");
            scene.sendbutton = Ui<SendOrderButton>("send");
            scene.sendbutton.sendOrderText = scene.sendbutton.GetComponent<Text>();
            // WifiList makes one row from its prefab for each network. The prefab's Button is
            // wired to list.Select, as a scene prefab would hold it.
            WifiList list = Make<WifiList>("WifiList");
            list.scene = scene.gameObject;
            list.prefab = Ui<Text>("row").gameObject;
            list.prefab.transform.SetParent(list.transform);
            list.prefab.AddComponent<Button>().onClick.AddListener(list.Select);
            ClientService.Connect();
            Assert.True(Run(() => ClientService.IsConnected));

            // The prefab is a child of the list, so it is counted too. That makes three buttons
            // the prefab plus the rows, or the rows alone if the list removes or reuses the
            // prefab.
            Assert.True(Run(() => list.GetComponentsInChildren<Button>().Length == 3));
            Assert.Equal(new[] { "HomeNetwork", "OfficeNetwork", "CoffeeShop" }, list.GetComponentsInChildren<Text>().Select(t => t.text));
            PointerEventData tap = new PointerEventData(EventSystem.current);
            // Index 2 is the third text, CoffeeShop, by the order asserted just above.
            Button row = list.GetComponentsInChildren<Button>()[2];
            // A pointer-down before the click copies the press sequence a real tap produces.
            row.OnPointerDown(tap);
            row.OnPointerClick(tap);
            scene.paswordField.text = "pa ss";
            // One frame passes between typing the password and pressing send, so the scene can
            // pick up the field's new text.
            FrameLoop.Step();
            scene.sendbutton.tapped();

            // The send ends with the scene switching to "search".
            Assert.True(Run(() => ActiveScene == "search"));
            AddedNetwork added = Assert.Single(robot.AddedNetworks);
            Assert.Equal("CoffeeShop", added.Ssid);
            Assert.Equal("pa ss", added.Password);
        }

        // ---- job 3: finding the robot on the home network
        [Fact]
        public void SearchRobotWifiFindsTheRobotAndKeepsItsSavedNetworks()
        {
            // The home network here is told apart from the robot's access point by the local
            // address.
            ClientService.local_address = "127.0.0.2"; // the phone is not on the robot's access point
            ProfileService.TrooperNumber = "1A2B";
            // adding_network is set as if the Wi-Fi selection step had just run. The flow has to
            // clear it.
            nav.adding_network = true;
            // Once the robot is found, this state switches broadcasting off and waits on the
            // connection. Its next state has no transitions and ends the flow.
            AI_State connected = State("SearchRobotWifiConnectedState", null, new AI_Action[] { Make<SearchRobotWifiBroadcastOffAIAction>(null) },
                Go(Make<SearchRobotWifiConnectWaitAIDecision>(null), State("SearchRobotWifiGotoFirmwareCheck")));
            SearchRobotWifiAIController c = Controller<SearchRobotWifiAIController>("SearchRobotWifi",
                State("SearchRobotWifiScanState", Screen("SearchRobotWifiScan", "CONNECTING"), new AI_Action[] { Make<SearchRobotWifiBroadcastAIAction>(null) },
                    Go(Make<SearchRobotWifiConnectedAIDecision>(null), connected),
                    Go(Make<SearchRobotWifiTimeoutAIDecision>(null), State("SearchRobotWifiTroubleshootState"))));

            c.StartUpAI(null);
            // has503Networks shows that the robot's saved-network reply has arrived.
            Assert.True(Run(() => c.has503Networks));
            // One more frame lets the connected state's broadcast-off action run before the
            // assertion.
            FrameLoop.Step();
            Assert.False(NetworkService.Broadcasting);
            Assert.Equal(new[] { "HomeNetwork", "OfficeNetwork" }, ProfileService.Networks);
            Assert.True(Run(() => c.done));
            Assert.Equal("RobotFirmware", c.Next);
            Assert.False(nav.adding_network);
            Assert.False(ProfileService.DirectConnected);
            // The discovery broadcast carries the stored trooper number as the JSON field "robot".
            Assert.Contains("\"robot\":\"1A2B\"", robot.LastBroadcast);
        }

        /// <summary>
        /// Always adds a Text. If T is Text, that component is returned. Otherwise T is added
        /// beside it, so Localize and GlobalTickerText sit on an object that also has a Text.
        /// </summary>
        static T Ui<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.AddComponent<Text>();
            return typeof(T) == typeof(Text) ? go.GetComponent<T>() : go.AddComponent<T>();
        }

        [Fact]
        public void SearchSceneFindsTheRobotReadsItsNetworksAndVersionThenPollsItsSensors()
        {
            Search_Scene scene = SearchScene("1A2B");

            // The sensor command 4000 is the last to arrive. Waiting for it means the commands
            // before it have been received too.
            Assert.True(Run(() => robot.Received.Any(r => r.Command == 4000)));
            // Distinct keeps the order of first arrival, so this checks that the app side began
            // with 503, then 510, and only then polled 4000.
            Assert.Equal(new ushort[] { 503, 510, 4000 }, robot.Received.Where(r => r.Side == "app").Select(r => r.Command).Distinct());
            Assert.Equal(new[] { "HomeNetwork", "OfficeNetwork" }, ProfileService.Networks);
            // A new GameObject starts out active, so the canvas is inactive here only because the
            // scene switched it off.
            Assert.False(scene.needsUpdateCanvas.activeSelf);
        }

        // Search_Scene on the home network, looking for the stored trooper number.
        Search_Scene SearchScene(string trooper)
        {
            // Search_Scene looks over the home network: the local address is off the access point,
            // and the trooper number is the one it searches for.
            ClientService.local_address = "127.0.0.2";
            ProfileService.TrooperNumber = trooper;
            Make<ActionService>();
            Search_Scene scene = new GameObject("Search_Scene").AddComponent<Search_Scene>();
            scene.searchtext = Ui<Text>("searchtext");
            scene.searchTextLocal = scene.searchtext.gameObject.AddComponent<Localize>();
            scene.secondConnectText = Ui<Localize>("secondConnectText");
            scene.emailText = Ui<Text>("email");
            scene.trooperText = Ui<Text>("trooper");
            scene.networkText = Ui<Text>("network");
            // Every text field the scene writes to is filled in before the caller's first frame.
            scene.needsUpdateCanvas = new GameObject("needsUpdateCanvas");
            return scene;
        }

        // ---- job 4: registration routing by the stored profile and the phone's network
        [Theory]
        [InlineData("", false, false, "SetupRobot", ConnectivityNavigationState.Path.SETUP)]
        [InlineData("1A2B", false, false, "SearchRobotWifi", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData("1A2B", true, true, "SearchRobotDC", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData("1A2B", true, false, "DirectConnect", ConnectivityNavigationState.Path.DIRECT)]
        public void RegistrationRoutesByStoredTrooperNumberAndLastConnection(string trooper, bool directLastTime, bool onRobotAp, string next, ConnectivityNavigationState.Path path)
        {
            // The profile is read from PlayerPrefs, since the cloud is kept offline.
            Make<ActionService>();
            // The bool goes in through string concatenation, so true is written as "True" and
            // false as "False".
            PlayerPrefs.SetString("playerProfile", "{\"trooper_number\":\"" + trooper + "\",\"settings\":{\"direct_connected_last_time\":\"" + directLastTime + "\"}}");
            // By default the phone stays on the robot's access point, at 127.0.0.1.
            if (!onRobotAp) ClientService.local_address = "127.0.0.2";
            AI_State hasRobot = State("RegistrationHasRobotState", Go(Make<RegistrationWaitAIDecision>(null), State("RegistrationHasRobotGotoDirectConnectState")));
            // The check state holds three transitions in this order: not registered goes to
            // SetupRobot, registered goes to the Wi-Fi search, and registered with a direct
            // connect last time goes to the hasRobot wait. The rows expect only one branch to lead
            // anywhere in each case.
            AI_State check = State("RegistrationCheckState",
                Go(Make<RegistrationNotRegisteredAIDecision>(null), State("RegistrationSetupRobotState")),
                Go(Make<RegistrationIsRegisteredAIDecision>(null), State("RegistrationHasRobotGotoWifiState")),
                Go(Make<RegistrationIsRegisteredLasttimeDCAIDecision>(null), hasRobot));
            RegistrationAIController c = Controller<RegistrationAIController>("Registration",
                State("RegistrationLoadState", null, new AI_Action[] { Make<RegistrationProfileLoadAIAction>(null) },
                    Go(Make<RegistrationProfileLoadedDecision>(null), check)));

            c.StartUpAI(null);
            // The flow has a 10 s real-time limit. After that, Next and nav.path show both the
            // branch that was taken and the route it set.
            Assert.True(Run(() => c.done, 10f));
            Assert.Equal(next, c.Next);
            Assert.Equal(path, nav.path);
        }

        // ---- job 5: robot firmware
        static readonly string[] Modules = { "wifi", "m4", "motor", "keyword", "audio", "action" };
        /// <summary>
        /// Matches Modules by index. The position in these arrays is also the module type number,
        /// so "audio" at index 4 has the prefix "audio_" and type 4.
        /// </summary>
        static readonly string[] Prefixes = { "wifi_", "m4_", "mc_", "kw_", "audio_", "ac_" };

        // A newer audio file (version 4, the robot has 3) in the persistent-data folder.
        byte[] AudioFile(string folder)
        {
            // Seed 4 makes the 10000 bytes the same on every run, so the uploaded data can be
            // compared byte for byte.
            byte[] file = new byte[10000];
            new System.Random(4).NextBytes(file);
            System.IO.Directory.CreateDirectory(folder);
            // The file name is prefix plus version, "audio_" plus 4.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "audio_4.bin"), file);
            return file;
        }

        /// <summary>
        /// The robot connects to the app's own server over loopback, and the test waits until
        /// ServerService counts the connection.
        /// </summary>
        void RobotConnected()
        {
            Assert.True(robot.ConnectToApp("127.0.0.1"));
            Assert.True(Run(() => ServerService.ConnectionCount > 0));
        }

        /// <summary>
        /// Checks that exactly one file reached the robot, with type 4 and version 4, in three
        /// blocks, with a matching MD5 and the same bytes, and that the robot saw the finishing
        /// step once.
        /// </summary>
        void AssertUploaded(byte[] file)
        {
            FirmwareFile got = Assert.Single(robot.FirmwareFiles);
            Assert.Equal(4, got.Type);
            Assert.Equal(4, got.Version);
            Assert.Equal(3, got.BlocksReceived);
            Assert.True(got.Md5Matched);
            Assert.Equal(file, got.Data);
            // WaitFor looks for command 519 on the app side.
            Assert.NotNull(robot.WaitFor(519, side: "app")); // the app goes on as soon as it has sent it
            Assert.Equal(1, robot.FirmwareDoneCount);
        }

        [Fact]
        public void RobotFirmwareUploadsTheNewerFileInBlocksThenFinishes()
        {
            // The robot's own version bytes, read before the cloud list is built, so that only
            // audio differs.
            byte[] file = AudioFile(DataPath);
            byte[] robotVersions = robot.VersionBytes;
            CloudFirmwareModules cloud = Make<CloudFirmwareModules>(m => m.modules = Modules.Select((n, i) => Make<FirmwareModule>(f =>
            {
                // Each module's version is copied from the robot's version at the same index, with
                // 1 added for audio only. For example, robotVersions[4] of 3 gives a listed audio
                // version of 4, which matches the audio_4.bin file written above.
                f.cloud_name = n; f.prefix = Prefixes[i]; f.type = i; f.install_loc_key = n; f.version = robotVersions[i] + (n == "audio" ? 1 : 0);
            })).ToArray());
            // Builds a fresh firmware graph on each call and runs it until the scene switches to
            // "consolefound".
            void Check()
            {
                // need starts with no transitions, because install leads back to it. Its two exits
                // are set once install and finalize exist.
                AI_State need = State("RobotFirmwareNeedState", null, new AI_Action[] { Make<RobotFirmwareNeededAIAction>(null) });
                AI_State install = State("RobotFirmwareInstallState", Screen("RobotFirmwareInstall", "METER"), new AI_Action[] { Make<RobotFirmwareInstallAIAction>(null) },
                    Go(Make<RobotFirmwareInstallCompletedAAIDecision>(null), need));
                AI_State finalize = State("RobotFirmwareFinalize1State", null, new AI_Action[] { Make<RobotFirmwareFinalizeAIAction>(null), Make<RobotFirmwareWaitAIAction>(null) },
                    Go(Make<RobotFirmwareWaitDoneAIDecision>(null), State("RobotFirmwareDeployState", Screen("RobotFirmwareDeploy", "COUNTDOWN"), null)));
                // need goes to install while some module still needs an update, and to finalize
                // once all are done. Install returns to need after each file.
                need.transitions = new[] { Go(Make<RobotFirmwareNeededAIDecision>(null), install), Go(Make<RobotFirmwareInstallAllCompletedAIDecision>(null), finalize) };
                RobotFirmwareAIController c = Controller<RobotFirmwareAIController>("RobotFirmware",
                    State("RobotFirmwareCheckState", null, new AI_Action[] { Make<RobotFirmwareCheckAIAction>(null) },
                        Go(Make<RobotFirmwareWaitForVersionAIDecision>(null), need)));
                c.cloud = cloud;
                c.StartUpAI(null);
                Assert.True(Run(() => ActiveScene == "consolefound"));
            }
            RobotConnected();

            Check();
            AssertUploaded(file);
            // After the upload, the cloud model still records the robot's version as 3, as read
            // before the upload.
            Assert.Equal(3, cloud.moduleByName("audio").robot_version);

            // The robot comes back (the app closed the link) on the new version: the next check uploads nothing and goes on.
            UnityEngine.SceneManagement.SceneManager.LoadScene("connectivity");
            FrameLoop.Step();
            RobotConnected();
            // On the second check the robot reports audio 4, so nothing is uploaded and the count
            // of received files stays at one.
            Check();
            Assert.Single(robot.FirmwareFiles);
            Assert.Equal(4, cloud.moduleByName("audio").robot_version);
        }

        // The firmware screen with a meter for each module, as its scene holds them
        static Firmware_Scene FirmwareScene()
        {
            // Makes one DownloadMeter per module, in Modules order, each with every sprite, text
            // and button object the meter writes to.
            Firmware_Scene scene = new GameObject("Firmware_Scene").AddComponent<Firmware_Scene>();
            scene.doneCanvas = new GameObject("doneCanvas");
            scene.helpText = Ui<Localize>("help");
            scene.meters = Modules.Select(n =>
            {
                DownloadMeter m = new GameObject(n).AddComponent<DownloadMeter>();
                m.pip = new GameObject("pip");
                m.pip.AddComponent<SpriteRenderer>();
                m.pipBackground = new GameObject("pipBackground");
                m.pipBackground.AddComponent<SpriteRenderer>();
                m.title = Ui<Text>("title");
                m.title_info = Ui<Text>("title_info");
                m.ok = new GameObject("ok");
                m.cancel = new GameObject("cancel");
                m.upArrow = new GameObject("upArrow");
                return m;
            }).ToArray();
            return scene;
        }

        [Fact]
        public void FirmwareSceneDownloadsTheNewerFileFromTheCloudAndUploadsIt()
        {
            // This test fetches the file from the local CloudServer rather than from the data
            // folder.
            ClientService.local_address = "127.0.0.2"; // on the home network, so the cloud is asked
            string folder = System.IO.Path.Combine(DataPath, "cloud");
            byte[] file = AudioFile(folder);
            // The server is given port 0 and serves the folder. Its list URL is read back after
            // Start.
            using (CloudStandIn.CloudServer server = new CloudStandIn.CloudServer(0, folder))
            {
                server.Start();
                CloudService.CSSettings.FirmwareListUrl = server.FirmwareListUrl;
                Firmware_Scene scene = FirmwareScene();
                RobotConnected();

                Assert.True(Run(() => scene.doneCanvas.activeSelf));
                AssertUploaded(file);
                // The downloaded file is also written to the data folder under its versioned name.
                Assert.Equal(file, System.IO.File.ReadAllBytes(System.IO.Path.Combine(DataPath, "audio_4.bin")));
                Assert.True(ProfileService.JustDidUpdate);
            }
        }

        [Fact]
        public void FirmwareSceneSkipsAListedFileTheCloudCannotServeAndUploadsTheRest()
        {
            ClientService.local_address = "127.0.0.2"; // on the home network, so the cloud is asked
            string folder = System.IO.Path.Combine(DataPath, "cloud");
            byte[] file = AudioFile(folder);
            string gone = System.IO.Path.Combine(folder, "kw_6.bin"); // newer than the robot's keyword version 5
            // The robot's keyword version is 5, so kw_6.bin is listed as an update for it.
            System.IO.File.WriteAllBytes(gone, new byte[100]);
            using (CloudStandIn.CloudServer server = new CloudStandIn.CloudServer(0, folder))
            {
                // The cloud lists the file, then no longer has it: its download gets a 404.
                server.RequestServed += line => { if (line.StartsWith("GET /Firmware/LatestVersion")) System.IO.File.Delete(gone); };
                // RequestServed fires on each served line. Deleting the file when the list is
                // served means the later download finds nothing.
                server.Start();
                CloudService.CSSettings.FirmwareListUrl = server.FirmwareListUrl;
                Firmware_Scene scene = FirmwareScene();
                RobotConnected();

                Assert.True(Run(() => scene.doneCanvas.activeSelf));
                // The request log records the 404 for the missing keyword file, yet the audio
                // upload still completes.
                Assert.Contains(server.RequestLog, l => l.StartsWith("GET /Firmware/kw_6.bin -> 404"));
                AssertUploaded(file);
            }
        }

        // ---- scene buttons, wired as their prefabs hold them
        static GlobalButton Button(string name)
        {
            // A GlobalButton gets an icon SpriteRenderer and a separate button object, the two
            // parts it uses.
            GlobalButton b = new GameObject(name).AddComponent<GlobalButton>();
            b.icon = new GameObject("icon").AddComponent<SpriteRenderer>();
            b.button = new GameObject("button");
            return b;
        }

        // ---- job 6: settings
        [Fact]
        public void SettingsShowsTheRobotVolumeSetsItAndSwitchesMusicAndSfx()
        {
            // The robot has to be connected to the app's server before the settings scene starts,
            // so the scene can read the robot's volume.
            RobotConnected();
            Settings_Scene scene = new GameObject("Settings_Scene").AddComponent<Settings_Scene>();
            scene.signOutButton = Long("signOut");
            scene.resetButton = Long("reset");
            scene.firmwareButton = Long("firmware");
            scene.langButton = Long("lang");
            scene.robotButton = Long("robot");
            scene.directButton = Long("direct");
            scene.backButton = Button("back");
            scene.accountEmail = Ui<Text>("email");
            scene.activeRobotText = Ui<Text>("robot");
            scene.music = Switch("music");
            scene.sfx = Switch("sfx");
            scene.robotVolumeSlider = new GameObject("volume").AddComponent<Slider>();
            // The slider runs from 0 to 10. The robot starts at a volume of 7, read into the
            // slider below.
            scene.robotVolumeSlider.maxValue = 10;
            scene.navigationState = nav;

            Assert.True(Run(() => scene.robotVolumeSlider.value == 7));
            scene.robotVolumeBegin();
            // Between the begin and end handlers the slider is moved to 3.6. The robot receives
            // 4002 and reports a volume of 3.
            scene.robotVolumeSlider.value = 3.6f;
            scene.robotVolumeEnd();
            Assert.NotNull(robot.WaitFor(4002));
            Assert.Equal(3, robot.Volume);

            // The first tap on each switch turns it off: the profile flag goes false and the
            // matching SoundService volume drops to 0. A second tap on music turns it back to 1.
            scene.music.tapped();
            scene.sfx.tapped();
            Assert.False(ProfileService.Music);
            Assert.Equal(0f, SoundService.MusicVolume);
            Assert.False(ProfileService.Sfx);
            Assert.Equal(0f, SoundService.SfxVolume);
            scene.music.tapped();
            Assert.True(ProfileService.Music);
            Assert.Equal(1f, SoundService.MusicVolume);
        }

        // ---- job 8: the video stream and the sensors
        [Fact]
        public void VideoServiceReassemblesTheStreamAndReadsTheSensors()
        {
            RobotConnected();
            List<byte[]> frames = new List<byte[]>();
            // Each decoded texture yields only its first 6000 raw bytes. That is enough to reach
            // every index checked below.
            VideoService.Stream(t => frames.Add(t.GetRawTextureData().Take(6000).ToArray()));
            RobotDeviceCommand.VideoStreamOn();
            VideoService.EnableSensorData();

            // The wait ends once 10 frames have arrived and the sensor request 4000 has gone out.
            Assert.True(Run(() => frames.Count == 10 && robot.Received.Any(r => r.Command == 4000)));
            Assert.True(robot.VideoOn);
            for (int id = 0; id < 10; id++)
            {
                Assert.Equal(0x65, frames[id][4]);
                // The expected bytes wrap to 8 bits. For frame 0, (byte)5999 is 111 and (byte)4000
                // is 160, and each later frame id adds 1 to both.
                Assert.Equal((byte)(5999 + id), frames[id][5999]);
                Assert.Equal((byte)(4000 + id), frames[id][4000]);
            }
            // Waits up to 5 s for a non-zero voltage but ignores the result. The exact sensor
            // values are asserted right after.
            Run(() => VideoService.Sensors().voltage != 0, 5f);
            VideoService.SensorData sensors = VideoService.Sensors();
            Assert.Equal(200, sensors.voltage);
            Assert.Equal(-55, sensors.rssi);
            Assert.Equal(1000, sensors.az);
            Assert.Equal(100, sensors.motor_up_down);
            Assert.False(sensors.walking);

            // Switching the stream off is checked from the robot's side.
            RobotDeviceCommand.VideoStreamOff();
            Assert.True(Run(() => !robot.VideoOn));
        }

        // ---- job 7: set-up and trouble help flows
        [Theory]
        [InlineData(typeof(SetupRobotAIController), "SetupRobotSilentState", "PowerOn", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData(typeof(SetupRobotAIController), "SetupRobotSpeakingState", "DirectConnect", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData(typeof(PowerOnAIController), "PowerOnCompletedState", "DirectConnect", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData(typeof(TroubleAIController), "TroubleGotoDirectConnectState", "DirectConnect", ConnectivityNavigationState.Path.WIFI)]
        [InlineData(typeof(TroubleAIController), "TroubleGotoDirectConnectForRealState", "DirectConnect", ConnectivityNavigationState.Path.DIRECT)]
        [InlineData(typeof(TroubleAIController), "TroubleWaitGotoSearchRobot", "SearchRobotWifi", ConnectivityNavigationState.Path.NOT_SET)]
        [InlineData(typeof(RobotOptionsAIController), "RobotOptionsSetupRobotState", "SetupRobot", ConnectivityNavigationState.Path.NOT_SET)]
        public void HelpFlowsGoWhereTheirStatesSay(Type controller, string state, string next, ConnectivityNavigationState.Path path)
        {
            // Each row goes straight from a help screen to the named state on a GO tap. That state
            // has no transitions, so the controller's own handling of it decides Next and
            // nav.path.
            ConnectivityAIStateController c = Controller(controller, controller.Name,
                State("HelpState", Screen("Help", "GO"), null, Go(Tapped("GO"), State(state))));
            c.StartUpAI(null);
            Element(c, "GO").invoke();

            Assert.True(Run(() => c.done, 5f));
            Assert.Equal(next, c.Next);
            Assert.Equal(path, nav.path);
        }

        [Fact]
        public void ConsoleConnectedJoinsTheRobotsAccessPointAndSetsItToDirectConnect()
        {
            // The record of opened Android settings screens is cleared, so the assertion below
            // sees only this test's calls.
            DeadMosquito.AndroidGoodies.AGSettings.openedScreens.Clear();
            ConsoleConnected_Scene scene = new GameObject("ConsoleConnected_Scene").AddComponent<ConsoleConnected_Scene>();
            scene.connectButton = Button("connect");
            scene.title = Ui<GlobalTickerText>("title");
            scene.c1 = Ui<GlobalTickerText>("c1");
            scene.c2 = Ui<GlobalTickerText>("c2");
            scene.c3 = Ui<GlobalTickerText>("c3");

            // The scene connects to the robot's access point by itself and opens the Wi-Fi
            // settings screen.
            Assert.True(Run(() => ClientService.IsConnected));
            Assert.Contains("android.settings.WIFI_SETTINGS", DeadMosquito.AndroidGoodies.AGSettings.openedScreens);
            // 2.1 simulated seconds pass before the connect button is tapped.
            FrameLoop.Run(2.1f);
            scene.connectButton.tapped();

            Assert.True(Run(() => ActiveScene == "search"));
            // The scene sends the same three access-point commands as the direct-connect job, then
            // reads the robot's number into the profile.
            Assert.Equal(new ushort[] { 10, 500, 504 }, robot.Received.Where(r => r.Side == "ap").Select(r => r.Command));
            Assert.Equal("1A2B", ProfileService.TrooperNumber);
            Assert.False(ClientService.IsConnected);
            // The link to the access point is closed, and discovery broadcasting is left running
            // for the search scene that follows.
            Assert.True(NetworkService.Broadcasting);
        }

        // ---- the rules the jobs rest on
        [Fact]
        public void ServerServiceCallbackCancelledTwiceLeavesTheOthersListening()
        {
            // Two callbacks are registered with the same arguments, and only the first is
            // cancelled. The second must still receive the robot's hello.
            ServerService.Callback cancelled = ServerService.Receive(2, string.Empty, c => { });
            byte[] hello = null;
            ServerService.Receive(2, string.Empty, c => hello = c.buffer);
            List<string> exceptions = new List<string>();
            Application.LogCallback logged = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            Application.logMessageReceived += logged;
            // Cancelling the same callback twice must not log an exception. Exceptions are caught
            // through the log hook while the next frame runs.
            ServerService.Cancel(cancelled);
            ServerService.Cancel(cancelled);
            FrameLoop.Step();
            Application.logMessageReceived -= logged;

            Assert.Empty(exceptions);
            RobotConnected();
            Assert.True(Run(() => hello != null));
            // The two bytes after the first six of the received buffer must be 0x1A and 0x2B.
            Assert.Equal(new byte[] { 0x1A, 0x2B }, hello.Skip(6).Take(2));
        }

        [Theory]
        [InlineData("127.0.0.1", true, true)]
        [InlineData("127.0.0.2", true, false)]  // the phone is not on the robot's access point
        [InlineData("127.0.0.1", false, false)] // nothing answers there
        public void ClientServiceConnectsOnlyFromTheRobotsAccessPoint(string phone, bool robotThere, bool connects)
        {
            AndroidJavaObject.wifiAddress = phone;
            // Stopping the robot leaves nothing listening on its access-point port.
            if (!robotThere) robot.Stop();
            bool? result = null;
            ClientService.Connect(r => result = r);

            // The callback is reported on some frame within 5 s, both when it succeeds and when it
            // fails.
            Assert.True(Run(() => result.HasValue, 5f));
            Assert.Equal(connects, result.Value);
            Assert.Equal(connects, ClientService.IsConnected);
        }

        [Theory]
        [InlineData("127.0.0.1", 31f, true, false)]
        [InlineData("127.0.0.2", 31f, false, true)]
        [InlineData("127.0.0.2", 29f, false, false)]
        public void SearchRobotDCTellsTheRobotsAccessPointFromTheHomeNetwork(string phone, float timer, bool onAccessPoint, bool noAccessPoint)
        {
            AndroidJavaObject.wifiAddress = phone;
            SearchRobotDCAIController c = Controller<SearchRobotDCAIController>("SearchRobotDC", State("SearchRobotDCScanState"));
            // The timer stands in for the time spent searching. With the phone off the access
            // point, 31 reads as "no access point" and 29 does not, so the limit falls between
            // those two values.
            c.timer = timer;
            Assert.Equal(onAccessPoint, Make<SearchRobotDCFailedLastCheckorAPAIDecision>(null).Decide(c));
            Assert.Equal(noAccessPoint, Make<SearchRobotDCNOAPAIDecision>(null).Decide(c));
            // DCModeA's "got IP" decision follows the same access-point test as the failed-check
            // decision.
            Assert.Equal(onAccessPoint, Make<DCModeAGotIPFromRobotAIDecision>(null).Decide(Controller<DCModeAAIController>("DCModeA", State("DCModeAWaitForIPState"))));
        }

        [Theory]
        [InlineData(false, "Trouble")]
        [InlineData(true, "DirectConnect")]
        public void SearchRobotWifiGivesUpAfterItsTimeout(bool addingNetwork, string next)
        {
            // The phone is on the home network, but the stored number matches no robot, so the
            // search can only time out.
            ClientService.local_address = "127.0.0.2";
            ProfileService.TrooperNumber = "0BAD"; // not this robot
            nav.adding_network = addingNetwork;
            SearchRobotWifiAIController c = Controller<SearchRobotWifiAIController>("SearchRobotWifi",
                State("SearchRobotWifiScanState", Screen("SearchRobotWifiScan", "CONNECTING"), new AI_Action[] { Make<SearchRobotWifiBroadcastAIAction>(null) },
                    Go(Make<SearchRobotWifiConnectedAIDecision>(null), State("SearchRobotWifiConnectedState")),
                    Go(Make<SearchRobotWifiTimeoutAIDecision>(null), State("SearchRobotWifiTroubleshootState")),
                    Go(Make<SearchRobotWiiTimeoutAddNetworkAIDecision>(null), State("SearchRobotWifiTroubleshootAddNetworkState"))));

            // A false adding_network leads to Trouble, and a true one leads to DirectConnect.
            // Either way the flag is cleared and broadcasting stops.
            c.StartUpAI(null);
            Assert.True(Run(() => c.done));
            Assert.Equal(next, c.Next);
            // The robot heard the broadcasts but never connected, because the number did not
            // match.
            Assert.True(robot.BroadcastsHeard > 0);
            Assert.False(robot.IsConnected);
            Assert.False(NetworkService.Broadcasting);
            Assert.False(nav.adding_network);
        }

        [Theory]
        [InlineData("0BAD", "connectfailed")] // no robot answers
        [InlineData("1A2B", "update")]        // the robot's m4 firmware is too old
        public void SearchSceneSendsAMissingOrOutdatedRobotOn(string trooper, string outcome)
        {
            // Six version bytes in Modules order. The m4 entry, 29, is the one the row comment
            // calls too old.
            robot.VersionBytes = new byte[] { 24, 29, 26, 5, 3, 9 };
            Search_Scene scene = SearchScene(trooper);
            scene.needsUpdateButton = Long("needsUpdate");
            scene.needsUpdateCanvas.SetActive(false);
            // Reports whichever outcome shows first: the connectfailed scene, or the update canvas
            // turned on.
            Func<string> seen = () => ActiveScene == "connectfailed" ? "connectfailed" : scene.needsUpdateCanvas.activeSelf ? "update" : null;

            // Allows 40 s, so the search can run out its time when no robot answers.
            Assert.True(Run(() => seen() != null, 40f));
            Assert.Equal(outcome, seen());
            // Command 510 goes out only after the robot is found. It is therefore seen in the
            // update row and not in the connectfailed row.
            Assert.Equal(outcome == "update", robot.Received.Any(r => r.Command == 510));
        }
    }
}
