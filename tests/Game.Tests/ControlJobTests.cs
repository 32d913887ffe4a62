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
            GameObject[] sets = Enumerable.Range(1, 3).Select(i =>
            {
                CreateAction_UI_Set set = Part<CreateAction_UI_Set>("set " + i);
                set.SetIndex = i;
                set.RobotManager = Part<Robot_Manager>("robot", set.gameObject);
                set.RobotManager.RobotMotorList = new List<Robot_Motor>();
                return set.gameObject;
            }).ToArray();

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
            Assert.Equal("1", number.text);

            // Security lines; the user scrolls the second one to the centre, and drags the motion
            // list until Scout Ahead (the second motion) sits there.
            ui.OnSecurity();
            audioArea.position = new Vector3(0f, -75f, 0f);
            actionArea.position = new Vector3(0f, -(8300f / 2f - 550f - 450f), 0f);
            scene.ActionDeltaPosY = 0f;
            FrameLoop.Run(0.2f);
            Assert.Equal("SWS_TM_security_24", scene.AudioKeySellected);
            Assert.Equal("Scout_Ahead", scene.ActionItem.key);
            nameField.text = "guard post";
            ui.OnActionName();

            ui.OnPlayActionDown();
            Assert.Equal("custom action \"Scout_Ahead\" audio \"SWS_TM_security_24\"", WaitFor(3001).Text);

            ui.OnSave();
            FrameLoop.Run(0.1f);
            Assert.Equal("2", number.text);
            Assert.True(saved.activeSelf);
            Assert.Equal("1", saved.transform.Find("number").GetComponent<Text>().text);
            ActionService.CustomActionItem kept = ActionService.FindCustom("1");
            Assert.Equal(new[] { "GUARD POST", "Scout_Ahead", "SWS_TM_security_24" }, new[] { kept.name, kept.action.key, kept.audio_key });
            JSONNode stored = StoredProfile()["custom_actions"][0];
            Assert.Equal("GUARD POST|SECURITY|Scout_Ahead|SWS_TM_security_24",
                         stored["name"] + "|" + stored["cat"] + "|" + stored["action"] + "|" + stored["audio_key"]);
        }

        [Fact]
        public void ManageActionsPlaysRenamesMovesAndDeletesKeepingTheProfile()
        {
            Services();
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

            // Play: a picker that calls the screen back plays the tapped action.
            picker.tappedListItem(PickerItem(picker, "SALUTE"));
            Assert.Equal("custom action \"Affirmative\" audio \"SWS_TM_action_02\"", WaitFor(3001).Text);

            // Rename and move to Security: the picker hands the tapped item to the screen.
            picker.IgnoreCallback = true;
            picker.tappedCategoryAction();
            picker.tappedListItem(PickerItem(picker, "WAVE"));
            Assert.Equal("WAVE", name.text);
            name.text = "wave twice";
            screen.OnNameChanged();
            screen.OnSecurityCategory();
            screen.OnApply();
            FrameLoop.Run(0.1f);
            Assert.Null(PickerItem(picker, "WAVE TWICE"));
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
            Assert.Equal(new[] { "2" }, ProfileService.Actions.Select(a => a.id));
        }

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
            PracticeMoveButton forward = Part<SpriteRenderer>("forward").gameObject.AddComponent<PracticeMoveButton>();
            GameObject headGo = Asleep("head");
            headGo.AddComponent<SpriteRenderer>().sprite = BlankSprite(200, 100);
            PracticeHeadControl head = headGo.AddComponent<PracticeHeadControl>();
            head.finger = Part<SpriteRenderer>("finger", headGo).transform;
            head.acceptInput = true;
            headGo.SetActive(true);
            go.SetActive(true);
            FrameLoop.Run(2.1f);
            Assert.Equal("training ON walk steps 10 turn steps 5 language EN", WaitFor(3005).Text);

            // Walks are paced: a second tap within two seconds sends nothing.
            forward.SendMessage("tapDownOn");
            forward.SendMessage("tapDownOn");
            FrameLoop.Run(2.1f);
            forward.SendMessage("tapDownOn");
            head.SendMessage("tapUpOn");
            scene.selector.tappedCategoryRecon();
            scene.selector.tappedListItem(PickerItem(scene.selector, "HOLD"));
            Assert.Equal("custom action \"Stand_Back\" audio \"SWS_TM_scout_13\"", WaitFor(3001).Text);
            Assert.Equal(new[] { "walk FORWARD 10 steps", "walk FORWARD 10 steps" }, Got(1060).Select(c => c.Text));
            Assert.Equal("gaze LR 50 UD 50 duration 500 ms", WaitFor(3000).Text);

            scene.streamButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => scene.arimage.texture != null, 5f, realTime: true));
            int streaming = Robot.Received.Count;
            scene.streamButton.tapped();
            Assert.Equal("video stream OFF", WaitFor(88, streaming).Text);
            Assert.Equal("video stream ON", Got(88)[0].Text);

            int before = Robot.Received.Count;
            UnityEngine.Object.Destroy(go);
            FrameLoop.Step();
            Assert.Equal("training OFF walk steps 10 turn steps 5 language EN", WaitFor(3005, before).Text);
        }

        void SceneLoads()
        {
            SoundService sound = Make<SoundService>("SoundService");
            sound.GlobalSfx = new AudioClip[0];
            sound.GlobalMusic = new AudioClip[0];
            GameObject host = Asleep("SceneService");
            host.AddComponent<SceneService>();
            host.AddComponent<Fader>();
            host.SetActive(true);
        }

        [Fact]
        public void MenusSpeakTheirLineLoadTheChosenSceneAndPollTheSensors()
        {
            Services();
            SceneLoads();
            ConnectRobot();
            Make<VideoService>().sensordata = new VideoService.SensorData();
            ModeSelection_Scene modes = Part<ModeSelection_Scene>("ModeSelection_Scene");
            modes.trainingButton = Button("training");
            modes.missionButton = Button("mission");
            modes.sentryButton = Button("sentry");
            modes.backButton = Button("back");
            modes.sendButton = SendButton();
            FrameLoop.Step();

            modes.trainingButton.tapped();
            Assert.Equal("speak \"SWS_MENU_training_01\"", WaitFor(1040).Text);
            FrameLoop.Run(5.1f);
            WaitFor(4000);
            Assert.True(FrameLoop.RunUntil(() => VideoService.Sensors().voltage == 200, 3f, realTime: true));
            modes.sendButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "training", 2f));

            int before = Robot.Received.Count;
            Training_Scene training = Part<Training_Scene>("Training_Scene");
            training.createButton = Button("create");
            training.practiceButton = Button("practice");
            training.manageButton = Button("manage");
            training.backButton = Button("back");
            training.sendButton = SendButton();
            FrameLoop.Step();
            training.sendButton.tapped();
            training.manageButton.tapped();
            Assert.Equal("speak \"SWS_TM_MENU_manage_01\"", WaitFor(1040, before).Text);
            training.sendButton.tapped();
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "ManageActions", 2f));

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

        [Fact]
        public void ScriptEditorCompilesTheTypedScriptAndPushesIt()
        {
            Services();
            LocalProfile();
            ConnectRobot();
            ActionEditor_Scene editor = Part<ActionEditor_Scene>("ActionEditor_Scene");
            editor.fileField = Part<InputField>("file");
            editor.editorField = Part<InputField>("editor");
            editor.editorField.lineType = InputField.LineType.MultiLineNewline;
            editor.statusText = Part<Text>("status");
            editor.spaceToggle = Part<Toggle>("spaces");
            FrameLoop.Step();

            editor.editorField.text = "LABEL BEGIN\nWAV SWS_TM_security_35\nWAIT_WAV\nMOVE_MOTOR HEAD_LR 20 300\nWAIT_MOTORS\n";
            editor.showspaces(true);
            editor.editorField.text += "MOVE_MOTOR~HEAD_LR~50~300\nSPIN~AROUND\nWAIT_MOTORS\n";
            editor.fileField.text = Path.Combine(DataPath, "look.action_t");
            editor.save();
            editor.push();

            WaitFor(3002);
            Assert.Equal("LABEL BEGIN\nWAV SWS_TM_security_35\nWAIT_WAV\nMOVE_MOTOR HEAD_LR 20 300\nWAIT_MOTORS\nMOVE_MOTOR HEAD_LR 50 300\nWAIT_MOTORS",
                         Robot.Scripts.Last());
            Assert.StartsWith("LABEL BEGIN\nWAV SWS_TM_security_35\n", File.ReadAllText(editor.fileField.text));
        }
    }
}
