using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RobotStandIn;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using Xunit;

namespace Game.Tests
{
    // The robot control jobs, each run from its scene script with the robot stand-in on the app's
    // link and the profile kept on the phone.
    public class ControlJobTests : ControlStage
    {
        /// <summary>
        /// Picks a security line and a motion by scroll position, names the action, plays it on the
        /// robot, then saves it. It then checks the counter, the saved panel, the in-memory list
        /// and the stored profile.
        /// </summary>
        [Fact]
        public void CreateActionPlaysAndSavesTheChosenMotionAndLine()
        {
            Services();
            LocalProfile();
            ConnectRobot();

            // The two scrolling lists, their button prefabs and the three preview sets.
            RectTransform audioArea = Part<RectTransform>("audio area");
            GameObject audioRoot = Child(audioArea.gameObject, "audio buttons");
            GameObject audioPrefab = Prefab("audio button");
            Wire(audioPrefab.AddComponent<CreateAction_UI_AudioButton>(), "_Text", Part<Text>("text", audioPrefab));
            RectTransform actionArea = Part<RectTransform>("action area");
            GameObject actionRoot = Child(actionArea.gameObject, "action buttons");
            GameObject actionPrefab = Prefab("action button");
            Wire(actionPrefab.AddComponent<CreateAction_UI_ActionButton>(), "_Text", Part<Text>("text", actionPrefab),
                 "_RenderTextire1", Child(actionPrefab, "rt1"), "_RenderTextire2", Child(actionPrefab, "rt2"), "_RenderTextire3", Child(actionPrefab, "rt3"));
            // Builds the three preview sets with SetIndex 1, 2 and 3, each with its own
            // Robot_Manager child; the array order feeds _Set1 to _Set3 below.
            GameObject[] sets = Enumerable.Range(1, 3).Select(i =>
            {
                CreateAction_UI_Set set = Part<CreateAction_UI_Set>("set " + i);
                set.SetIndex = i;
                set.RobotManager = Part<Robot_Manager>("robot", set.gameObject);
                return set.gameObject;
            }).ToArray();

            // The scene script and CreateAction_UI share this object, which stays inactive until
            // both are fully wired.
            GameObject sceneGo = Asleep("CreateAction_Scene");
            CreateAction_Scene scene = Wire(sceneGo.AddComponent<CreateAction_Scene>(),
                "_AudioButtonsRoot", audioRoot, "_AudioButtonPrefab", audioPrefab, "_AudioScrollArea", audioArea.gameObject,
                "_AudioScrollRect", Part<ScrollRect>("audio scroll"),
                "_ActionButtonsRoot", actionRoot, "_ActionButtonPrefab", actionPrefab, "_ActionScrollArea", actionArea.gameObject,
                "_ActionScrollRect", Part<ScrollRect>("action scroll"), "_DebugText", Part<Text>("debug"),
                "_Set1", sets[0], "_Set2", sets[1], "_Set3", sets[2]);
            GameObject saved = Asleep("saved panel");
            Wire(saved.AddComponent<CreateAction_UI_ActionSaved>(), "_ImageBg", Part<Image>("bg", saved), "_ImagePanel", Part<Image>("panel", saved),
                 "_ImageNumberPanel", Part<Image>("number panel", saved), "_ImageButtonContinue", Part<Image>("continue", saved),
                 "_Text01", Part<Text>("t1", saved), "_Text02", Part<Text>("t2", saved), "_Text04", Part<Text>("number", saved));
            InputField nameField = Part<InputField>("name");
            Text number = Part<Text>("number");
            CreateAction_UI ui = Wire(sceneGo.AddComponent<CreateAction_UI>(), "_InputField", nameField, "_TextNumber", number, "_NewActionSaved", saved);
            sceneGo.SetActive(true);
            FrameLoop.Run(0.1f);
            // Before anything is saved the number reads 1; after the save it reads 2, while the
            // saved panel shows 1, the id of the new action.
            Assert.Equal("1", number.text);

            // Security lines; the user scrolls the second one to the centre, and drags the motion
            // list until Scout Ahead (the second motion) rests there, with no snap left to make.
            ui.OnSecurity();
            audioArea.position = new Vector3(0f, -75f, 0f);
            // Worked number: -(8300 / 2 - 550 - 450) = -(4150 - 1000) = -3150. This is the y at
            // which the assertion below expects Scout_Ahead to be centred.
            actionArea.position = new Vector3(0f, -(8300f / 2f - 550f - 450f), 0f);
            // Set to 0 before the frames run, so the selection read next comes from the positions
            // set just above.
            scene.ActionDeltaPosY = 0f;
            FrameLoop.Run(0.2f);
            Assert.Equal("SWS_TM_security_24", scene.AudioKeySellected);
            Assert.Equal("Scout_Ahead", scene.ActionItem.key);
            // The name is typed in lower case, yet both the kept item and the stored profile hold
            // GUARD POST.
            nameField.text = "guard post";
            ui.OnActionName();

            ui.OnPlayActionDown();
            // The play message quotes the motion key and then the audio key; WaitFor returns the
            // robot message under the given code.
            Assert.Equal("custom action \"Scout_Ahead\" audio \"SWS_TM_security_24\"", WaitFor(3001).Text);

            ui.OnSave();
            FrameLoop.Run(0.1f);
            Assert.Equal("2", number.text);
            Assert.True(saved.activeSelf);
            Assert.Equal("1", saved.transform.Find("number").GetComponent<Text>().text);
            ActionService.CustomActionItem kept = ActionService.FindCustom("1");
            // The in-memory item found by id 1 holds the name, the motion key and the audio key
            // chosen above.
            Assert.Equal(new[] { "GUARD POST", "Scout_Ahead", "SWS_TM_security_24" }, new[] { kept.name, kept.action.key, kept.audio_key });
            // The first stored custom action also records the category SECURITY, chosen by
            // OnSecurity before the scrolling.
            JSONNode stored = StoredProfile()["custom_actions"][0];
            Assert.Equal("GUARD POST|SECURITY|Scout_Ahead|SWS_TM_security_24",
                         stored["name"] + "|" + stored["cat"] + "|" + stored["action"] + "|" + stored["audio_key"]);
        }

