/*
 * Plays each mini-game through the tactical scene from MissionStage. Most tests call
 * TacticalScene(77, false), then put a prefab assembled in code into the controller's slot for
 * that action. Order fires the gaze target's order on the first objective tile and returns the
 * active logic. The test then plays the game with button presses, waits or messages, and Ended
 * checks the result, the tile state and whether the target is on again. The tile and orderTarget
 * fields are shared by Order and Ended, so Ended reads what the last Order set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeRel;
using Xunit;

namespace Game.Tests
{
    // Each mini-game from the order that spawns it to the result the controller acts on.
    public class MiniGameTests : MissionStage
    {
        /// <summary>
        /// Set by Order, or by the recon test, and read by Ended.
        /// </summary>
        TileInfo tile;
        GazeMicroActionTarget orderTarget;

        // The order as the objective's gaze target gives it when the gaze completes, on the first
        // objective tile.
        MicroActionLogic Order(MicroActionController.ActionType type)
        {
            // A frame first, so the scene has started before the tile is reached.
            FrameLoop.Step();
            tile = Arrive(0);
            // The type is set on the first unidentified object's gaze target before
            // FireOrderMessage, so the order is for that type.
            orderTarget = tile.myObjInfo.IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs[0].GetComponent<GazeMicroActionTarget>();
            orderTarget.MyActionType = type;
            orderTarget.SendMessage("FireOrderMessage");
            // One frame lets the controller spawn the game, whose logic is then the active one.
            FrameLoop.Step();
            return Mac.ActiveMAL;
        }

        // The order's end as the controller reports it: the result and the tile it leaves.
        void Ended(bool success)
        {
            // Waits up to 10 s for the action to finish and its logic to go, then 1.2 s more
            // before reading the result.
            Assert.True(FrameLoop.RunUntil(() => Mac.ActionFinished && Mac.ActiveMAL == null, 10f));
            FrameLoop.Run(1.2f);
            Assert.Equal(success, Mac.ActionResult);
            // Success leaves the tile completed and the target off; failure leaves it unidentified
            // with the target on again.
            Assert.Equal(success ? TileInfo.tileState.completed : TileInfo.tileState.unidentified, tile.myTileState);
            Assert.Equal(!success, orderTarget.IsOn);
        }

        [Fact]
        public void IdentifyBelowTheOkayScoreFailsAndTheTargetCanBeOrderedAgain()
        {
            TacticalScene(77, false);
            Mac.IdentifyAction = IdentifyPrefab(10f);
            Identify game = Order(MicroActionController.ActionType.Identify).GetComponent<Identify>();
            // The first press stops the game at once with a score from 1 up to one below
            // OkayIDPercent; the second press ends the action as a failure.
            Mac.RightActionButtonPress();
            Assert.True(game.Finished);
            Assert.InRange(game.FinalPercent, 1, game.OkayIDPercent - 1);
            Mac.RightActionButtonPress();
            Assert.True(FrameLoop.RunUntil(() => Mac.ActionFinished, 3f));
            FrameLoop.Run(1.2f);
            Assert.False(Mac.ActionResult);
            Assert.Equal(TileInfo.tileState.unidentified, tile.myTileState);
            Assert.True(orderTarget.IsOn);
        }

        /// <summary>
        /// Builds an Attack game with a TargetQuad under MicroActionElements, an enemy trooper
        /// prefab with an Animator and exactly one enemy (the minimum and maximum are both 1).
        /// </summary>
        GameObject SquadAttackPrefab()
        {
            GameObject go = Prefab("Prefabs/SquadAttack");
            Add<MicroActionLogic>(go, m => m.myType = MicroActionController.ActionType.Attack);
            Add<AttackTarget>(Child(Child(go, "MicroActionElements"), "TargetQuad"));
            GameObject trooper = Prefab("Prefabs/EnemyTrooper");
            trooper.AddComponent<Animator>();
            Add<AttackTrooper>(trooper);
            Add<Attack>(go, a =>
            {
                a.EnemyCountMininum = a.EnemyCountMaximum = 1;
                a.EnemyTrooper = trooper;
                Wire(a, "HealthPips", "RedFlash");
                // Ten pips named pip01 to pip10, since the "00" format pads to two digits.
                for (int i = 1; i <= 10; i++) Child(a.HealthPips, "pip" + i.ToString("00"));
            });
            GameObject timer = Child(go, "Timer");
            timer.AddComponent<Text>();
            // The timer reports to the prefab root.
            Add<MicroActionTimer>(timer, t => t.MicroActionCallback = go);
            return go;
        }

        [Fact]
        public void SquadAttackWinsWhenTheShotLandsAsTheTargetPairMeets()
        {
            TacticalScene(77, false);
            Mac.AttackAction = SquadAttackPrefab();
            Attack attack = Order(MicroActionController.ActionType.Attack).GetComponent<Attack>();
            // One second lets the enemy trooper appear under the tile's object.
            FrameLoop.Run(1f);
            Transform enemy = FindTransform.findChildContains(tile.myObjInfo.transform, "EnemyTrooper");
            Transform a = FindTransform.findChild(enemy, "Target_0_A"), b = FindTransform.findChild(enemy, "Target_0_B");
            // The shot is fired only once the Target_0_A and Target_0_B points are within 0.09
            // units of each other, and that shot wins.
            Assert.True(FrameLoop.RunUntil(() => Vector3.Distance(a.position, b.position) <= 0.09f, 5f));
            Mac.RightActionButtonPress();
            Assert.True(attack.Finished);
            Ended(true);
        }

        [Fact]
        public void SquadAttackRunningOutOfTimeFails()
        {
            TacticalScene(77, false);
            Mac.AttackAction = SquadAttackPrefab();
            Attack attack = Order(MicroActionController.ActionType.Attack).GetComponent<Attack>();
            // With no input the game finishes within 25 s, fails and is not on time.
            Assert.True(FrameLoop.RunUntil(() => attack.Finished, 25f));
            Ended(false);
            Assert.False(Mac.ActionOnTime);
        }

        [Fact]
        public void SquadAttackFallBackFails()
        {
            TacticalScene(77, false);
            Mac.AttackAction = SquadAttackPrefab();
            // The tappedFallBack message goes to the game's logic object, and the order ends as a
            // failure.
            Order(MicroActionController.ActionType.Attack).SendMessage("tappedFallBack");
            Ended(false);
        }

        [Fact]
        public void GazeRingAttackQuitFails()
        {
            TacticalScene(77, false);
            Mac.AttackAction = GazeAttackPrefab();
            // The ring is fetched before the order; after a press and a quit, the order fails and
            // the ring object is inactive.
            Attack_GazeMovement ring = GazeRing();
            Order(MicroActionController.ActionType.Attack);
            Mac.RightActionButtonPress();
            Mac.QuitButtonPress();
            Ended(false);
            Assert.False(ring.gameObject.activeSelf);
        }

        GameObject StrikePrefab()
        {
            GameObject go = Prefab("Prefabs/Strike");
            Add<MicroActionLogic>(go, m => m.myType = MicroActionController.ActionType.Strike);
            Add<StrikeMicroAction>(go, s =>
            {
                Wire(s, "BlingHolder", "segTL", "segTR", "segTLcopy", "segTRcopy");
                s.BlingHolder.SetActive(false);
                StrikeMicroAction.SegmentBaseline b = s.MicroGameSettings;
                // Every timing has equal minimum and maximum, so the segments move the same way on
                // every run: 1 s going and coming, a 5 s goal breath delay and a 1 s breath delay.
                b.GoingTimeMin = b.GoingTimeMax = b.ComingTimeMin = b.ComingTimeMax = 1f;
                b.GoalBreathDelayMin = b.GoalBreathDelayMax = 5f;
                b.BreathDelayMin = b.BreathDelayMax = 1f;
            });
            foreach (string name in new[] { "OrderObject- Strike", "StrikeView" })
                Child(new GameObject(name) { tag = "StrikeTarget" }, "CamAnchor");
            foreach (string tag in new[] { "StrikeDestroyed", "WholeObjects" })
                Child(new GameObject(tag) { tag = tag }, "Part", tag == "WholeObjects");
            GameObject orbital = new GameObject("OrbitalStrike");
            // The object is kept inactive while its components are added and wired, so their Awake
            // runs only on SetActive(true) with the fields already set.
            orbital.SetActive(false);
            orbital.AddComponent<GameObjectPoolList>();
            Add<OrbitalStrikeManagerLocal>(orbital, o =>
            {
                Wire(o, "Target");
                SetField(o, "_OrbitalStrikePrefab", Prefab("Prefabs/OrbitalShot"));
                SetField(o, "_SmokeEffectPrefab", Prefab("Prefabs/Smoke"));
            });
            orbital.SetActive(true);
            return go;
        }

        [Fact]
        public void StrikeLocksBothSegmentsAtTheGoalAndFiresTheOrbitalStrike()
        {
            TacticalScene(77, false);
            Mac.StrikeAction = StrikePrefab();
            StrikeMicroAction strike = Order(MicroActionController.ActionType.Strike).GetComponent<StrikeMicroAction>();
            // After 2 s of those fixed timings a press finishes the game with FinalPercent 50 and
            // a success.
            FrameLoop.Run(2f);
            Mac.RightActionButtonPress();
            Assert.True(strike.Finished);
            Assert.Equal(50, strike.FinalPercent);
            Ended(true);
            Assert.True(GameObject.FindWithTag("StrikeDestroyed").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void StrikeQuitFailsAndGivesTheCameraBack()
        {
            TacticalScene(77, false);
            Mac.StrikeAction = StrikePrefab();
            // The inset camera is moved to another parent for the order and returned to its
            // recorded parent after the quit.
            Transform camParent = InsetCam.transform.parent;
            Order(MicroActionController.ActionType.Strike);
            Assert.NotEqual(camParent, InsetCam.transform.parent);
            Mac.QuitButtonPress();
            Ended(false);
            Assert.Equal(camParent, InsetCam.transform.parent);
        }

        GameObject HackPrefab(int rings)
        {
            GameObject go = Prefab("Prefabs/Hack");
            MicroActionLogic mal = Add<MicroActionLogic>(go, m => m.myType = MicroActionController.ActionType.Hack);
            Circle[] circles = new Circle[rings];
            for (int i = 0; i < rings; i++)
            {
                GameObject ring = Child(go, "Ring" + i);
                ring.AddComponent<Image>();
                // Ring 0 is a Goal, stored as a Circle; the other rings are plain Circles.
                circles[i] = i == 0 ? (Circle)Add<Goal>(ring) : Add<Circle>(ring);
            }
            GameObject laser = Child(go, "Laser");
            laser.AddComponent<Animator>();
            Add<Laser>(laser);
            laser.AddComponent<RotationRandomizer>();
            // CircleManager's private fields are set by name with the logic, the rings and their
            // count.
            Add<CircleManager>(go, c => { SetField(c, "mal", mal); SetField(c, "circles", circles); SetField(c, "numberOfCircles", rings); });
            Add<HackMinigameManager>(go, h => Wire(h, "checkMark", "timeLimitText"));
            // A camera tagged MainCamera is made along with the prefab.
            new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            return go;
        }

        [Fact]
        public void HackStopsEveryRingOnTheLaserStepAndTheLaserReachesTheGoal()
        {
            TacticalScene(77, false);
            Mac.HackAction = HackPrefab(2);
            MicroActionLogic mal = Order(MicroActionController.ActionType.Hack);
            Circle[] rings = mal.GetComponentsInChildren<Circle>();
            Laser laser = mal.GetComponentInChildren<Laser>();
            FrameLoop.Step();
            // The rings are stopped from the last to the first.
            for (int i = rings.Length - 1; i >= 0; i--)
            {
                Circle ring = rings[i];
                // The stop step depends on the turn: with randomDir -1 it is 12 minus the laser's
                // step, otherwise the laser's step, so a laser at step 3 gives 9 or 3.
                int stop = ring.randomDir == -1 ? 12 - laser.placedInStep : laser.placedInStep;
                // The press comes one step before the stop, at (stop + 11) % 12, so stop 0 is
                // pressed at 11; the ring then settles exactly on stop.
                Assert.True(FrameLoop.RunUntil(() => ring.stepping && ring.circleStepsMoved == (stop + 11) % 12, 30f));
                Mac.RightActionButtonPress();
                Assert.True(FrameLoop.RunUntil(() => !ring.stepping, 2f));
                Assert.Equal(stop, ring.circleStepsMoved);
                Mac.LeftActionButtonPress();
            }
            // With every ring stopped the laser fires, but success is set only once OnLaserHitGoal
            // arrives.
            Assert.True(laser.GetComponent<Animator>().GetBool("Fire"));
            Assert.False(mal.ActionSuccess);
            laser.SendMessage("OnLaserHitGoal");
            Assert.True(mal.ActionSuccess);
            Ended(true);
        }

        [Fact]
        public void HackQuitFails()
        {
            TacticalScene(77, false);
            Mac.HackAction = HackPrefab(2);
            Order(MicroActionController.ActionType.Hack);
            Mac.QuitButtonPress();
            Ended(false);
        }

        [Fact]
        public void MiniGamesTakeDifficultyAlertAndBonusesFromTheController()
        {
            TacticalScene(77, false);
            PersistentItemData items = Build<PersistentItemData>("Items");
            // difficultyUp and attackUp are set at index 3, and two RiseAlertLevel calls come
            // before the order.
            items.PlayersPowerUps.difficultyUp[3] = true;
            items.PlayersPowerUps.attackUp[3] = true;
            Mac.HackAction = HackPrefab(2);
            FrameLoop.Step();
            Mac.RiseAlertLevel();
            Mac.RiseAlertLevel();
            MicroActionLogic mal = Order(MicroActionController.ActionType.Hack);
            // The expected values are a difficulty of 3 + 2 + 1 = 6, alert level 2, attack bonus 1
            // and armor bonus 0.
            Assert.Equal(3 + 2 + 1, mal.Difficulty);
            Assert.Equal(2, mal.AlertLevel);
            Assert.Equal(1, mal.AttackBonus);
            Assert.Equal(0, mal.ArmorBouns);
            // The private hack time limit is expected to be 20 - 2 * 3 = 14.
            Assert.Equal(20f - 2 * 3, GetField<float>(mal.GetComponent<HackMinigameManager>(), "hackTimeLimit"));
        }

        [Fact]
        public void ReconOrdersOnlyOnceTheHeadAimsAtTheGoalPointAndFindsTheDataTape()
        {
            TacticalScene(77, false);
            Mac.ReconAction = Prefab("Prefabs/ReconConfirm");
            Mac.ReconAction.AddComponent<TrueReconLogic>();
            FrameLoop.Step();
            string[] rows = Layout().Split('/');
            // The recon tile is the first 'R' in the layout rows split on '/'; in rows "..../..R."
            // that is y = 1, x = 2.
            int y = Array.FindIndex(rows, r => r.Contains('R')), x = rows[y].IndexOf('R');
            Grid.TurnOnTrooperTile(x, y, 0);
            tile = Grid.GetTileInfo(x, y);
            // The trigger enter tagged Player activates the recon on that tile.
            Touch(tile, "OnTriggerEnter", "Player");
            TrueRecon recon = tile.myObjInfo.ReConInfo;
            GazeMicroActionTarget target = recon.GetComponentInChildren<GazeMicroActionTarget>();

            // After 3 s the recon is active, but its target is not targetable and no order has
            // been given (lastOrder stays -1).
            FrameLoop.Run(3f);
            Assert.True(recon.Active);
            Assert.False(target.isTargetable);
            Assert.Equal(-1, Mac.lastOrder);

            VideoService.SensorData head = VideoService.Sensors();
            // With these two head motor readings the Recon order is given within 2.2 s.
            head.motor_left_right = 55;
            head.motor_up_down = 45;
            FrameLoop.Run(2.2f);
            Assert.Equal((int)MicroActionController.ActionType.Recon, Mac.lastOrder);
            Mac.RightActionButtonPress();
            Assert.True(FrameLoop.RunUntil(() => Mac.ActionFinished, 3f));
            FrameLoop.Run(1.2f);
            Assert.True(Mac.ActionResult);
            // A found recon leaves the tile empty and counts one find in the mission info.
            Assert.Equal(TileInfo.tileState.empty, tile.myTileState);
            Assert.Equal(1, Level.MyMissionInfo.ReconFoundCount);
        }

        [Fact]
        public void ReconLookTurnsTheInsetCameraWithThePhoneAndEasesBack()
        {
            // The camera tagged InsetCamera is created before the look logic.
            GameObject cam = new GameObject("InsetCamera") { tag = "InsetCamera" };
            ReconLogic look = Make<ReconLogic>();
            // The attitude when the look is toggled on is the baseline; turning 30 degrees about z
            // from it turns the camera by more than 20 degrees in one frame.
            Input.gyro.attitude = Quaternion.Euler(10, 0, 0);
            look.ToggleReconLook();
            Input.gyro.attitude = Quaternion.Euler(10, 0, 30);
            FrameLoop.Step();
            Assert.True(Quaternion.Angle(Quaternion.identity, cam.transform.rotation) > 20f);
            // Toggling off blocks looking while the camera eases back; after 1.2 s looking is
            // allowed again and the camera is within 0.1 degree of identity.
            look.ToggleReconLook();
            Assert.False(look.CanLook);
            FrameLoop.Run(1.2f);
            Assert.True(look.CanLook);
            Assert.True(Quaternion.Angle(Quaternion.identity, cam.transform.rotation) < 0.1f);
        }

        [Fact]
        public void FallBackOrderResetsTheLookAndThePowerUps()
        {
            TacticalScene(77, false);
            PersistentItemData items = Build<PersistentItemData>("Items");
            items.PlayersPowerUps.armorUp[0] = true;
            FrameLoop.Step();
            // The fall back order clears the armor power-up set above, turns the look off and
            // leaves no active game.
            Mac.OrderSelect((int)MicroActionController.ActionType.FallBack);
            Assert.False(items.PlayersPowerUps.armorUp[0]);
            Assert.False(Look.isActive);
            Assert.Null(Mac.ActiveMAL);
        }
    }
}
