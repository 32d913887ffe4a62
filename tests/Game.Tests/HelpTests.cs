/*
 * Tests the help screens and help bubbles against scenes built entirely in code. Each test calls
 * Services(), builds a hierarchy under Root with Child, wires the components' fields (public ones
 * directly, others by name through SetField) and activates the root. It then drives time with
 * FrameLoop.Step, Run or RunUntil before asserting on shown text, active flags, collider states or
 * the active scene. The dialog tests rely on HelpAssets running first, because it creates the
 * HelpService and the billboard prefab that HelpService.HelpMe and DialogService.First show.
 * Dialog and the Lerper helpers then assemble the question and answer objects those services copy.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using ZalleRia;
using static Game.Tests.ScreenParts;

namespace Game.Tests
{
    public class HelpTests : Stage
    {
        /// <summary>
        /// Makes a named child with a bare Text component, for fields that only need a text target
        /// and no Localize.
        /// </summary>
        static Text Plain(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<Text>();
        }

        [Fact]
        public void HelpControlOpensThePanelForItsSceneAndClosesItAfterTheFade()
        {
            Services();
            GameObject root = Root("help");
            // The HelpControl is added before its fields are set, and nothing runs until Activate
            // and the first Step.
            HelpControl help = Child(root, "HelpControl").AddComponent<HelpControl>();
            // Sentry_Scene is what makes the panel open with the "Sentry" title and the sentry
            // help text asserted below.
            help.CurrentSceneType = HelpControl.ScenesType.Sentry_Scene;
            string[] icons = { "BatteryPip", "RSSI_100", "RSSI_75", "RSSI_50", "RSSI_25", "RSSI_0" };
            // The icon names double as the private field names, so each Image lands in the field
            // of the same name.
            foreach (string icon in icons) SetField(help, icon, Child(root, icon).AddComponent<Image>());
            foreach (string part in new[] { "InformationButton", "CloseButton", "HelpPanel" }) SetField(help, part, Child(root, part));
            SetField(help, "Title", Plain(root, "title"));
            SetField(help, "Help", Plain(root, "help"));
            Animator animator = Child(root, "animator").AddComponent<Animator>();
            SetField(help, "AnimatorController", animator);
            Activate(root);
            // One frame lets the control start up and set the signal icons before they are read.
            FrameLoop.Step();

            // With no robot connected only the empty signal icon shows.
            Assert.Equal(new[] { false, false, false, false, true }, icons.Skip(1).Select(n => root.transform.Find(n).gameObject.activeSelf).ToArray());

            // Opening swaps the information button for the panel and fills the title and help text
            // for the chosen scene type.
            help.OnOpneHelpPanel();
            Assert.True(root.transform.Find("HelpPanel").gameObject.activeSelf);
            Assert.False(root.transform.Find("InformationButton").gameObject.activeSelf);
            Assert.Equal("Sentry", root.transform.Find("title").GetComponent<Text>().text);
            Assert.Equal("The trooper stands guard and reacts to what it sees.", root.transform.Find("help").GetComponent<Text>().text);

            // Closing does not hide the panel at once: it sets the animator's FadeOut flag and the
            // panel goes only after a delay.
            help.OnClosehelpPanel();
            Assert.True(animator.GetBool("FadeOut"));
            // The two runs bracket that delay: the panel is still shown at 0.7 s and hidden by 0.9
            // s, when the information button returns.
            FrameLoop.Run(0.7f);
            Assert.True(root.transform.Find("HelpPanel").gameObject.activeSelf);
            FrameLoop.Run(0.2f);
            Assert.False(root.transform.Find("HelpPanel").gameObject.activeSelf);
            Assert.True(root.transform.Find("InformationButton").gameObject.activeSelf);
        }

        [Fact]
        public void PhasmaTypesTheMessageThenItsContinueButtonRunsTheCallbackOnce()
        {
            // The language is stored before Services() runs, and the message checked below is the
            // German text of WELCOMEA1.
            PlayerPrefs.SetString("Language", "german");
            Services();
            GameObject root = Root("phasma");
            GameObject host = Child(root, "PhasmaHelp");
            PhasmaHelp phasma = host.AddComponent<PhasmaHelp>();
            // The on and off animations are attached to the host under the names PhasmaHelpOn and
            // PhasmaHelpOff before the scene is activated.
            Bling(host, "PhasmaHelpOn", "t=0.3", "s=1", "t=0", "call=onDone");
            Bling(host, "PhasmaHelpOff", "t=0.3", "s=0", "t=0", "call=offDone");
            phasma.Wtext = Plain(root, "text");
            phasma.firstOrderLogo1 = Child(root, "logo1");
            phasma.firstOrderLogo2 = Child(root, "logo2");
            phasma.phasmaImage = Child(root, "phasma");
            phasma.continueButton = GlobalButton(root, "continue", "CONTINUE");
            Activate(root);
            FrameLoop.Step();

            int calls = 0;
            // ShowWithField is static and reaches the PhasmaHelp created above; the callback only
            // counts how often it runs.
            PhasmaHelp.ShowWithField("WELCOMEA1", r => calls++);
            // Straight after the call the first logo is shown while the phasma image is still
            // hidden.
            Assert.True(phasma.firstOrderLogo1.activeSelf);
            Assert.False(phasma.phasmaImage.activeSelf);
            // After 0.4 s the message is only partly typed: it begins with "Wi" but is not yet the
            // whole sentence.
            FrameLoop.Run(0.4f);
            Assert.StartsWith("Wi", phasma.Wtext.text);
            Assert.NotEqual("Willkommen, Kommandant.", phasma.Wtext.text);

            GlobalButtonIcon icon = phasma.continueButton.icon.GetComponent<GlobalButtonIcon>();
            // The continue icon turns active within 2 s, and by then the whole message is in
            // place.
            Assert.True(FrameLoop.RunUntil(() => icon.Active, 2f));
            Assert.Equal("Willkommen, Kommandant.", phasma.Wtext.text);
            // Two taps give one callback, so a tap after the first is ignored.
            icon.tapped();
            icon.tapped();
            Assert.Equal(1, calls);

            // Off clears the text within 0.5 s.
            PhasmaHelp.Off();
            FrameLoop.Run(0.5f);
            Assert.Equal("", phasma.Wtext.text);
        }

        [Fact]
        public void PhasmaRevealsARichTextRunInOneStep()
        {
            Services();
            GameObject root = Root("phasma");
            PhasmaHelp phasma = Child(root, "PhasmaHelp").AddComponent<PhasmaHelp>();
            phasma.Wtext = Plain(root, "text");
            phasma.continueButton = GlobalButton(root, "continue", "CONTINUE");
            Activate(root);
            FrameLoop.Step();

            // A rich-text run shows how typing treats tags: the bold run must never appear half
            // typed.
            PhasmaHelp.ChangeText("A<b>Go</b>!", r => { });
            System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
            // Over 60 frames each distinct text is recorded once, so seen holds the typing
            // sequence without repeats.
            for (int i = 0; i < 60; i++) { FrameLoop.Step(); if (seen.LastOrDefault() != phasma.Wtext.text) seen.Add(phasma.Wtext.text); }
            Assert.Equal("A<b>Go</b>!", seen.Last());
            // After "A" the next distinct text already holds the whole "<b>Go</b" run, so the tag
            // and its contents appear in a single step.
            Assert.Equal("A", seen[1]);
            Assert.StartsWith("A<b>Go</b", seen[2]);
        }

        [Fact]
        public void GlobalHelpShowsTheFirmwareHelpAndItsButtons()
        {
            Services();
            GameObject root = Root("help");
            GlobalHelp help = Child(root, "GlobalHelp").AddComponent<GlobalHelp>();
            help.title = Plain(root, "title");
            help.body = Plain(root, "body");
            help.button = GlobalButton(root, "close", "CLOSE");
            GlobalHelp_Scene scene = Child(root, "GlobalHelp_Scene").AddComponent<GlobalHelp_Scene>();
            scene.gb = GlobalButton(root, "back", "BACK");
            Activate(root);
            FrameLoop.Step();

            // With nothing else set, the title and body come from the firmware update help texts.
            Assert.Equal("Firmware update", help.title.text);
            Assert.Equal("New firmware is downloaded and sent to the trooper.\n\nKeep the trooper switched on and near the phone until the update ends.", help.body.text);
            // Both the close button and the scene's back button end with their icon colliders
            // enabled within 2 s.
            Assert.True(FrameLoop.RunUntil(() => help.button.icon.GetComponent<BoxCollider>().enabled && scene.gb.icon.GetComponent<BoxCollider>().enabled, 2f));
        }

        /// <summary>
        /// Makes a line template with Text and Localize; FAQ_Scene copies these templates into
        /// content and hides the originals.
        /// </summary>
        static GameObject FaqLine(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Text>();
            go.AddComponent<Localize>();
            return go;
        }

        [Fact]
        public void FaqListsHeadersQuestionsAndAnswersAndItsBackButtonLeaves()
        {
            Services();
            GameObject root = Root("faq");
            FAQ_Scene faq = Child(root, "FAQ_Scene").AddComponent<FAQ_Scene>();
            faq.header = FaqLine(root, "header");
            faq.question = FaqLine(root, "question");
            faq.answer = FaqLine(root, "answer");
            GameObject content = Child(root, "content");
            content.AddComponent<RectTransform>();
            faq.content = content.transform;
            faq.faqData = ScriptableObject.CreateInstance<FaqData>();
            // One header item with only q_key and one question item with both keys, which yields
            // three lines: a header, a question and its answer.
            faq.faqData.items = new[]
            {
                new FaqItem { q_key = "SENTRY_HELP_TITLE", is_header = true },
                new FaqItem { q_key = "CANNOT_CONNECT_HELP_PROMPT", a_key = "CANNOT_CONNECT_HELP_SOLUTION" },
            };
            GameObject back = Child(root, "back");
            // The back button is built by hand with every part its logic touches: the text, a back
            // image with a collider, a canvas group, an image and an audio player holding a single
            // 0.1 s tap clip.
            CFLongButtonLogic button = back.AddComponent<CFLongButtonLogic>();
            button.props.key = "BACK";
            button.text = FaqLine(back, "text").GetComponent<Localize>();
            button.backImage = Child(back, "backImage").transform;
            button.backImage.gameObject.AddComponent<BoxCollider>();
            button.cg = back.AddComponent<CanvasGroup>();
            button.image = back.AddComponent<Image>();
            button.audioplayer = back.AddComponent<COREAudioPlayer>();
            button.audioplayer.myAudioSource = back.AddComponent<AudioSource>();
            button.audioplayer.MyClips = ScriptableObject.CreateInstance<SOAudioClipContainer>();
            button.audioplayer.MyClips.MyAudioClips = new[] { Clip("tap", 0.1f) };
            faq.backbutton = button;
            Activate(root);
            FrameLoop.Step();

            Text[] lines = content.GetComponentsInChildren<Text>();
            // The content lines follow item order, each showing its localized text.
            Assert.Equal(new[] { "Sentry", "Is your phone on this network?", "Join that network on your phone, then try again." }, lines.Select(t => t.text).ToArray());
            // The content height is the sum of the three line heights, 73 + 116 + 130 = 319, for
            // the header, question and answer.
            Assert.Equal(73f + 116f + 130f, content.GetComponent<RectTransform>().sizeDelta.y);
            // The templates themselves stay hidden once the list is built.
            Assert.False(faq.header.activeSelf || faq.question.activeSelf || faq.answer.activeSelf);

            // The touch is sent only once the back image's collider is on; one frame later the
            // active scene is "consolefound".
            Assert.True(FrameLoop.RunUntil(() => button.backImage.GetComponent<BoxCollider>().enabled, 2f));
            button.OnTouchUp();
            FrameLoop.Step();
            Assert.Equal("consolefound", ActiveScene);
        }

        /// <summary>
        /// Builds a lerper with fresh empty events, no step events and a straight curve from (0,0)
        /// to (1,1) with slope 1, running for the given seconds. The events exist before callers
        /// add listeners to them.
        /// </summary>
        static T Lerper<T>(GameObject go, float seconds) where T : CORE_LerpHelperBase
        {
            T l = go.AddComponent<T>();
            l.OnPlayEvent = new UnityEvent();
            l.OnDoneEvent = new UnityEvent();
            l.StepEvents = new StepEvent[0];
            l.ActivationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            l.ActivationTime = seconds;
            return l;
        }

        /// <summary>
        /// Adds a child named "text" with Text and Localize and a 0.1 s TextColorLerper aimed at
        /// that Text. It returns the lerper so callers can hook its done event.
        /// </summary>
        static TextColorLerper LocalizedText(GameObject parent)
        {
            GameObject go = Child(parent, "text");
            Text text = go.AddComponent<Text>();
            go.AddComponent<Localize>();
            TextColorLerper l = Lerper<TextColorLerper>(go, 0.1f);
            l.TargetText = text;
            return l;
        }

        // The world canvas and HelpService with its billboard prefab, kept under an inactive holder for
        // the dialogs' prefabs.
        internal static GameObject HelpAssets()
        {
            new GameObject("WorldCanvas").AddComponent<WorldCanvasService>();
            GameObject assets = Root("assets");
            GameObject billboard = Child(assets, "billboard");
            billboard.AddComponent<Image>();
            HelpBillboard board = billboard.AddComponent<HelpBillboard>();
            board.lerper = Lerper<ImageColorLerper>(billboard, 0.1f);
            // The billboard's own OnDone runs when its 0.1 s lerper finishes.
            board.lerper.OnDoneEvent.AddListener(board.OnDone);
            // The billboard object is handed to the HelpService as its prefab while it stays under
            // the assets holder.
            new GameObject("HelpService").AddComponent<HelpService>().billboardPrefab = billboard;
            return assets;
        }

        // The billboard, question and answer prefabs of a help dialog, as assets under an inactive holder.
        internal static HelpDialog Dialog(GameObject assets, string question, string answer)
        {
            HelpDialog d = ScriptableObject.CreateInstance<HelpDialog>();
            d.question_key = question;
            d.question = Child(assets, "question");
            // The question is 400 by 100 and the answer button 200 by 50.
            d.question.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 100f);
            LocalizedText(d.question);
            d.shortAnswer = Child(assets, "answer");
            d.shortAnswer.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 50f);
            HelpAnswerButton button = d.shortAnswer.AddComponent<HelpAnswerButton>();
            button.image = d.shortAnswer.AddComponent<Image>();
            button.lerper = Lerper<ImageColorLerper>(d.shortAnswer, 0.1f);
            // The image and text lerpers report to the button's lerperDone and textLeperDone.
            button.lerper.OnDoneEvent.AddListener(button.lerperDone);
            button.textColorLerper = LocalizedText(d.shortAnswer);
            button.textColorLerper.OnDoneEvent.AddListener(button.textLeperDone);
            // The long answer reuses the short answer object.
            d.longAnswer = d.shortAnswer;
            // A single answer whose key is the given answer text.
            d.answers = new[] { new HelpDialog.Answer { key = answer } };
            return d;
        }

        [Fact]
        public void DialogTreeShowsABubbleAndItsAnswerLeadsToTheNextOne()
        {
            Services();
            MainCamera();
            GameObject assets = HelpAssets();
            DialogService dialogs = new GameObject("DialogService").AddComponent<DialogService>();

            DialogService.DialogResponse first = new DialogService.DialogResponse { dialog = ScriptableObject.CreateInstance<DialogItem>() };
            first.dialog.helpDialog = Dialog(assets, "CANNOT_CONNECT_HELP_PROMPT", "YES");
            // The first dialog offers NO and YES; only YES, at index 1, has a listener, and that
            // listener calls next(1) on the service.
            first.responses = new[] { new DialogService.DialogEvent("NO"), new DialogService.DialogEvent("YES") };
            first.responses[1].response.AddListener(() => dialogs.next(1));
            DialogService.DialogResponse second = new DialogService.DialogResponse { dialog = ScriptableObject.CreateInstance<DialogItem>(), responses = new DialogService.DialogEvent[0] };
            second.dialog.helpDialog = Dialog(assets, "CANNOT_CONNECT_HELP_SOLUTION", "OK");
            GameObject robot = new GameObject("robot");
            // First starts at dialog 0 over the robot's transform, offset one unit up.
            DialogService.First(0, new DialogService.Target { transform = robot.transform, offset = Vector3.up, dialogs = new[] { first, second } });

            // The billboard exists straight after First, but its answer button starts hidden,
            // hence the includeInactive search.
            HelpBillboard shown = Object.FindObjectOfType<HelpBillboard>();
            HelpAnswerButton yes = shown.GetComponentInChildren<HelpAnswerButton>(true);
            Assert.Equal("Is your phone on this network?", shown.GetComponentInChildren<Text>().text);
            Assert.False(yes.gameObject.activeSelf);
            // The answer appears within 1 s with the YES text, and 0.3 s more pass before it is
            // touched.
            Assert.True(FrameLoop.RunUntil(() => yes.gameObject.activeSelf, 1f));
            Assert.Equal("YES", yes.GetComponentInChildren<Text>().text);
            FrameLoop.Run(0.3f);

            // A touch down then up picks YES. The button is destroyed within 3 s (Unity's null
            // check), and a new billboard with the second dialog's question appears within 1 s.
            yes.touchDown();
            yes.touchUp();
            Assert.True(FrameLoop.RunUntil(() => yes == null, 3f));
            Assert.True(FrameLoop.RunUntil(() => Object.FindObjectOfType<HelpBillboard>() != null, 1f));
            HelpBillboard next = Object.FindObjectOfType<HelpBillboard>();
            Assert.Equal("Join that network on your phone, then try again.", next.GetComponentInChildren<Text>().text);
            // The new billboard's hs_id is reported as still being helped.
            Assert.True(HelpService.BeingHelped(next.hs_id));
        }

        [Fact]
        public void BubbleDismissedWhileItsAnswersAppearClosesAndReportsDone()
        {
            Services();
            MainCamera();
            HelpDialog d = Dialog(HelpAssets(), "CANNOT_CONNECT_HELP_PROMPT", "YES");
            // Two answers replace the single one so the dismiss happens while answers are still
            // appearing.
            d.answers = new[] { new HelpDialog.Answer { key = "YES" }, new HelpDialog.Answer { key = "NO" } };
            uint done = 0;
            // The callback records the id it is given, so the wait below can match it to the one
            // HelpMe returned.
            HelpService.instance.dismissDone = id => done = id;
            uint hs = HelpService.HelpMe(new HelpService.Target { dialog = d, transform = new GameObject("robot").transform, offset = Vector3.up });
            // Index 0 is the first answer button, found even while inactive.
            HelpAnswerButton first = Object.FindObjectOfType<HelpBillboard>().GetComponentsInChildren<HelpAnswerButton>(true)[0];
            Assert.True(FrameLoop.RunUntil(() => first.gameObject.activeSelf, 1f));
            // Dismissing as soon as the first answer shows still closes the bubble and reports the
            // same id within 4 s.
            HelpService.Dismiss(hs);
            Assert.True(FrameLoop.RunUntil(() => done == hs, 4f));
        }
    }
}