        /// <summary>
        /// Plays a saved action, renames it and moves it from Action to Security, then deletes it.
        /// The profile is reloaded after each change to check what was written.
        /// </summary>
        [Fact]
        public void ManageActionsPlaysRenamesMovesAndDeletesKeepingTheProfile()
        {
            Services();
            // The later checks read each array as id, name, category, motion key and audio key;
            // both actions start in ACTION.
            LocalProfile(ProfileWithActions(new[] { "1", "WAVE", "ACTION", "Scout_Ahead", "SWS_TM_action_01" },
                                            new[] { "2", "SALUTE", "ACTION", "Affirmative", "SWS_TM_action_02" }));
            ConnectRobot();
            GameObject go = Asleep("ManageActionControl");
            ActionSelectorControl picker = Selector("selector", go);
            picker.SingleClickCallback = true;
            picker.callbackMethod = "OnItemSellected";
            picker.callbackCategorySelected = "OnCategoryChange";
            InputField name = Part<InputField>("name");
            ManageActionControl screen = go.AddComponent<ManageActionControl>();
            screen.selector = picker;
            screen.streamButton = Switch("stream");
            screen.arimage = Part<Image>("video");
            Wire(screen, "_ActionButton", Part<Image>("action").gameObject, "_ReconButton", Part<Image>("recon").gameObject,
                 "_SecurityButton", Part<Image>("security").gameObject, "_CustomButton", Part<Image>("custom").gameObject, "_ActionName", name);
            go.SetActive(true);
            FrameLoop.Run(0.1f);

            // Play: while the picker calls back the screen's own handler, a tap plays the action.
            picker.tappedListItem(PickerItem(picker, "SALUTE"));
            Assert.Equal("custom action \"Affirmative\" audio \"SWS_TM_action_02\"", WaitFor(3001).Text);

            // Rename and move to Security: now the picker hands the tapped item to the screen.
            picker.IgnoreCallback = true;
            picker.tappedCategoryAction();
            picker.tappedListItem(PickerItem(picker, "WAVE"));
            // Tapping the item loads its name into the field as it was saved.
            Assert.Equal("WAVE", name.text);
            name.text = "wave twice";
            screen.OnNameChanged();
            screen.OnSecurityCategory();
            // The new name and category are set first, and OnApply then applies them together.
            screen.OnApply();
            FrameLoop.Run(0.1f);
            // The picker still shows the Action category, so the renamed item, now in Security, is
            // no longer listed there.
            Assert.Null(PickerItem(picker, "WAVE TWICE"));
            // Reloading before the checks makes them read what OnApply stored rather than only the
            // list in memory.
            ReloadProfile();
            ActionService.CustomActionItem moved = ActionService.FindCustom("1");
            Assert.Equal("WAVE TWICE", moved.name);
            Assert.Equal(ActionService.AudioCategory.SECURITY, moved.cat);

            // Delete it from the Security list.
            picker.tappedCategorySecurity();
            picker.tappedListItem(PickerItem(picker, "WAVE TWICE"));
            screen.OnDelete();
            FrameLoop.Run(0.1f);
            ReloadProfile();
            Assert.Null(ActionService.FindCustom("1"));
            // Only action 2, never touched, is left after the delete.
            Assert.Equal(new[] { "2" }, ProfileService.Actions.Select(a => a.id));
        }

