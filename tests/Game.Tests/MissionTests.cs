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
            // The object starts inactive so that AddComponent does not run Awake or OnEnable until
            // setup has filled the fields.
            go.SetActive(false);
            // The parent is set while the object is inactive, and worldPositionStays is false so
            // the object keeps a zero local transform under the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            T c = Add<T>(go, setup);
            // Activating the object here wakes the component with its fields already set. Under an
            // inactive parent it wakes only when that parent activates.
            go.SetActive(true);
            return c;
        }

        // A component set up before it wakes (on a live object it wakes after setup).
        protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            // The object is toggled only when it is really live. On an inactive object the new
            // component simply waits for the object to activate.
            bool wake = go.activeSelf && go.activeInHierarchy;
            if (wake) go.SetActive(false);
            T c = go.AddComponent<T>();
            if (setup != null) setup(c);
            if (wake) go.SetActive(true);
            return c;
        }

        // The named reference fields pointed at new children holding what their types ask for.
        protected static void Wire(Component c, params string[] fields)
        {
            foreach (string name in fields)
            {
                // FieldOf finds the field by the given name. The child created next has the same
                // name as the field, so each wired field shows up as a like-named child.
                FieldInfo f = FieldOf(c, name);
                Type ft = f.FieldType;
                GameObject child = Child(c, name);
                // GameObject fields get the child itself and Transform fields get its transform.
                // Any other field type gets a new component of that type added to the child.
                if (ft == typeof(GameObject)) f.SetValue(c, child);
                else if (ft == typeof(Transform)) f.SetValue(c, child.transform);
                else
                {
                    // Fields declared as the base Renderer or Collider get a concrete MeshRenderer
                    // or BoxCollider, so AddComponent has a type it can create.
                    if (ft == typeof(Renderer)) ft = typeof(MeshRenderer);
                    if (ft == typeof(Collider)) ft = typeof(BoxCollider);
                    f.SetValue(c, child.AddComponent(ft));
                }
            }
        }

        // A prefab asset, outside the scene until instantiated; the code that loads it by path
        // gets this one.
        protected static GameObject Prefab(string path)
        {
            // Callers add components to this returned asset, so whatever later loads or
            // instantiates the same path finds them already in place.
            return Resources.Load<GameObject>(path);
        }

        /// <summary>
        /// Forwards to the Component overload through the object's transform.
        /// </summary>
        protected static GameObject Child(GameObject parent, string name, bool active = true) { return Child(parent.transform, name, active); }

        protected static GameObject Child(Component parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            // The child is parented before its active flag is set. With active false, callers can
            // add components that wake only when they activate it, as Phasma and Tactical do with
            // their icons.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        // The services the first scene leaves awake.
        protected static void Services()
        {
            // RobotDeviceCommand is made before the other scene services that SceneServices brings
            // up.
            Make<RobotDeviceCommand>();
            SceneServices();
        }

        protected static PhasmaHelp Phasma()
        {
            return Build<PhasmaHelp>("PhasmaHelp", p =>
            {
                // Every named field gets a child of the type it asks for, through Wire.
                Wire(p, "window", "field", "Wtext", "firstOrderLogo1", "firstOrderLogo2", "phasmaImage");
                // The button is a child of the still-inactive PhasmaHelp object, so it does not
                // wake until PhasmaHelp itself activates at the end of Build.
                p.continueButton = Build<GlobalButton>("continue", b =>
                {
                    b.ticker = Child(b, "ticker").AddComponent<GlobalTickerText>();
                    b.ticker_ab = Child(b, "ticker_ab").AddComponent<GlobalTickerText>();
                    // The icon stays inactive while its collider and GlobalButtonIcon are added.
                    // The SpriteRenderer is added only after the icon is activated.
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

        // ---- The tactical grid scene.
        protected ZalleRia.ServerService Server;
        /// <summary>
        /// Stays null unless RobotServer was asked to connect, so Dispose checks it first.
        /// </summary>
        protected RobotStandIn.RobotDevice Robot;
        protected PersistentLevelData Level;
        protected TileGridManager Grid;
        protected TileGridInputHandler Walker;
        protected MicroActionController Mac;
        protected ContextualMenuBilngcontroller Menu;
        protected TrooperLook Look;
        protected GameObject InsetCam;

        // The app's robot server on a free port, with the robot stand-in connected when asked.
        protected void RobotServer(bool connect)
        {
            ZalleRia.ServerService.AppPort = FreePort();
            Server = Make<ZalleRia.ServerService>();
            Server.init();
            if (!connect) return;
            Robot = new RobotStandIn.RobotDevice(new RobotStandIn.RobotOptions { AppPort = ZalleRia.ServerService.AppPort, DiscoveryPort = -1, ApPort = -1, StepMs = 30 });
            Robot.Start();
            // ConnectToApp must succeed on the robot's side first. The app's connection count is
            // then polled for up to 5 s of frames.
            Assert.True(Robot.ConnectToApp());
            Assert.True(FrameLoop.RunUntil(() => ZalleRia.ServerService.ConnectionCount > 0, 5f, true));
        }

        // Frames of 50 ms simulated that wait 5 ms each, so the robot's replies keep pace with a
        // clock that runs ten times faster than its own.
        protected static bool Drive(Func<bool> condition, float seconds)
        {
            // The deadline is measured in real time, so seconds limits wall-clock time, not
            // simulated time. The condition is checked before every step, so it returns true at
            // once if the condition already holds.
            float end = Time.realtimeSinceStartup + seconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end) return false;
                // Each pass sleeps 5 ms and steps 0.05 s. Leaving aside the time each step takes,
                // a 60 s limit allows up to about 12000 passes, or about 600 simulated seconds.
                System.Threading.Thread.Sleep(5);
                FrameLoop.Step(0.05f);
            }
            return true;
        }

        // The app's connections and its listener close with its server object.
        public override void Dispose()
        {
            if (Robot != null) Robot.Dispose();
            base.Dispose();
        }

        protected static TacticalButton Tactical(string name)
        {
            return Build<TacticalButton>(name, b =>
            {
                // The collider sits on the button's root. The three wired children are added
                // beside it.
                b.gameObject.AddComponent<BoxCollider>();
                Wire(b, "buttonBack", "buttonGlow", "buttonPulse");
                // The icon keeps its SpriteRenderer before TacticalButtonIcon is added, and both
                // are in place before the icon activates.
                GameObject icon = Child(b, "icon", false);
                icon.AddComponent<SpriteRenderer>();
                b.buttonIcon = icon.AddComponent<TacticalButtonIcon>();
                icon.SetActive(true);
            });
        }

        // An objective or ambient tile, at the path the world's tile set names.
        protected static ObjectiveInfo TilePrefab(string path, Action<ObjectiveInfo> setup)
        {
            GameObject tile = Prefab(path);
            // An ObjectiveInfo already on the asset is reused, so a second call for the same path
            // keeps one component and runs setup on it again.
            ObjectiveInfo info = tile.GetComponent<ObjectiveInfo>() ?? Add<ObjectiveInfo>(tile);
            if (setup != null) setup(info);
            return info;
        }

        // A gazeable order on a tile, shown while the tile is in the state whose list holds it.
        protected static GazeMicroActionTarget Order(Component tile, MicroActionController.ActionType type, List<GameObject> shownIn)
        {
            // The name carries the order type, for example "OrderObject- Attack". The BoxCollider
            // gives the gaze ray something to hit.
            GameObject go = Child(tile, "OrderObject- " + type);
            go.AddComponent<BoxCollider>();
            // The child is live, so Add deactivates it while MyActionType is set and then wakes
            // the target with that type.
            GazeMicroActionTarget target = Add<GazeMicroActionTarget>(go, t => t.MyActionType = type);
            // The order object goes into the caller's list, which is the tile-state list whose
            // display includes it.
            shownIn.Add(go);
            return target;
        }

        // What the mission scene holds: the grid, its input, the order controller, the trooper's
        // look and the menu; the level data as mission setup leaves it.
        protected void TacticalScene(int seed, bool robot, string mission = "MissionTypes/Easy/SupplyRaid")
        {
            Services();
            // The robot server always starts. Only the robot connection depends on the argument.
            RobotServer(robot);
            Build<VideoService>("VideoService");
            VideoService.EnableSensorData();
            Level = Make<PersistentLevelData>();
            // Copies of the tile set and mission assets are instantiated here and passed to
            // setInfo along with the seed, so the level data holds these copies.
            Level.setInfo(UnityEngine.Object.Instantiate(Resources.Load<WorldTileSetSROBJ>("WorldTileSets/DesertWorldSet")),
                UnityEngine.Object.Instantiate(Resources.Load<MissionTypeSROBJ>(mission)), 0, 5, 5, seed);

            TilePrefab("Tiles/Desert/Ambient/Ambient_01", o =>
            {
                GameObject recon = Child(o, "Recon");
                Add<MicroActionLogic>(recon, m => m.myType = MicroActionController.ActionType.Recon);
                o.ReConInfo = Add<TrueRecon>(recon, r => { r.GoalRobotPoints = new[] { new Vector2(60, 40) }; r.pointOffset = new Vector2(10, 10); });
                // The recon order goes into a fresh list that nothing else keeps, so it is not
                // recorded in any of the tile's state lists.
                Order(o.ReConInfo, MicroActionController.ActionType.Recon, new List<GameObject>());
            });
            // Both building and equipment tiles get the same setup: an attackable enemy squad with
            // an Identify order in its unidentified list and an Attack order in its identified
            // list.
            foreach (string path in new[] { "Tiles/Desert/Building_SA/Building_SA_01", "Tiles/Desert/Equipment_E/Equipment_E_01" })
                TilePrefab(path, o =>
                {
                    o.CanAttack = true;
                    o.Type = "EnemySquad";
                    // Creates a Marker object nested under an Objects child of the tile.
                    Child(Child(o, "Objects"), "Marker");
                    Child(o, "Objectives");
                    Order(o, MicroActionController.ActionType.Identify, o.IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs);
                    Order(o, MicroActionController.ActionType.Attack, o.AttackObjectiveObjectInfo.identifyedTileOBJs);
                });
            GameObject commandTile = Prefab("Prefabs/CommandTile");
            TileInfo tileInfo = Add<TileInfo>(commandTile);
            Wire(tileInfo, "TileOBJCollider", "DirectionalIndicator", "REconTape", "comandTile", "comandTileRenderer", "tileObjectPos", "ArrowSprite");
            // The collision component is linked to the same TileInfo wired just above, on the
            // command tile asset.
            Add<TileObjectCollision>(commandTile, c => c.myTileInfo = tileInfo);

            InsetCam = new GameObject("InsetCamera");
            // The camera carries this tag. TrooperLook is added to this camera below.
            InsetCam.tag = "InsetCamera";
            InsetCam.AddComponent<Camera>();
            Build<GazeDistanceDisplay>("GazeDisplay", d => { Wire(d, "targeter"); SetField(d, "insetCamera", InsetCam.transform); });
            Build<AlertIcon>("Alert", a => { Wire(a, "DisplayIcon"); a.States = new Sprite[6]; });
            PracticeHeadControl head = Build<PracticeHeadControl>("Head", h =>
            {
                // The head's sprite is cut from a blank 100 by 100 texture, with the pivot at its
                // centre.
                h.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
                h.finger = Child(h, "finger").transform;
                h.finger.gameObject.AddComponent<SpriteRenderer>();
            });
            // The look component lives on the inset camera and holds the practice head built just
            // above.
            Look = Add<TrooperLook>(InsetCam, t => t.HeadControl = head);
            // GazeCaster is looked up on the inset camera only after TrooperLook has been added to
            // it.
            InsetCam.GetComponent<GazeCaster>().GazeLayer = 1; // the Default layer, where the orders are
            Build<HelpControl>("Help", h => Wire(h, "BatteryPip", "RSSI_100", "RSSI_75", "RSSI_50", "RSSI_25", "RSSI_0", "Title", "Help"));
            Menu = Build<ContextualMenuBilngcontroller>("Menu", m =>
            {
                m.UseCameraViewport = false;
                Wire(m, "GazeHelpTitle", "GazeHelpText", "HelpImage");
                // The three menu buttons are built as separate top-level objects and then
                // referenced by the menu.
                m.LeftButton = Tactical("Left");
                m.GazeButton = Tactical("Gaze");
                m.ActionButton = Tactical("Action");
            });
            Mac = Build<MicroActionController>("MicroActions", m =>
            {
                Wire(m, "Visor", "MicroActionCanvas");
                // The order controller gets the menu built above.
                m.ContextualMenuController = Menu;
            });
            Walker = Build<TileGridInputHandler>("GridInput", w => Wire(w, "commandRobotMarker", "trooperRobotMarker"));
            // The robot marker is tagged Player, the same tag Arrive passes to Touch for tile
            // triggers.
            Walker.commandRobotMarker.tag = "Player";
            // The grid is built last, so when it wakes the level data, the tile and command-tile
            // assets, the input handler and the order controller all exist.
            Grid = Build<TileGridManager>("Grid", g =>
            {
                Wire(g, "TrooperTileGridAnchor", "CommandTileGridAnchor");
                g.AR_CommanderTile = commandTile;
            });
        }

        // The grid as TileGridManager left it, row by row: O objective, R recon, S start, . empty.
        protected string Layout()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The loop's increment appends '/' after every row, so each row ends with one. A 2 by
            // 2 grid with an objective at (1,0) reads ".O/../".
            for (int y = 0; y < Grid.gridSizeY; y++, sb.Append('/'))
                for (int x = 0; x < Grid.gridSizeX; x++)
                    sb.Append(Grid.TileTypeFromGridCord(x, y) > 0 ? 'O'
                        : Grid.GetTileInfo(x, y).myTileState == TileInfo.tileState.Recon ? 'R'
                        : x == Grid.StartPOS.x && y == Grid.StartPOS.y ? 'S' : '.');
            return sb.ToString();
        }

        // ---- Mini-game prefabs, as the controller's inspector holds them.
        protected static GameObject IdentifyPrefab(float startDelay)
        {
            GameObject go = Prefab("Prefabs/Identify");
            Add<MicroActionLogic>(go, m => m.myType = MicroActionController.ActionType.Identify);
            Add<Identify>(go, i =>
            {
                Wire(i, "segBL", "segBR", "segTL", "segTR", "segBLcopy", "segBRcopy", "segTLcopy", "segTRcopy",
                    "TLPercentText", "TRPercentText", "BLPercentText", "BRPercentText", "FullPercentText", "TargetIDPercentText");
                Identify.SegmentBaseline b = i.MicroGameSettings;
                // Each minimum equals its maximum, so every timing in the game is a fixed value.
                // Tests pass 0 for the start delay.
                b.StartDelayMin = b.StartDelayMax = startDelay;
                b.GoingTimeMin = b.GoingTimeMax = b.ComingTimeMin = b.ComingTimeMax = 1f;
                b.GoalBreathDelayMin = b.GoalBreathDelayMax = 5f;
                b.BreathDelayMin = b.BreathDelayMax = 1f;
            });
            return go;
        }

        // The gaze-ring attack: the rotating ring and the target are in the scene.
        protected Attack_GazeMovement GazeRing()
        {
            Attack_RootGazeRotation root = Build<Attack_RootGazeRotation>("GazeRoot", r =>
            {
                // iconOne and iconTwo become Attack_GazeMovement components on their own children.
                // Each one then gets its effect and ring children.
                Wire(r, "iconOne", "iconTwo");
                foreach (Attack_GazeMovement icon in new[] { r.iconOne, r.iconTwo })
                    Wire(icon, "Effects", "_Ring1", "_Ring2", "_Ring3");
            });
            Build<Attack_Target>("AttackTarget", t => Wire(t, "_Animator", "_ParticleSystem_1", "_ParticleSystem_2", "_ParticleSystem_3", "_ParticleSystem_4"));
            // The first icon is returned; the tests touch it with the attack tag.
            return root.iconOne;
        }

        protected static GameObject GazeAttackPrefab()
        {
            GameObject go = Prefab("Prefabs/GazeAttack");
            Add<MicroActionLogic>(go, m => m.myType = MicroActionController.ActionType.Attack);
            Add<Attack_manager>(go, a =>
            {
                Wire(a, "SafeArea");
                // The two projectile prefabs are set through SetField and are loaded by path like
                // the other prefabs.
                SetField(a, "_PlasmaPrefab", Prefab("Prefabs/Plasma"));
                SetField(a, "_StunBoltPrefab", Prefab("Prefabs/StunBolt"));
            });
            return go;
        }

        // The engine's trigger message when a collider with this tag overlaps the object.
        protected static void Touch(Component target, string message, string tag)
        {
            GameObject other = new GameObject(tag);
            other.tag = tag;
            // The new collider is passed as the message argument, in the place where the engine
            // passes the overlapping collider.
            target.SendMessage(message, other.AddComponent<BoxCollider>());
        }

        // The walk reaches an objective tile: its trooper tile shows and the marker enters it.
        protected TileInfo Arrive(int nth)
        {
            int n = 0;
            // Scans 5 by 5 row by row, y outer and x inner, counting objective tiles from zero.
            // The post-increment compares before counting, so with objectives at (3,1) and (0,4),
            // Arrive(1) lands on (0,4).
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 5; x++)
                    if (Grid.TileTypeFromGridCord(x, y) > 0 && n++ == nth)
                    {
                        Grid.TurnOnTrooperTile(x, y, 0);
                        TileInfo tile = Grid.GetTileInfo(x, y);
                        // The trigger from a Player-tagged object stands in for the marker
                        // entering the tile. One frame then lets the scene react.
                        Touch(tile, "OnTriggerEnter", "Player");
                        FrameLoop.Step();
                        return tile;
                    }
            // Reached only when the grid has no more than nth objectives.
            throw new InvalidOperationException("no objective " + nth);
        }

        // The inset camera's gaze rests on the object: it stands ahead of the camera, in the ray
        // of the caster's physics steps.
        protected void Gaze(GameObject target)
        {
            // One frame runs before the target is moved. The target is then placed 2 units along
            // the camera's forward direction.
            FrameLoop.Step();
            target.transform.position = InsetCam.transform.position + InsetCam.transform.forward * 2f;
        }

        protected static ShortButton Short(string name)
        {
            return Build<ShortButton>(name, b =>
            {
                // The collider is added before the four named children are wired.
                b.gameObject.AddComponent<BoxCollider>();
                Wire(b, "iconSR", "title", "back", "glowIcon");
            });
        }
    }

    /// <summary>
    /// Checks that the setup screen rolls a mission, loads the configured scene, and leaves the
    /// mission in the level data.
    /// </summary>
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
                Wire(m, "PlanetName", "MissionObjectiveText", "LoadImage", "PCanvas");
                m.LoadImage.SetActive(false);
                // This is the scene that LoadMission is expected to switch to.
                m.SceneToLoad = "TileGrid";
            });
            // One frame wakes the setup screen, which has picked the world and rolled missions by
            // the time of the asserts.
            FrameLoop.Step();
            Assert.Equal("desert", setup.ActiveWorldName);
            Assert.Equal(3, setup.EasyMissionObjects[0].ReconTiles);

            setup.LoadMission();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "TileGrid", 5f));

            MissionInfo info = level.MyMissionInfo;
            // Unity's overloaded == counts destroyed objects as null, so this checks that the
            // level data survived the scene load.
            Assert.False(level == null);
            Assert.Equal("Desert Outpost", info.World.WorldName);
            Assert.Equal("Scout the outpost and take out its supply depot.", info.Mission.ObjectiveText);
            // The stored mission holds one more recon tile than the easy mission card showed.
            Assert.Equal(3 + 1, info.Mission.ReconTiles);
            // The seed shown by the setup screen is the one stored for the grid, and it is not
            // zero.
            Assert.Equal(setup.seed, info.Seed);
            Assert.NotEqual(0, info.Seed);
            Assert.Equal(5, info.GridXMax);
        }
    }

    public class TacticalMissionTests : MissionStage
    {
        [Theory]
        [InlineData(77)]
        public void TheSeedLaysOutApartObjectivesAndReconTiles(int seed)
        {
            TacticalScene(seed, false);
            FrameLoop.Step();
            string layout = Layout();
            string[] rows = layout.TrimEnd('/').Split('/');
            // Positions outside the 5 by 5 grid read as '#', so checks on neighbours at the edges
            // never match a tile.
            Func<int, int, char> at = (x, y) => x < 0 || y < 0 || x > 4 || y > 4 ? '#' : rows[y][x];

            // Exactly two objectives, the start at (2,0), and between one and three recon tiles.
            Assert.Equal(2, layout.Count(c => c == 'O'));
            Assert.Equal('S', at(2, 0));
            Assert.InRange(layout.Count(c => c == 'R'), 1, 3);
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 5; x++)
                {
                    // No objective may have another objective or the start among its eight
                    // neighbours.
                    if (at(x, y) == 'O')
                        for (int dy = -1; dy <= 1; dy++)
                            for (int dx = -1; dx <= 1; dx++)
                                if (dx != 0 || dy != 0) Assert.DoesNotContain(at(x + dx, y + dy), "OS");
                    if (at(x, y) == 'R')
                        Assert.DoesNotContain("RS", new string(new[] { at(x + 1, y), at(x - 1, y), at(x, y + 1), at(x, y - 1) }));
                }
            // The mission info records tile indexes 1 and 2 as event tiles, and holds two tile
            // infos.
            Assert.Equal(new[] { 1, 2 }, Grid.MyMissionInfo.EventTileIndexes);
            Assert.Equal(2, Grid.MyMissionInfo.MissionTileInfos.Count);

            // After a reset, rebuilding the scene with the same seed must give the same layout
            // string.
            FrameLoop.Reset("logo", DataPath);
            TacticalScene(seed, false);
            FrameLoop.Step();
            Assert.Equal(layout, Layout());
        }

        [Fact]
        public void GridWalksAChosenPathPacedByTheRobotsSensors()
        {
            TacticalScene(20240611, true);
            FrameLoop.Step();
            // The goal position is read before the walk starts, so it is compared against the
            // pre-walk grid square.
            Vector3 goal = Walker.TrooperGridSquarePos(3, 0);

            Walker.AddMove(1);
            Walker.AddMove(2);
            Walker.StartWalkPath();
            // Waits for the walk to finish, with up to 60 s of wall time, while the robot's
            // replies pace it.
            Assert.True(Drive(() => Walker.isDone && !Walker.walkPath, 60f));

            // Only two command codes are kept, each written as code, colon and comma-joined
            // payload, so the test checks both the order and the content of what the robot
            // receives.
            string[] sent = Robot.Received.Where(r => r.Command == 4001 || r.Command == 1060).Select(r => r.Command + ":" + string.Join(",", r.Payload)).ToArray();
            Assert.Equal(new[] { "4001:1", "1060:3,1", "1060:0,2" }, sent);
            // The facing is static on the handler and is checked after the walk.
            Assert.Equal(1, TileGridInputHandler.curentFacing);
            Assert.Equal(goal, Walker.trooperRobotMarker.transform.position);
        }

        [Fact]
        public void GazingAtAnObjectiveOrdersItsIdentifyGameAndAWinIdentifiesTheTile()
        {
            TacticalScene(77, false);
            // The identify game starts with no delay.
            Mac.IdentifyAction = IdentifyPrefab(0f);
            FrameLoop.Step();
            TileInfo tile = Arrive(0);
            Assert.Same(tile, Mac.ActiveTileInfo);

            Gaze(tile.myObjInfo.IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs[0]);
            // No game has started after 1.9 s of gaze, and one is running by 2.1 s, so starting
            // the order needs a gaze of between those two times.
            FrameLoop.Run(1.9f);
            Assert.Null(Mac.ActiveMAL);
            FrameLoop.Run(0.2f);
            Identify game = Mac.ActiveMAL.GetComponent<Identify>();
            Assert.Equal((int)MicroActionController.ActionType.Identify, Mac.lastOrder);

            FrameLoop.Run(1.5f);
            // After 1.5 s of play, one press finishes the game at 100 percent. A second press and
            // 1.5 s more mark the tile identified.
            Mac.RightActionButtonPress();
            Assert.True(game.Finished);
            Assert.Equal(100, game.FinalPercent);
            Mac.RightActionButtonPress();
            FrameLoop.Run(1.5f);
            Assert.Equal(TileInfo.tileState.identified, tile.myTileState);
            // Once the tile is identified, its attack orders are shown.
            Assert.True(tile.myObjInfo.AttackObjectiveObjectInfo.identifyedTileOBJs.All(o => o.activeSelf));
            // Identifying a single tile does not change the scene, so the active scene is still
            // logo.
            Assert.Equal("logo", ActiveScene);
        }

        [Fact]
        public void WinningTheLastObjectiveEndsTheMissionAtMissionEnd()
        {
            TacticalScene(77, false);
            Mac.AttackAction = GazeAttackPrefab();
            Attack_GazeMovement ring = GazeRing();
            FrameLoop.Step();
            // The second objective is completed first, so the attack on the first objective wins
            // the last objective.
            Arrive(1).TileCompleted();
            TileInfo tile = Arrive(0);
            // The identified display is shown directly, so the attack order can be gazed at
            // without playing the identify game.
            tile.DisplayIdentfyedTile();

            Gaze(tile.myObjInfo.AttackObjectiveObjectInfo.identifyedTileOBJs[0]);
            FrameLoop.Run(2.2f);
            Assert.NotNull(Mac.ActiveMAL.GetComponent<Attack_manager>());
            // The ring receives a stay message from an AttackTag collider before the button press.
            Touch(ring, "OnTriggerStay", "AttackTag");
            Mac.RightActionButtonPress();

            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "MissionEnd", 10f));
            // The level data survives the move to MissionEnd, is not marked game over, and still
            // holds both tile infos.
            Assert.False(Level == null);
            Assert.False(Level.GameOver);
            Assert.Equal(2, Level.MyMissionInfo.MissionTileInfos.Count);
        }

        [Fact]
        public void AlertLevelFiveEndsTheMissionAsLost()
        {
            TacticalScene(77, false);
            Mac.IdentifyAction = IdentifyPrefab(0f);
            FrameLoop.Step();
            // Six raises leave the level at 5, one fewer than the number of calls.
            for (int i = 0; i < 6; i++) Mac.SendMessage("RiseAlertLevel");
            Assert.Equal(5, Mac.alertLevel);
            TileInfo tile = Arrive(0);
            Gaze(tile.myObjInfo.IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs[0]);
            FrameLoop.Run(2.2f);
            // Quitting the running identify game at alert level 5 leads to MissionEnd with
            // GameOver set, and the tile stays unidentified.
            Mac.QuitButtonPress();

            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "MissionEnd", 10f));
            Assert.True(Level.GameOver);
            Assert.Equal(TileInfo.tileState.unidentified, tile.myTileState);
        }
    }

    public class MissionEndTests : MissionStage
    {
        /// <summary>
        /// A completed tile whose objective carries the given attack and strike flags.
        /// </summary>
        static TileInfo Won(bool attack, bool strike)
        {
            TileInfo tile = Make<TileInfo>();
            tile.myObjInfo = Build<ObjectiveInfo>("objective", o => { o.CanAttack = attack; o.CanStrike = strike; });
            tile.myTileState = TileInfo.tileState.completed;
            return tile;
        }

        [Fact]
        public void MissionEndLightsTheWonObjectivesAndDataTapesThenGoesBackToModeSelection()
        {
            Services();
            PersistentLevelData level = Make<PersistentLevelData>();
            MissionInfo info = level.MyMissionInfo;
            // Two mission tiles are recorded, one attackable and one strikeable, with one of three
            // recon tapes found.
            info.AddMissionTileIndex(1);
            info.AddMissionTileIndex(2);
            info.AddMissionTileInfo(1, Won(true, false));
            info.AddMissionTileInfo(2, Won(false, true));
            info.ReconCount = 3;
            info.ReconFoundCount = 1;
            // The mission must count as complete before the end scene is loaded.
            Assert.True(info.CheckForMissionComplete());
            FrameLoop.Step();
            SceneService.LoadScene("MissionEnd");
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "MissionEnd", 2f));

            PhasmaHelp phasma = Phasma();
            string[] shown = { "AccessOneON", "AccessTwoON", "AccessThreeON", "StrikeOneON", "StrikeTwoON", "StrikeThreeON",
                "EngageOneON", "EngageTwoON", "EngageThreeON", "DataTapeOneON", "DataTapeTwoON", "DataTapeThreeON", "DataTapeFourON",
                "DataTapeFiveON", "DataTapeOneOFF", "DataTapeTwoOFF", "DataTapeThreeOFF", "DataTapeFourOFF", "DataTapeFiveOFF" };
            MissionEndLogic end = Build<MissionEndLogic>("MissionEnd", m =>
            {
                Wire(m, shown);
                Wire(m, "DataTapeText");
                // Every wired indicator starts off before the end logic wakes, so any that are
                // active afterwards were turned on by the end logic.
                foreach (string name in shown) GetField<GameObject>(m, name).SetActive(false);
                m.MissionWinTexts = new[] { "Well done, trooper." };
                m.noTapes = "NO_TAPES";
            });
            FrameLoop.Step();
            // One found tape out of three shows one tape on and the remaining two off. Tapes four
            // and five stay dark.
            Assert.Equal(new[] { "StrikeTwoON", "EngageOneON", "DataTapeOneON", "DataTapeTwoOFF", "DataTapeThreeOFF" },
                shown.Where(n => GetField<GameObject>(end, n).activeSelf).ToArray());
            Assert.Equal("NO_TAPES", end.DataTapeText.text);

            phasma.SendMessage("onDone");
            // onDone starts the Phasma roll. The continue button is tapped only after the roll
            // ends, which leads to ModeSelection.
            Assert.True(FrameLoop.RunUntil(() => !phasma.roll, 5f));
            phasma.continueButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "ModeSelection", 2f));
            // The level data is destroyed on the way back, so Unity's == reports it as null.
            Assert.True(level == null);
        }
    }
}
