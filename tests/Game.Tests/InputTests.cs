/*
 * Tests touch input and UI elements by feeding touches one phase per frame and checking which
 * component reacts: 2D taps routed by TapService2D to SimpleButton and ScrollerButton, swipes from
 * SwipeService, lone and double taps from TouchInputManager, 3D hits from TouchCaster and
 * ForcedButtonCaster, drag and snap on ScrollerController, controller updates from
 * Core_InputServiceBase, and text field, meter and countdown elements in a UIContainer. World
 * points become screen points through the main camera, so every test that uses OnScreen creates a
 * camera first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalleRia;
using static Game.Tests.ScreenParts;

namespace Game.Tests
{
    public class InputTests : Stage
    {
        /// <summary>
        /// Projects a point on the z = 0 plane through Camera.main; the conversion to Vector2 drops
        /// the depth.
        /// </summary>
        static Vector2 OnScreen(float x, float y)
        {
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        }

        /// <summary>
        /// Each phase takes its own frame, so a Tap is a Began frame then an Ended frame, and the
        /// two points may differ.
        /// </summary>
        static void Touch(Vector2 at, TouchPhase phase)
        {
            Input.SetTouch(at, phase);
            FrameLoop.Step();
        }

        static void Tap(Vector2 down, Vector2 up)
        {
            Touch(down, TouchPhase.Began);
            Touch(up, TouchPhase.Ended);
        }

        static Probe MakeProbe()
        {
            return new GameObject("probe").AddComponent<Probe>();
        }

        /// <summary>
        /// Places a button at local x with a sprite at the given sorting order and a 2D collider;
        /// the tests expect the higher order to take a tap where two buttons overlap.
        /// </summary>
        static T Sprite2D<T>(GameObject root, string name, float x, int order) where T : SimpleButton
        {
            GameObject go = Child(root, name);
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            Sprite(go).sortingOrder = order;
            go.AddComponent<BoxCollider2D>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Each button sends "pressed" to the probe with its own name, so probe.last names the
        /// button that took the tap.
        /// </summary>
        static SimpleButton TapButton(GameObject root, string name, float x, int order, Probe probe)
        {
            SimpleButton b = Sprite2D<SimpleButton>(root, name, x, order);
            b.CallbackObject = probe.gameObject;
            b.CallbackFunction = "pressed";
            b.CallbackMessage = name;
            b.TapSound = "GenericButton";
            return b;
        }

        void TapScreen()
        {
            Services();
            MainCamera();
            new GameObject("TapService2D").AddComponent<TapService2D>();
        }

        [Fact]
        public void TapReachesTheFrontSpriteAndCallsBackOnlyWhenReleasedOnIt()
        {
            TapScreen();
            Probe probe = MakeProbe();
            GameObject root = Root("screen");
            TapButton(root, "back", 0f, 0, probe);
            SimpleButton front = TapButton(root, "front", 0.5f, 5, probe);
            Activate(root);
            FrameLoop.Step();

            // The tap at x 0.25 lies between back at 0 and front at 0.5 and goes to front, the
            // higher sorting order; releasing on it runs the callback and the sound.
            Tap(OnScreen(0.25f, 0f), OnScreen(0.25f, 0f));
            Assert.Equal(1, probe.calls);
            Assert.Equal("front", probe.last);
            Assert.Same(front.gameObject, TapService2D.TappedUpObject());
            Assert.True(SoundService.Playing("GenericButton"));

            // Releasing at (3,3), away from the button, runs no callback.
            Tap(OnScreen(0.25f, 0f), OnScreen(3f, 3f));
            Assert.Equal(1, probe.calls);
            Assert.Null(TapService2D.TappedOffObject());
        }

        [Theory]
        [InlineData("none", "front")]
        [InlineData("allow back", "back")]
        [InlineData("front hidden", "back")]
        [InlineData("front off camera", "back")]
        public void OnlyAllowedVisibleSpritesTakeTheTap(string change, string tapped)
        {
            TapScreen();
            Probe probe = MakeProbe();
            GameObject root = Root("screen");
            SimpleButton back = TapButton(root, "back", 0f, 0, probe);
            SimpleButton front = TapButton(root, "front", 0.5f, 5, probe);
            Activate(root);
            FrameLoop.Step();
            // Allowing back, hiding front's renderer, or moving front to layer 9, which the
            // culling mask set for every case leaves out of view, each sends the tap to back.
            if (change == "allow back") TapService2D.AllowButton(back.gameObject);
            if (change == "front hidden") front.GetComponent<SpriteRenderer>().enabled = false;
            if (change == "front off camera") front.gameObject.layer = 9;
            Camera.main.cullingMask = ~(1 << 9);

            Tap(OnScreen(0.25f, 0f), OnScreen(0.25f, 0f));
            Assert.Equal(tapped, probe.last);
        }

        [Theory]
        [InlineData(0.1f, 1)]
        [InlineData(0.7f, 0)]
        public void ScrollerButtonTakesOnlyAQuickTap(float held, int calls)
        {
            TapScreen();
            Probe probe = MakeProbe();
            GameObject root = Root("screen");
            ScrollerButton button = Sprite2D<ScrollerButton>(root, "card", 0f, 0);
            button.downBling = button.upBling = "";
            button.CallbackObject = probe.gameObject;
            button.CallbackFunction = "ping";
            Activate(root);
            FrameLoop.Step();

            Touch(OnScreen(0f, 0f), TouchPhase.Began);
            // A 0.1-second hold counts as a tap; a 0.7-second hold does not.
            FrameLoop.Run(held);
            Touch(OnScreen(0f, 0f), TouchPhase.Ended);
            Assert.Equal(calls, probe.calls);
        }

        [Theory]
        [InlineData(150f, 0f, "right")]
        [InlineData(-150f, 0f, "left")]
        [InlineData(0f, 150f, "up")]
        [InlineData(150f, 200f, "right")]
        [InlineData(100f, 0f, "")]
        public void SwipeLongerThanTheDistanceReachesItsSubscribers(float dx, float dy, string swiped)
        {
            new GameObject("SwipeService").AddComponent<SwipeService>();
            Dictionary<string, Probe> probes = new Dictionary<string, Probe>();
            foreach (SwipeService.SwipeType type in new[] { SwipeService.SwipeType.RIGHT, SwipeService.SwipeType.LEFT, SwipeService.SwipeType.UP })
            {
                // Probes are keyed by the lower-case type name to match the expected string.
                probes[type.ToString().ToLower()] = MakeProbe();
                SwipeService.Subscribe(probes[type.ToString().ToLower()].gameObject, "ping", type);
            }
            FrameLoop.Step();

            // Swipes start at (400,300) in screen pixels: 150 right, left or up reaches that
            // subscriber, 150 across with 200 up counts as right only, and 100 reaches none, so
            // the swipe distance lies between 100 and 150.
            Tap(new Vector2(400f, 300f), new Vector2(400f + dx, 300f + dy));
            foreach (KeyValuePair<string, Probe> p in probes) Assert.Equal(p.Key == swiped ? 1 : 0, p.Value.calls);
        }

        [Fact]
        public void TouchManagerReportsALoneTapOnceTheDoubleTapTimeHasPassed()
        {
            TouchInputManager touch = new GameObject("TouchInputManager").AddComponent<TouchInputManager>();
            int taps = 0, doubles = 0;
            touch.OnTapped += () => taps++;
            touch.OnDoubleTapped += () => doubles++;
            FrameLoop.Step();

            Vector2 at = new Vector2(400f, 300f);
            // Taps a second apart are each reported as lone taps with no double; two taps on
            // back-to-back frames make one double.
            Tap(at, at);
            FrameLoop.Run(1f);
            Tap(at, at);
            FrameLoop.Run(1f);
            Assert.Equal(2, taps);
            Assert.Equal(0, doubles);
            Tap(at, at);
            Tap(at, at);
            Assert.Equal(1, doubles);
        }

        [Fact]
        public void TouchCasterSendsDownHoldAndUpToTheCatcherItFirstHit()
        {
            Camera cam = MainCamera();
            GameObject target = new GameObject("target");
            target.layer = 8;
            target.AddComponent<BoxCollider>();
            List<TouchCatcher.TouchState> states = new List<TouchCatcher.TouchState>();
            target.AddComponent<TouchCatcher>().UseSystemAction(s => states.Add(s));
            GameObject other = new GameObject("other");
            other.transform.position = new Vector3(3f, 0f, 0f);
            other.AddComponent<BoxCollider>();
            other.AddComponent<TouchCatcher>().UseSystemAction(s => states.Add(s + 10));
            // The mask holds only layer 8, so only target can be hit; other sits on the default
            // layer at x 3 and would add states offset by 10.
            new GameObject("caster").AddComponent<TouchCaster>().CasterInteractionLayer = 1 << 8;
            FrameLoop.Step();

            // Down lands on target; the drag to (2,2) still sends HOLD and the release UP to
            // target, the catcher hit first, and the tap on other adds nothing.
            Touch(OnScreen(0f, 0f), TouchPhase.Began);
            Touch(OnScreen(2f, 2f), TouchPhase.Moved);
            Touch(OnScreen(2f, 2f), TouchPhase.Ended);
            Tap(OnScreen(3f, 0f), OnScreen(3f, 0f));
            Assert.Equal(new[] { TouchCatcher.TouchState.DOWN, TouchCatcher.TouchState.HOLD, TouchCatcher.TouchState.UP }, states);
        }

        [Fact]
        public void ForcedButtonCasterTapsTheButtonUnderTheFingerOnce()
        {
            Services();
            MainCamera();
            Probe probe = MakeProbe();
            GameObject go = new GameObject("button");
            go.layer = 9;
            ForcedButton button = go.AddComponent<ForcedButton>();
            button.CallbackObject = probe.gameObject;
            button.CallbackFunction = "pressed";
            button.CallbackMessage = "True";
            new GameObject("caster").AddComponent<ForcedButtonCaster>().HitCheckMask = 1 << 9;
            FrameLoop.Step();

            // A Began then a Stationary frame give one call; "True" arrives as bool true, and
            // LastPoint is the hit at (0.2, 0.1, -0.5).
            Touch(OnScreen(0.2f, 0.1f), TouchPhase.Began);
            Touch(OnScreen(0.2f, 0.1f), TouchPhase.Stationary);
            Assert.Equal(1, probe.calls);
            Assert.Equal(true, probe.last);
            Assert.True((new Vector3(0.2f, 0.1f, -0.5f) - button.LastPoint).magnitude < 0.001f);
            Assert.True(SoundService.Playing("GenericButton"));

            // With the button's collider off, a new touch reaches nothing.
            go.GetComponent<BoxCollider>().enabled = false;
            Touch(OnScreen(0.2f, 0.1f), TouchPhase.Began);
            Assert.Equal(1, probe.calls);
        }

        [Theory]
        [InlineData(2.6f, 3, 0f)]
        [InlineData(-1.5f, 0, 0f)]
        [InlineData(-2.6f, -3, -10f)] // behind the start, with room there
        public void ScrollerFollowsTheDragThenLocksToTheNearestStep(float dragTo, int index, float limitMin)
        {
            TapScreen();
            Probe probe = MakeProbe();
            GameObject deck = Root("deck");
            deck.AddComponent<BoxCollider2D>().size = new Vector2(4f, 10f);
            ScrollerController scroller = deck.AddComponent<ScrollerController>();
            scroller.ScrollLimitMin = limitMin;
            scroller.lockDistance = 1f;
            scroller.ShowTapArea = false;
            scroller.CallbackObject = probe.gameObject;
            for (int i = 0; i < 3; i++) Child(deck, "card" + i);
            Activate(deck);
            FrameLoop.Step();

            Touch(OnScreen(0f, 0f), TouchPhase.Began);
            for (int i = 0; i < 3; i++) Touch(OnScreen(0f, dragTo), TouchPhase.Moved);
            Assert.Equal(Mathf.Max(dragTo, limitMin), deck.transform.localPosition.y, 3);
            Touch(OnScreen(0f, dragTo), TouchPhase.Ended);
            Assert.True(FrameLoop.RunUntil(() => probe.calls == 1, 1f));
            Assert.Equal(index, probe.last);
            Assert.Equal((float)index, deck.transform.localPosition.y, 3);
        }

        /// <summary>
        /// Counts UpdateController calls, one per frame the service drives.
        /// </summary>
        class CountingInput : CORE_ControlerInputSOBase
        {
            public int updates;
            public override void UpdateController() { updates++; }
        }

        [Fact]
        public void InputServiceDisabledAndEnabledAgainStillUpdatesItsControllerEachFrame()
        {
            GameObject go = Root("input");
            CountingInput input = ScriptableObject.CreateInstance<CountingInput>();
            go.AddComponent<Core_InputServiceBase>().ControlerInput = input;
            Activate(go);
            FrameLoop.Step();

            // One frame before and two after the disable and re-enable give 3 updates: none lost
            // and none doubled by the re-enable.
            go.SetActive(false);
            go.SetActive(true);
            FrameLoop.Step();
            FrameLoop.Step();
            Assert.Equal(3, input.updates);
        }

        // A UIContainer slot holding one element prefab, built as the connectivity screens build them.
        static CoreUIBase Contained<T>(UIElement.Props props, System.Action<T, GameObject> build) where T : CoreUIBase
        {
            GameObject assets = Root("assets");
            GameObject prefab = Child(assets, typeof(T).Name);
            T logic = prefab.AddComponent<T>();
            build(logic, prefab);
            UIContainer container = new GameObject("container").AddComponent<UIContainer>();
            GameObject slot = new GameObject("slot");
            slot.AddComponent<RectTransform>();
            // The single UIInfo takes its name from props.id, so find(props.id) after initialize
            // returns this slot's element.
            container.list = new[] { new UIInfo { name = props.id, prefab = prefab, rt = (RectTransform)slot.transform, element = props } };
            container.initialize();
            return container.find(props.id);
        }

        static RectTransform Content(GameObject prefab)
        {
            RectTransform rt = Child(prefab, "content").AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(400f, 100f);
            return rt;
        }

        [Fact]
        public void TextFieldSlidesInMasksAPasswordAndShowsItsError()
        {
            Services();
            TextFieldLogic field = (TextFieldLogic)Contained<TextFieldLogic>(
                new UIElement.Props { id = "PASSWORD", key = "CANNOT_CONNECT_HELP_NETWORK", key2 = "", key3 = "", b1 = true },
                (t, go) =>
                {
                    t.content_rt = Content(go);
                    t.text = Label(t.content_rt.gameObject, "label", "");
                    t.errorText = Label(t.content_rt.gameObject, "error", "");
                    t.field = Child(go, "field").AddComponent<InputField>();
                    t.cg = go.AddComponent<CanvasGroup>();
                    t.error_cg = Child(go, "errorGroup").AddComponent<CanvasGroup>();
                });
            Vector3 home = field.content_rt.localPosition;

            // The field comes up as a password field, showing the key's English text at alpha 0.
            Assert.Equal(InputField.ContentType.Password, field.field.contentType);
            Assert.Equal("Check the Wi-Fi network name and password.", field.text.text);
            Assert.Equal(0f, field.cg.alpha);
            // On transitionOn the content starts below home and is back at home at full alpha by
            // 0.55 seconds.
            field.transitionOn();
            FrameLoop.Step();
            Assert.True(field.content_rt.localPosition.y < home.y);
            FrameLoop.Run(0.55f);
            Assert.Equal(1f, field.cg.alpha);
            Assert.Equal(home, field.content_rt.localPosition);

            // Setting f1 to 1 shows the error group on the next frame.
            field.props.f1 = 1f;
            FrameLoop.Step();
            Assert.Equal(1f, field.error_cg.alpha);

            // transitionOff disables the field at once and fades to 0.3 alpha, not to 0.
            field.transitionOff();
            Assert.False(field.field.enabled);
            FrameLoop.Run(0.55f);
            Assert.Equal(0.3f, field.cg.alpha, 3);
        }

        [Fact]
        public void MeterFillsFromItsValueAndFillsInItsText()
        {
            Services();
            MeterLogic meter = (MeterLogic)Contained<MeterLogic>(
                new UIElement.Props { id = "METER", key = "Installing #", key2 = "#", key3 = "" },
                (m, go) =>
                {
                    m.content_rt = Content(go);
                    m.text = Label(m.content_rt.gameObject, "label", "");
                    m.pip = Child(go, "pip").AddComponent<Image>();
                    m.cg = go.AddComponent<CanvasGroup>();
                });
            UIContainer container = Object.FindObjectOfType<UIContainer>();

            // With key "Installing #" and key2 "#", setting key3 to "V3" gives "Installing V3"; f1
            // 0.4 becomes the pip's fill after the transition.
            container.replace("METER", "key3", "V3");
            Assert.Equal("Installing V3", meter.text.text);
            meter.props.f1 = 0.4f;
            meter.transitionOn();
            FrameLoop.Run(0.55f);
            Assert.Equal(0.4f, meter.pip.fillAmount, 3);
            Assert.Equal(1f, meter.cg.alpha);
        }

        [Fact]
        public void CountdownSpinsAndSlidesInASecondAfterItIsCalled()
        {
            CountdownLogic countdown = (CountdownLogic)Contained<CountdownLogic>(
                new UIElement.Props { id = "COUNTDOWN", f1 = 25f, f2 = 90f },
                (c, go) =>
                {
                    c.text = Child(go, "text").AddComponent<Text>();
                    c.rotatingIcon = Child(go, "spinner").transform;
                    c.cg = go.AddComponent<CanvasGroup>();
                    c.content_t = Child(go, "content").transform;
                });
            Vector3 home = countdown.content_t.localPosition;

            // The countdown stays invisible for 0.9 seconds and is fully shown at home by 1.3,
            // with the spinner turned 110 to 125 degrees; transitionOff fades it out within 0.3
            // seconds while the content moves 200 units right.
            countdown.transitionOn();
            FrameLoop.Run(0.9f);
            Assert.Equal(0f, countdown.cg.alpha);
            FrameLoop.Run(0.4f);
            Assert.Equal(1f, countdown.cg.alpha);
            Assert.Equal(home, countdown.content_t.localPosition);
            Assert.InRange(countdown.rotatingIcon.localEulerAngles.z, 110f, 125f);

            countdown.transitionOff();
            FrameLoop.Run(0.3f);
            Assert.Equal(0f, countdown.cg.alpha);
            Assert.Equal(home.x + 200f, countdown.content_t.localPosition.x, 3);
        }
    }
}