        /// <summary>
        /// Walks, gazes, plays a Recon action, toggles the video stream, and checks the training
        /// messages sent at start-up and on teardown.
        /// </summary>
        [Fact]
        public void PracticeWalksGazesPlaysStreamsAndTrains()
        {
            Services();
            LocalProfile(ProfileWithActions(new[] { "5", "HOLD", "SCOUT", "Stand_Back", "SWS_TM_scout_13" }));
            ConnectRobot();
            Make<VideoService>();
            GameObject go = Asleep("Practice_Scene");
            Practice_Scene scene = go.AddComponent<Practice_Scene>();
            scene.selector = Selector("selector");
            scene.selector.SingleClickCallback = true;
            scene.arimage = Part<RawImage>("video");
            scene.globalMenuSR = Part<SpriteRenderer>("menu");
            scene.streamButton = Switch("stream");
            // The forward button and the head pad are driven by SendMessage with the tap messages
            // their scripts handle.
            PracticeMoveButton forward = Part<SpriteRenderer>("forward").gameObject.AddComponent<PracticeMoveButton>();
            GameObject headGo = Asleep("head");
            // A 200 by 100 blank sprite gives the head pad its area; the single tap-up below
            // yields the gaze of 50 and 50 checked later.
            headGo.AddComponent<SpriteRenderer>().sprite = BlankSprite(200, 100);
            PracticeHeadControl head = headGo.AddComponent<PracticeHeadControl>();
            head.finger = Part<SpriteRenderer>("finger", headGo).transform;
            head.acceptInput = true;
            headGo.SetActive(true);
            go.SetActive(true);
            FrameLoop.Run(2.1f); // the paces count from start-up
            // The training ON message carries walk steps, turn steps and language; the same text
            // with OFF is checked after the scene is destroyed.
            Assert.Equal("training ON walk steps 10 turn steps 5 language EN", WaitFor(3005).Text);

            // Walks are paced: a second tap within two seconds sends nothing.
            forward.SendMessage("tapDownOn");
            forward.SendMessage("tapDownOn");
            FrameLoop.Run(2.1f);
            forward.SendMessage("tapDownOn");
            head.SendMessage("tapUpOn");
            // The HOLD action, stored with category SCOUT, is found by opening the Recon category.
            scene.selector.tappedCategoryRecon();
            scene.selector.tappedListItem(PickerItem(scene.selector, "HOLD"));
            Assert.Equal("custom action \"Stand_Back\" audio \"SWS_TM_scout_13\"", WaitFor(3001).Text);
            // Three taps give two walk messages: the first two fall within two seconds, so only
            // the first counts, and the third comes after 2.1 s.
            Assert.Equal(new[] { "walk FORWARD 10 steps", "walk FORWARD 10 steps" }, Got(1060).Select(c => c.Text));
            Assert.Equal("gaze LR 50 UD 50 duration 500 ms", WaitFor(3000).Text);

            scene.streamButton.tapped();
            // Waits in real time, up to 5 s, for the first frame to reach the raw image.
            Assert.True(FrameLoop.RunUntil(() => scene.arimage.texture != null, 5f, realTime: true));
            // The count taken here makes WaitFor look only at later messages, so it finds the OFF
            // message and not the earlier ON under the same code.
            int streaming = Robot.Received.Count;
            scene.streamButton.tapped();
            Assert.Equal("video stream OFF", WaitFor(88, streaming).Text);
            Assert.Equal("video stream ON", Got(88)[0].Text);

            int before = Robot.Received.Count;
            // Destroy takes effect at the end of the frame, so one Step is needed before the OFF
            // message can appear.
            UnityEngine.Object.Destroy(go);
            FrameLoop.Step();
            Assert.Equal("training OFF walk steps 10 turn steps 5 language EN", WaitFor(3005, before).Text);
        }

