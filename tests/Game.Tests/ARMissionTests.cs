/*
 * Exercises the AR tile mission with Unity objects built in code: the grid choosing and loading a
 * tile's AR scene, tile info read from a tile's builder, the per-tile AR scene reacting to Vuforia
 * tracking, and the identify, strike-target and engage sight-line mini-games. Each test assembles
 * components with the stage helpers, advances time with FrameLoop and asserts on public state. The
 * grid and scene tests share the tile container built by TileContainer and meet through
 * ARMissionContainer, whose ActiveIndex names the tile the AR scene shows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZalleRia;
using Xunit;

namespace Game.Tests
{
    // The AR tile mission: the grid of tiles on the table, one tile's AR scene on its tracked
    // target, and the AR mini-games placed on the tiles.
    public class ARMissionTests : MissionStage
    {
        /// <summary>
        /// Creates the asset and hands it to setup before returning it, so one expression can fill
        /// its fields; with no setup it keeps its defaults.
        /// </summary>
        static T Asset<T>(Action<T> setup = null) where T : ScriptableObject
        {
            T so = ScriptableObject.CreateInstance<T>();
            if (setup != null) setup(so);
            return so;
        }

        // A tile container as the grid's inspector lists it: the tile with its builder, two data
        // tapes and a fly-by system.
        static GameObject TileContainer(string name)
        {
            GameObject tile = Prefab("ARTiles/" + name);
            GameObject[] tapes = new GameObject[2];
            // Two tapes sit at local x 0 and 1, each with a MeshRenderer, which the scene test
            // reads to see whether tapes are shown, and a RotateHelper handed to its AR_DataTape.
            for (int i = 0; i < tapes.Length; i++)
            {
                tapes[i] = Child(tile, "DataTape" + i);
                tapes[i].transform.localPosition = new Vector3(i, 0, 0);
                tapes[i].AddComponent<MeshRenderer>();
                RotateHelper spin = tapes[i].AddComponent<RotateHelper>();
                Add<AR_DataTape>(tapes[i], t => t.myRotHelper = spin);
            }
            Add<ARTileBuilder>(tile, b =>
            {
                b.DataTapes = tapes;
                b.TileInfo.HasFlyBys = true;
                // Equal minimum and maximum fix the fly-by wait at one second, which the scene
                // test's timings rest on: no plane in two untracked seconds, then a plane within
                // 1.5 seconds of tracking.
                b.TileInfo.FlyByWaitIntervalMin = b.TileInfo.FlyByWaitIntervalMax = 1f;
            });
            GameObject point = Prefab("ARTiles/FlyByPoint");
            Add<FlyByTargetObject>(point);
            GameObject plane = Prefab("ARTiles/FlyByPlane");
            Add<FlyByPlane>(plane, p => Wire(p, "SpwanPoint", "Content"));
            Add<FlyBySystem>(Child(tile, "FlyBys"), f =>
            {
                // Equal bounds fix each flight at one second; the flight path's curves have no
                // keys, as the tests only check that a plane appears.
                f.MinFlightTime = f.MaxFlightTime = 1f;
                f.PointOBJ = Asset<SO_PoolableObject>(o => { o.Prefab = point; o.MyPoolIndex = -1; });
                f.Planes = new[] { Asset<SO_PoolableObject>(o => { o.Prefab = plane; o.MyPoolIndex = -1; }) };
                f.FlightPaths = new[] { Asset<SO_FlightPath>(p => { p.XCurve = new AnimationCurve(); p.YCurve = new AnimationCurve(); }) };
            });
            GameObject container = Prefab("ARTiles/" + name + "Container");
            // The container is a separate object whose Tile points at the tile, the form that both
            // the grid's AR_Tiles and ARMissionContainer.initialize take.
            Add<AR_TileContainer>(container, c => c.Tile = tile);
            return container;
        }

        static GameObject MainCamera()
        {
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            return cam;
        }

        [Fact]
        public void TileGridOpensTheChosenTilesARSceneButNotTheStartTile()
        {
            MainCamera();
            ARMissionContainer container = Asset<ARMissionContainer>();
            // The grid tile carries AR_Tile and a TouchCatcher, so the test selects a tile by
            // calling TouchCastUp directly rather than casting a touch.
            GameObject gridTile = Prefab("Prefabs/ARGridTile");
            Add<AR_Tile>(gridTile, t => Wire(t, "GridEffect"));
            Add<TouchCatcher>(gridTile);
            AR_TileGrid grid = Build<AR_TileGrid>("ARGrid", g =>
            {
                g.AR_Tiles = new[] { TileContainer("Hangar"), TileContainer("Depot") };
                Wire(g, "GridAnchor", "MyCaster");
                g.MissionContainer = container;
                g.ControlerInput = Asset<MobileInputSO>();
                g.BorderOBJ = Prefab("Prefabs/ARBorder");
                g.GridOBJ = gridTile;
            });
            FrameLoop.Step();

            Assert.True(container.setUp);
            // Keeps the types of cells that pass both the -3 and -2 checks and sorts them; they
            // must be exactly -1, the start tile's index as checked next, and 0 and 1, the
            // positions of Hangar and Depot in AR_Tiles.
            Assert.Equal(new[] { -1, 0, 1 }, container.GridTileType.Where((t, i) => container.GridTiles[i] != -3 && t > -2).OrderBy(t => t).ToArray());
            Assert.Equal(24 + 3, grid.Tiles.Count);
            Assert.Equal(-1, grid.activeARTile.GetComponent<AR_Tile>().Index);
            // With the start tile still selected, loading goes to the "logo" scene and not to an
            // AR tile scene.
            grid.LoadARScene();
            FrameLoop.Step();
            Assert.Equal("logo", ActiveScene);

            GameObject depot = grid.Tiles.First(t => t.GetComponent<AR_Tile>() != null && t.GetComponent<AR_Tile>().Index == 1);
            GameObject start = grid.activeARTile;
            // Depot is second in AR_Tiles, hence Index 1; releasing a touch on it moves the
            // GridEffect from the start tile to Depot.
            depot.GetComponent<TouchCatcher>().TouchCastUp(Vector3.forward);
            Assert.True(depot.GetComponent<AR_Tile>().GridEffect.activeSelf);
            Assert.False(start.GetComponent<AR_Tile>().GridEffect.activeSelf);
            grid.LoadARScene();
            // The scene load can take several frames, so the test waits up to a second; the
            // container then holds 1 in ActiveIndex, the same field the scene test sets before
            // building its scene.
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "AR_MissionTileAR", 1f));
            Assert.Equal(1, container.ActiveIndex);
        }

        [Fact]
        public void TileInfoMadeFromATileCopiesItsBuildersProgress()
        {
            GameObject tile = TileContainer("Hangar").GetComponent<AR_TileContainer>().Tile;
            ARTileBuilder builder = tile.GetComponent<ARTileBuilder>();
            builder.TileInfo.ObjectiveComplete = true;
            builder.TileInfo.DataTapesActive = new[] { false, true };
            // The info is made after the builder's flags change and must show the same
            // ObjectiveComplete and DataTapesActive values.
            AR_TileInfo info = new AR_TileInfo(tile);
            Assert.True(info.TileInfo.ObjectiveComplete);
            Assert.Equal(new[] { false, true }, info.TileInfo.DataTapesActive);
        }

        [Fact]
        public void TileARSceneShowsOnTrackingFlysByAndKeepsTheCollectedTape()
        {
            ARMissionContainer container = Asset<ARMissionContainer>();
            container.initialize(new[] { TileContainer("Hangar") }, 5, 5, 5);
            container.ActiveIndex = 0;
            Make<PoolingService>();
            Make<WorldCanvasService>();
            new GameObject("CollectionPoint") { tag = "CollectionPoint" }.transform.position = new Vector3(0, 0, 3);
            GameEvent found = Asset<GameEvent>();
            int raised = 0;
            Build<GameEventListener>("OnFound", l => { l.myEvent = found; l.Response.AddListener(() => raised++); });
            TrackableBehaviour target = Make<TrackableBehaviour>("ImageTarget");
            GameObject finger = Prefab("Prefabs/FingerTap");
            finger.AddComponent<Animator>();
            Add<CoreAnimationObject>(finger);
            AR_MissioTileARScene scene = Build<AR_MissioTileARScene>("TileScene", s =>
            {
                s.FingerTapOBJ = finger;
                // TileAnchor is a child of the image target, so the spawned tile lands under the
                // target and GetComponentInChildren on the target finds its builder.
                s.TileAnchor = Child(target, "TileAnchor").transform;
                s.MissionContainerTiles = container;
                s.OnARTargetFound = found;
                s.MyInput = Asset<MobileInputSO>();
                s.mTrackableBehaviour = target;
            });
            FrameLoop.Step();
            ARTileBuilder tile = target.GetComponentInChildren<ARTileBuilder>();
            Renderer tape = tile.DataTapes[0].GetComponent<Renderer>();
            Assert.False(tape.enabled);
            // Two untracked seconds, twice the fixed fly-by wait, pass with no plane, so fly-bys
            // wait for tracking.
            FrameLoop.Run(2f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<FlyByPlane>());

            // Tracking shows the tapes and raises the found event once; a plane follows within 1.5
            // seconds, the one-second wait plus margin.
            target.SetStatus(TrackableBehaviour.Status.TRACKED);
            Assert.True(tape.enabled);
            Assert.Equal(1, raised);
            Assert.True(FrameLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<FlyByPlane>() != null, 1.5f));
            // Losing the pose hides the tapes again, and tracking a second time leaves raised at
            // 1: the found event does not fire again.
            target.SetStatus(TrackableBehaviour.Status.NO_POSE);
            Assert.False(tape.enabled);
            target.SetStatus(TrackableBehaviour.Status.TRACKED);
            Assert.Equal(1, raised);

            tile.DataTapes[0].GetComponent<AR_DataTape>().Tapped();
            Assert.True(FrameLoop.RunUntil(() => !tile.DataTapes[0].activeSelf, 2f));
            // Back in the grid scene, the tile info held by the container shows tape 0 collected
            // and tape 1 still active; the container is a ScriptableObject made in code, not part
            // of any scene, so the scene load leaves it in place.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AR_MissionGrid");
            FrameLoop.Step();
            Assert.Equal(new[] { false, true }, container.AR_Tiles[0].TileInfo.DataTapesActive);
        }

        /// <summary>
        /// The same start either completes or fails: four taps, each given once the ball reaches
        /// BallGoalMinAngle, fill the ring, while one tap given before any frame runs fails the
        /// game.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void IdentifyGrowsTheGoalRingOnTimedTapsUntilFullOrEmpty(bool onTime)
        {
            Make<WorldCanvasService>();
            AR_IdentIfy game = Build<AR_IdentIfy>("ARIdentify", g =>
            {
                Wire(g, "BallAnchor", "Marker", "LowerRing", "OuterRing", "InnerFillRing", "PercentageText", "audioPlayer");
                Child(g.BallAnchor, "Ball").AddComponent<MeshRenderer>();
                Add<ScaleLerper>(g.Marker.gameObject);
                Child(g.Marker, "Spin").AddComponent<RotateHelper>();
                g.InnerFillRing.AddComponent<Image>();
                g.PercentageText.AddComponent<Text>();
                foreach (GameObject ring in new[] { g.OuterRing, g.InnerFillRing, g.PercentageText }) Add<ScaleLerper>(ring);
                g.audioPlayer.myAudioSource = g.audioPlayer.gameObject.AddComponent<AudioSource>();
                g.audioPlayer.MyClips = Asset<SOAudioClipContainer>(c => c.MyAudioClips = Enumerable.Range(0, 5).Select(i => AudioClip.Create("clip" + i, 1, 1, 44100, false)).ToArray());
            });
            bool? result = null;
            game.completed(r => result = r);
            FrameLoop.Step();
            game.Tapped();
            Assert.True(game.Active);

            // The loop runs only when onTime; each hit waits up to ten seconds for the ball to
            // reach the goal's minimum angle.
            for (int hit = 0; onTime && hit < 4; hit++)
            {
                Assert.True(FrameLoop.RunUntil(() => game.BallAngle >= game.BallGoalMinAngle, 10f));
                game.Tapped();
            }
            if (!onTime) game.Tapped();

            // On time the game completes, the callback gets true, fill is 1 and the object
            // deactivates; off time the callback never runs, fill stays 0 and the object stays
            // active. Either way the game ends inactive.
            Assert.Equal(onTime, game.Completed);
            Assert.False(game.Active);
            Assert.Equal(onTime ? true : (bool?)null, result);
            Assert.Equal(onTime ? 1f : 0f, game.GoalFillImage.fillAmount);
            Assert.Equal(!onTime, game.gameObject.activeSelf);
        }

        /// <summary>
        /// The curve starts and ends at 0.05 and peaks at 1 halfway through, giving TapWhen a low
        /// and a high point to aim at.
        /// </summary>
        static AR_StrikeTarget StrikeTarget(string name, params AR_StrikeTarget[] children)
        {
            return Build<AR_StrikeTarget>(name, t =>
            {
                Wire(t, "TargetingRing", "BoundsRing", "Shield");
                t.ChildTargets = children;
                t.curve = new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.05f));
                t.Speed = 2f;
            });
        }

        /// <summary>
        /// Reads the private StartScale, waits up to three seconds until Scale is at or below it
        /// (small) or above it (not small), then taps; small true lands the tap at the ring's low
        /// point.
        /// </summary>
        static void TapWhen(AR_StrikeTarget target, bool small)
        {
            float start = GetField<float>(target, "StartScale");
            Assert.True(FrameLoop.RunUntil(() => (target.Scale <= start) == small, 3f));
            target.Taped();
        }

        [Fact]
        public void StrikeTargetFallsOnlyOnceItsChildrenAreStruckAndOnTheRingsLowPoint()
        {
            Make<WorldCanvasService>();
            AR_StrikeTarget left = StrikeTarget("Left"), right = StrikeTarget("Right");
            AR_StrikeTarget main = StrikeTarget("Main", left, right);
            FrameLoop.Step();
            GameObject shield = main.Shield;

            // Main tapped low fails while its children stand; left tapped high fails, then left
            // and right tapped low both complete and right deactivates.
            TapWhen(main, true);
            Assert.False(main.Completed);
            TapWhen(left, false);
            Assert.False(left.Completed);
            TapWhen(left, true);
            TapWhen(right, true);
            Assert.True(left.Completed && right.Completed);
            Assert.False(right.gameObject.activeSelf);
            // With its children struck, main drops its child targets and a frame later its shield
            // is destroyed; the == uses Unity's overload, which reports a destroyed object as null
            // where Assert.Null would not. A low tap then completes main and hides its targeting
            // ring.
            Assert.False(main.HasChildTargets);
            FrameLoop.Step();
            Assert.True(shield == null);
            TapWhen(main, true);
            Assert.True(main.Completed);
            Assert.False(main.TargetingRing.activeSelf);
        }

        [Fact]
        public void EngageSightLineTurnsGreenOnlyWhenTheTargetIsInViewAndAligned()
        {
            MainCamera();
            GameObject arcPrefab = Prefab("Prefabs/TargetArc");
            Child(arcPrefab, "Arc").AddComponent<MeshRenderer>();
            AR_EngageSightLine line = Build<AR_EngageSightLine>("SightLine", l =>
            {
                Wire(l, "VisionBox", "EndPoint");
                l.VisionBox.ObjectTag = "EngageTarget";
                l.EndPoint.transform.position = new Vector3(0, 0, 10.5f);
                l.TargetArc = arcPrefab;
            });
            GameObject enemy = new GameObject("Enemy") { tag = "EngageTarget" };
            Collider other = enemy.AddComponent<BoxCollider>();
            // Reads the material colour of the renderer under the line's last child, where the
            // instantiated TargetArc sits.
            Func<Color> arc = () => line.transform.GetChild(line.transform.childCount - 1).GetComponentInChildren<Renderer>().material.color;
            FrameLoop.Step();
            // After one frame the arc sits at (0,0,10), short of the end point's 10.5, and is red
            // with nothing in view.
            Assert.Equal(new Vector3(0, 0, 10), line.transform.GetChild(line.transform.childCount - 1).position);
            Assert.Equal(Color.red, arc());

            // Trigger callbacks are sent as messages, so no physics step is needed to put the
            // enemy in the vision box.
            line.VisionBox.SendMessage("OnTriggerEnter", other);
            // Turned 45 degrees the enemy is in view but not aligned and the arc is white; at 5
            // degrees it turns green, and leaving the box makes it red again.
            enemy.transform.rotation = Quaternion.Euler(0, 45, 0);
            line.VisionBox.SendMessage("OnTriggerStay", other);
            FrameLoop.Step();
            Assert.Equal(Color.white, arc());
            enemy.transform.rotation = Quaternion.Euler(0, 5, 0);
            line.VisionBox.SendMessage("OnTriggerStay", other);
            FrameLoop.Step();
            Assert.Equal(Color.green, arc());
            line.VisionBox.SendMessage("OnTriggerExit", other);
            FrameLoop.Step();
            Assert.Equal(Color.red, arc());
        }
    }
}