        /// <summary>
        /// Walks the mode, training and sentry menus. In each, a choice speaks its line on the
        /// robot and Send loads the chosen scene.
        /// </summary>
        [Fact]
        public void MenusSpeakTheirLineLoadTheChosenSceneAndPollTheSensors()
        {
            Services();
            SceneServices();
            ConnectRobot();
            Make<VideoService>().sensordata = new VideoService.SensorData(); // its serialized sensor record
            ModeSelection_Scene modes = Part<ModeSelection_Scene>("ModeSelection_Scene");
            modes.trainingButton = Button("training");
            modes.missionButton = Button("mission");
            modes.sentryButton = Button("sentry");
            modes.backButton = Button("back");
            modes.sendButton = SendButton();
            FrameLoop.Step();

            modes.trainingButton.tapped();
            // Tapping a menu button only speaks its line; the scene changes when Send is tapped.
            Assert.Equal("speak \"SWS_MENU_training_01\"", WaitFor(1040).Text);
            // 5.1 s of frames pass before the code-4000 message is awaited and the sensor voltage
            // reads 200.
            FrameLoop.Run(5.1f);
            WaitFor(4000);
            Assert.True(FrameLoop.RunUntil(() => VideoService.Sensors().voltage == 200, 3f, realTime: true));
            modes.sendButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "training", 2f));

            // Each later menu counts from before, so the speak line found is the one that menu
            // sent.
            int before = Robot.Received.Count;
            Training_Scene training = Part<Training_Scene>("Training_Scene");
            training.createButton = Button("create");
            training.practiceButton = Button("practice");
            training.manageButton = Button("manage");
            training.backButton = Button("back");
            training.sendButton = SendButton();
            FrameLoop.Step();
            training.sendButton.tapped(); // nothing chosen yet: stays
            training.manageButton.tapped();
            Assert.Equal("speak \"SWS_TM_MENU_manage_01\"", WaitFor(1040, before).Text);
            training.sendButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "ManageActions", 2f));

            // The count is taken again so the sentry menu's speak line is not matched by the
            // earlier training message.
            before = Robot.Received.Count;
            SentrySelect_Scene sentry = Part<SentrySelect_Scene>("SentrySelect_Scene");
            sentry.startPatrolButton = Button("start");
            sentry.createPatrolButton = Button("create");
            sentry.backButton = Button("back");
            sentry.sendButton = SendButton();
            FrameLoop.Step();
            sentry.startPatrolButton.tapped();
            Assert.Equal("speak \"SWS_SM_patrol_start_05\"", WaitFor(1040, before).Text);
            sentry.sendButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "startpatrol", 2f));
        }

        /// <summary>
        /// Types a script with spaces shown and hidden, saves it to a file and pushes it. It checks
        /// that the robot gets the compiled lines and the file keeps the typed text.
        /// </summary>
        [Fact]
        public void ScriptEditorCompilesTheTypedScriptAndPushesIt()
        {
            Services();
            LocalProfile();
            ConnectRobot(network: true); // the editor turns on NetworkService's broadcast
            ActionEditor_Scene editor = Part<ActionEditor_Scene>("ActionEditor_Scene");
            editor.fileField = Part<InputField>("file");
            editor.editorField = Part<InputField>("editor");
            editor.editorField.lineType = InputField.LineType.MultiLineNewline;
            editor.statusText = Part<Text>("status");
            editor.spaceToggle = Part<Toggle>("spaces");
            FrameLoop.Step();

            // The text ends in a newline, so the appended text starts on a line of its own.
            editor.editorField.text = "LABEL BEGIN\nWAV SWS_TM_security_35\nWAIT_WAV\nMOVE_MOTOR HEAD_LR 20 300\nWAIT_MOTORS\n";
            editor.showspaces(true); // spaces shown as '~', typing goes on; one word the robot lacks
            // While showspaces is on, spaces are typed as '~'.
            editor.editorField.text += "MOVE_MOTOR~HEAD_LR~50~300\nSPIN~AROUND\nWAIT_MOTORS\n";
            editor.fileField.text = Path.Combine(DataPath, "look.action_t");
            editor.save();
            // save writes to the path in fileField; push sends the script the robot then holds,
            // read back by Script().
            editor.push();

            // The pushed script has '~' turned back into spaces and leaves out SPIN AROUND, the
            // line the robot lacks, while keeping the WAIT_MOTORS after it.
            Assert.Equal(new[] { "LABEL BEGIN", "WAV SWS_TM_security_35", "WAIT_WAV", "MOVE_MOTOR HEAD_LR 20 300", "WAIT_MOTORS",
                                 "MOVE_MOTOR HEAD_LR 50 300", "WAIT_MOTORS" }, Script());
            // Only the start of the file is checked, so it shows the typed text without depending
            // on how the rest was written.
            Assert.StartsWith("LABEL BEGIN\nWAV SWS_TM_security_35\n", File.ReadAllText(editor.fileField.text));
        }

        /// <summary>
        /// Both patrol tests expect these nine steps from the same eight-entry path. Each PAUSE
        /// gives LOOK_LISTEN, each WALK gives WALK FORWARD 6 and TURN_RIGHT gives WALK RIGHT 12.
        /// ACTION gives a WAV line followed by an ACTION line.
        /// </summary>
        static readonly string[] RouteLines = {
            "LOOK_LISTEN 6000 SM HS SN", "WALK FORWARD 6", "LOOK_LISTEN 6000 SM HS SN", "WALK FORWARD 6", "WALK RIGHT 12",
            "WAV SWS_TM_security_24", "ACTION Scout_Ahead", "WALK FORWARD 6", "WALK FORWARD 6" };

        /// <summary>The steps of a patrol script, between LABEL BEGIN and LABEL END.</summary>
        static List<string> Route(List<string> script)
        {
            // SkipWhile keeps the LABEL BEGIN line itself and TakeWhile stops before LABEL END.
            // The prefix filter then drops labels, waits and password lines. With no LABEL BEGIN
            // the result is empty.
            return script.SkipWhile(l => l != "LABEL BEGIN").TakeWhile(l => l != "LABEL END")
                .Where(l => l.StartsWith("WALK ") || l.StartsWith("LOOK_LISTEN") || l.StartsWith("ACTION ") || l.StartsWith("WAV ")).ToList();
        }

        /// <summary>
        /// Draws a route on the grid with a password and an action, pushes and stops it, then saves
        /// it to slot two and reads the saved path back from the profile.
        /// </summary>
        [Fact]
        public void PatrolBuilderPushesTheDrawnRouteStopsItAndSavesItToASlot()
        {
            Services();
            LocalProfile(ProfileWithActions(new[] { "3", "POINT", "SECURITY", "Scout_Ahead", "SWS_TM_security_24" }));
            ConnectRobot();
            // Reloaded so that the custom action with id 3 is known before the picker lists it.
            ReloadProfile();

            GameObject root = Asleep("PatrolBuilder_Scene");
            PatrolBuilder_Scene scene = root.AddComponent<PatrolBuilder_Scene>();
            GameObject bar = Asleep("tab bar", root);
            PatrolTabBar tabs = bar.AddComponent<PatrolTabBar>();
            tabs.moveButton = Short("move", bar);
            tabs.lookButton = Short("look", bar);
            tabs.listenButton = Short("listen", bar);
            tabs.actButton = Short("act", bar);
            bar.SetActive(true);
            GameObject actionPanelGo = Asleep("action panel");
            PatrolScreen grid = PatrolGrid(root, actionPanelGo);
            ActionSelectorControl picker = Selector("action picker", actionPanelGo);
            picker.IgnoreCallback = true;
            picker.SingleClickCallback = true;
            picker.callbackMethod = "OnItemSellected";
            picker.callbackCategorySelected = "OnCategoryChange";
            picker.gameObject.SetActive(false);
            PatrolActionPanel actions = Wire(actionPanelGo.AddComponent<PatrolActionPanel>(), "_PatrolRouteGrid", grid.Grid,
                "_ActionIndexText1", Part<Text>("i1"), "_ActionIndexText2", Part<Text>("i2"), "_ActionIndexText3", Part<Text>("i3"),
                "_ActionTitleText1", Part<Text>("t1"), "_ActionTitleText2", Part<Text>("t2"), "_ActionTitleText3", Part<Text>("t3"),
                "_ButtonDelete1", Part<Button>("d1"), "_ButtonDelete2", Part<Button>("d2"), "_ButtonDelete3", Part<Button>("d3"),
                "_EmptyButon1", Part<Image>("e1"), "_EmptyButon2", Part<Image>("e2"), "_EmptyButon3", Part<Image>("e3"));
            actions.ActionSellection = picker.gameObject;
            GameObject onPatrol = Asleep("patrol panel");
            PatrolPanel patrolPanel = Wire(onPatrol.AddComponent<PatrolPanel>(), "_PasswordSellectorPanel", grid.PasswordPanel,
                "_ActionSellectorPanel", actionPanelGo, "_Help_Password", new GameObject("hp"), "_Help_Actions", new GameObject("ha"),
                "_Help_FirstElement", new GameObject("hf"));
            GameObject saveGo = Asleep("save panel");
            PatrolSavePanel save = saveGo.AddComponent<PatrolSavePanel>();
            // The save panel shares the grid's PatrolData, so saving stores the route drawn on the
            // grid.
            save.patrolData = grid.Data;
            // Each of the four slots gets its image and delete button under the field names
            // suffixed 1 to 4.
            for (int i = 1; i <= 4; i++)
                Wire(save, "BlueButtonImage_" + i, Part<Image>("slot " + i), "DeleteButton_" + i, Part<Button>("delete " + i));
            Wire(save, "PatrolPanel", onPatrol, "PasswordPanel", grid.PasswordPanel, "ActionPanel", actionPanelGo,
                 "MainPanelBackButton", new GameObject("back"));
            Wire(scene, "SavePanel", saveGo);
            scene.PatrolPanel = onPatrol;
            scene.startButton = Long("start");
            scene.saveButton = Long("save");
            scene.backButton = Button("back");
            root.SetActive(true);
            FrameLoop.Run(0.1f);

            // The route: start, a pause, a turn to the right, an action, one more tile; password 4.
            foreach (int[] tap in new[] { new[] { 4, 1 }, new[] { 3, 1 }, new[] { 2, 1 }, new[] { 2, 2 }, new[] { 2, 3 } })
                grid.Cell(tap[0], tap[1]).tapped();
            // A second tap on tile (3,1), then the fourth password button; the pushed script
            // listens for Password4.
            grid.Cell(3, 1).tapped();
            FrameLoop.Step();
            grid.Passwords.GetComponentsInChildren<NoIconShortButton>()[3].tapped();
            // Tile (2,2) is tapped twice before the first action slot is filled; the chosen POINT
            // lands there with icon key 3, its custom id.
            grid.Cell(2, 2).tapped();
            grid.Cell(2, 2).tapped();
            FrameLoop.Step();
            actions.OnActionButton_1();
            picker.tappedCategorySecurity();
            picker.tappedListItem(PickerItem(picker, "POINT"));
            Assert.Equal("3", grid.Cell(2, 2).ActionSelected_1.iconKey);

            scene.startButton.tapped();
            scene.startButton.disassembleComplete(); // the end of its hide animation
            List<string> script = Script();
            Assert.Equal(RouteLines, Route(script));
            // The password is checked by a LISTEN_KEYWORD line with a 5000 wait and the right and
            // wrong labels.
            Assert.Contains("LISTEN_KEYWORD 5000 Password4 PASSWORD_RIGHT PASSWORD_WRONG", script);
            Assert.True(onPatrol.activeSelf);
            patrolPanel.OnStop();
            Assert.Equal("stop patrol", WaitFor(3004).Text);

            // OnButtonTwo saves into profile index 1; index 0 stays empty.
            scene.OnSaveThisPatrol();
            FrameLoop.Step();
            save.OnButtonTwo();
            FrameLoop.Run(0.1f);
            Assert.True(save.ActionTwoLoaded);
            ReloadProfile();
            JSONNode path = ProfileService.LoadPatrol(1)["path"];
            // The path's eight entries read PAUSE, WALK, PAUSE, WALK, TURN_RIGHT, ACTION, WALK,
            // WALK.
            Assert.Equal("PAUSE WALK PAUSE WALK TURN_RIGHT ACTION WALK WALK",
                         string.Join(" ", Enumerable.Range(0, path.Count).Select(i => (string)path[i]["patrol"])));
            // The password is kept on entry 0, the first pause, and the motion and audio keys on
            // entry 5, the ACTION.
            Assert.Equal("Password4|Scout_Ahead|SWS_TM_security_24", path[0]["password"] + "|" + path[5]["action_key"] + "|" + path[5]["audio_key"]);
            Assert.False(ProfileService.HasPatrol(0));
        }

        /// <summary>
        /// Pushes a patrol already in the profile, stops it, then deletes its slot and checks the
        /// profile.
        /// </summary>
        [Fact]
        public void SavedPatrolIsLoadedPushedStoppedAndDeleted()
        {
            Services();
            JSONNode profile = JSON.Parse(ProfileWithActions());
            // Four slots, three marked "empty". Index 2 holds the same eight-entry path the
            // builder test saves, with Password7.
            profile["patrols"] = JSON.Parse("[\"empty\",\"empty\",{\"path\":[" +
                "{\"patrol\":\"PAUSE\",\"password\":\"Password7\"},{\"patrol\":\"WALK\"},{\"patrol\":\"PAUSE\",\"password\":\"Password7\"}," +
                "{\"patrol\":\"WALK\"},{\"patrol\":\"TURN_RIGHT\"},{\"patrol\":\"ACTION\",\"audio_key\":\"SWS_TM_security_24\"," +
                "\"action_key\":\"Scout_Ahead\",\"custom_id\":\"3\"},{\"patrol\":\"WALK\"},{\"patrol\":\"WALK\"}]},\"empty\"]");
            LocalProfile(profile.ToString());
            ConnectRobot();
            ReloadProfile();

            GameObject go = Asleep("StartPatrol_Scene");
            go.AddComponent<PatrolData>();
            StartPatrol_Scene scene = go.AddComponent<StartPatrol_Scene>();
            for (int i = 1; i <= 4; i++)
                Wire(scene, "BlueButtonImage_" + i, Part<Image>("slot " + i), "DeleteButton_" + i, Part<Button>("delete " + i));
            scene.creatPatrolButton = Long("create");
            scene.onPatrolPanel = Asleep("on patrol");
            scene.back = Button("back");
            go.SetActive(true);
            FrameLoop.Run(0.1f);

            scene.OnButtonTwo(); // an empty slot: nothing happens
            Assert.False(scene.onPatrolPanel.activeSelf);
            // The third button reads index 2 and pushes it, giving the same nine route lines as
            // the builder test.
            scene.OnButtonThree();
            List<string> script = Script();
            Assert.Equal(RouteLines, Route(script));
            Assert.Contains("LISTEN_KEYWORD 5000 Password7 PASSWORD_RIGHT PASSWORD_WRONG", script);
            Assert.True(scene.onPatrolPanel.activeSelf);
            scene.onStop();
            Assert.Equal("stop patrol", WaitFor(3004).Text);
            Assert.False(scene.onPatrolPanel.activeSelf);

            // Deleting clears the loaded flag and, after reload, the stored slot.
            scene.OnDeleteButtonThree();
            FrameLoop.Run(0.1f);
            Assert.False(scene.ActionThreeLoaded);
            ReloadProfile();
            Assert.False(ProfileService.HasPatrol(2));
            // Exactly one message under code 3002 is received over the whole test.
            Assert.Equal(1, Got(3002).Count);
        }

        /// <summary>
        /// Trains face slot 1 from the video stream, checks the saved image and the slot flags
        /// file, then deletes the slot.
        /// </summary>
        [Fact]
        public void FaceIdTrainsSlotOneKeepsTheFaceImageAndDeletesIt()
        {
            Services();
            ConnectRobot();
            Make<VideoService>();
            GameObject mainGo = Asleep("IDReg_Main");
            IDReg_Main main = mainGo.AddComponent<IDReg_Main>();
            main.Image1 = Part<Image>("image 1"); main.Image2 = Part<Image>("image 2");
            main.Image3 = Part<Image>("image 3"); main.Image4 = Part<Image>("image 4");
            main.BackupImage1 = Part<Image>("backup 1"); main.BackupImage2 = Part<Image>("backup 2");
            main.BackupImage3 = Part<Image>("backup 3"); main.BackupImage4 = Part<Image>("backup 4");
            GameObject background = new GameObject("2D background");
            GameObject videoGo = Asleep("video panel");
            IDReg_Video video = videoGo.AddComponent<IDReg_Video>();
            video.Videoimage = Part<RawImage>("video", videoGo);
            GameObject lineupGo = Asleep("lineup panel");
            IDReg_LineupPanel lineup = Wire(lineupGo.AddComponent<IDReg_LineupPanel>(), "_Root2D_Background", background,
                "_IDReg_Main", mainGo, "_IDReg_Video", videoGo, "_BackButton", new GameObject("back"),
                "_VideobufferImage", video.Videoimage, "_FailPopupPanel", Asleep("fail popup"));
            Wire(main, "_Root2D_Background", background, "_IDReg_LineupPanel", lineupGo, "_IDReg_VideoPanel", videoGo,
                 "DeleteButton_1", new GameObject("delete 1"), "DeleteButton_2", new GameObject("delete 2"),
                 "DeleteButton_3", new GameObject("delete 3"), "DeleteButton_4", new GameObject("delete 4"));
            mainGo.SetActive(true);
            FrameLoop.Step();

            // Choosing slot 1 turns the video stream on before the lineup panel scans.
            main.OnID_1();
            Assert.Equal("video stream ON", WaitFor(88).Text);
            Assert.True(FrameLoop.RunUntil(() => video.Videoimage.texture != null, 5f, realTime: true));
            // Counting here lets Script(before) read only the script sent by the scan.
            int before = Robot.Received.Count;
            lineup.OnScanButton();
            Assert.Contains("WAIT_TRAIN 10000 1", Script(before));
            string image = Path.Combine(DataPath, "Id1.png");
            Assert.True(FrameLoop.RunUntil(() => File.Exists(image), 5f, realTime: true));
            // IDInfo holds one line per slot, four in all, and only slot 1 is ON after training.
            Assert.Equal(new[] { "ON", "OFF", "OFF", "OFF" }, File.ReadAllLines(Path.Combine(DataPath, "IDInfo")));
            Texture2D face = new Texture2D(2, 2);
            Assert.True(face.LoadImage(File.ReadAllBytes(image)));
            // Decoding the saved PNG and comparing widths shows the face image has the video
            // frame's width.
            Assert.Equal(video.Videoimage.texture.width, face.width);
            // After 3.1 s the lineup panel has closed and main shows slot 1's image.
            FrameLoop.Run(3.1f);
            Assert.True(mainGo.activeSelf);
            Assert.False(lineupGo.activeSelf);
            Assert.True(main.Image1.gameObject.activeSelf);

            before = Robot.Received.Count;
            main.OnDelete_1();
            Assert.Contains("DELETE_FACE 1", Script(before));
            // The flags file changes at once, while the image hides only after the next frame.
            Assert.Equal("OFF", File.ReadAllLines(Path.Combine(DataPath, "IDInfo"))[0]);
            FrameLoop.Step();
            Assert.False(main.Image1.gameObject.activeSelf);
        }
    }
}
