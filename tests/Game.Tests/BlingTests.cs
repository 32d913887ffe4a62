/*
 * Tests Bling scripts, packets of key=value settings attached to an object by name and played,
 * stopped or destroyed through BlingMaster, and the screen buttons that are shown, tapped and
 * hidden with such scripts on their parts. Probe stands in for a callback target, counting the
 * messages sent to it by name and keeping the last value. Each test builds its objects under a
 * root with the ScreenParts helpers, activates the root, runs one frame, then drives time with
 * FrameLoop and checks transforms, renderers, callbacks and sounds.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.ScreenParts;

namespace Game.Tests
{
    // Counts the messages a script or button sends to its object.
    public class Probe : MonoBehaviour
    {
        public int calls;
        public object last;
        /// <summary>
        /// These stay private yet still receive messages, since SendMessage looks receivers up by
        /// name whatever their access.
        /// </summary>
        void ping() { calls++; }
        void pressed(object value) { calls++; last = value; }
        void scrollerIndexChanged(int index) { calls++; last = index; }
    }

    public class BlingTests : Stage
    {
        [Fact]
        public void ScriptMovesScalesRotatesCrossFadesThenRunsItsMacroCallAndScene()
        {
            Services();
            GameObject root = Root("screen");
            GameObject ship = Child(root, "ship");
            SpriteRenderer sr = Sprite(ship);
            SpriteAnimation frames = ship.AddComponent<SpriteAnimation>();
            frames.AnimName = "Frames";
            frames.frames = new[] { Square(), Square() };
            Probe probe = ship.AddComponent<Probe>();
            // Read from the checks below: the first packet, half a second long, moves to (3,2),
            // scales to 2, turns 90 degrees and cross-fades from frame 0 to frame 1 of Frames; the
            // next, with no length, sends ping and runs GlobalIconHide; the last loads the scene
            // "next".
            Bling(ship, "Fly", "t=0.5", "x=3", "y=2", "s=2", "r=90", "xfadeanim=Frames", "xfade1=0", "xfade2=1",
                "t=0", "call=ping", "macro=GlobalIconHide", "t=0", "scene=next");
            Activate(root);
            FrameLoop.Step();

            // A second PlayBling of the same name while it runs returns false.
            Assert.True(BlingMaster.PlayBling("Fly"));
            Assert.False(BlingMaster.PlayBling("Fly"));
            // A quarter second in, halfway through the first packet, x and scale are near their
            // midpoints of 1.5, and a shipCrossFade child exists for the fade.
            FrameLoop.Run(0.25f);
            Assert.InRange(ship.transform.localPosition.x, 1.2f, 1.8f);
            Assert.InRange(ship.transform.localScale.x, 1.3f, 1.7f);
            Assert.NotNull(ship.transform.Find("shipCrossFade"));

            // The ping marks the move's end: position, scale, angle and sprite are exact, scale z
            // stays 1 and the cross-fade child is gone.
            Assert.True(FrameLoop.RunUntil(() => probe.calls == 1, 0.5f));
            Assert.Equal(new Vector3(3f, 2f, 0f), ship.transform.localPosition);
            Assert.Equal(new Vector3(2f, 2f, 1f), ship.transform.localScale);
            Assert.Equal(90f, ship.transform.localEulerAngles.z, 2);
            Assert.Same(frames.frames[1], sr.sprite);
            Assert.Equal(1f, sr.color.a);
            Assert.Null(ship.transform.Find("shipCrossFade"));

            // GlobalIconHide leaves the renderer off at alpha 0 before the scene changes.
            Assert.True(FrameLoop.RunUntil(() => !sr.enabled, 0.5f));
            Assert.Equal(0f, sr.color.a);
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "next", 2f));
        }

        [Theory]
        [InlineData(false, 1f, 2, "call=ping", "t=0.2", "call=ping")]
        [InlineData(false, 1f, 1, "call=ping", "t=zero", "call=ping")]
        [InlineData(true, 1f, 5, "t=0.2", "call=ping")]
        [InlineData(false, 1f, 1, "macro=NoSuchMacro", "call=ping")]
        public void PacketsRunInTurnAndABadTimeDropsTheRest(bool loop, float seconds, int calls, params string[] script)
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "go");
            Probe probe = go.AddComponent<Probe>();
            Bling(go, "Script", script).Loop = loop;
            Activate(root);
            FrameLoop.Step();

            BlingMaster.PlayBling("Script", go);
            // Stopping 0.01 seconds short keeps a ping due at exactly one second out of the count.
            FrameLoop.Run(seconds - 0.01f);
            Assert.Equal(calls, probe.calls);
        }

        [Fact]
        public void DecimalValuesRunTheSameUnderACommaDecimalCulture()
        {
            // de-DE writes decimals with a comma, so "0.2" and "1.5" give these results only if
            // scripts read numbers independent of the current culture; the finally block restores
            // the culture so later tests on this thread keep theirs.
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Services();
                GameObject root = Root("screen");
                GameObject go = Child(root, "go");
                Probe probe = go.AddComponent<Probe>();
                Bling(go, "Script", "t=0.2", "x=1.5", "t=0", "call=ping");
                Activate(root);
                FrameLoop.Step();

                BlingMaster.PlayBling("Script", go);
                FrameLoop.Run(0.5f);
                Assert.Equal(1.5f, go.transform.localPosition.x, 3);
                Assert.Equal(1, probe.calls);
            }
            finally { CultureInfo.CurrentCulture = saved; }
        }

        [Theory]
        [InlineData("linear", 0.25f)]
        [InlineData("fs", 0.5f)]
        [InlineData("sf", 0.0625f)]
        [InlineData("sfs", 0.125f)]
        [InlineData("fsf", 0.354f)]
        public void InterpModeShapesTheMoveAndTheFade(string mode, float quarterWay)
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "go");
            SpriteRenderer sr = Sprite(go);
            Bling(go, "Move", "t=1", "interp=" + mode, "x=1", "a=0");
            Activate(root);
            FrameLoop.Step();

            BlingMaster.PlayBling("Move");
            FrameLoop.Step();
            // The quarter point is timed in real time from the frame after play, with a
            // millisecond of slack, and each value may be off by 0.01.
            float start = Time.realtimeSinceStartup;
            FrameLoop.RunUntil(() => Time.realtimeSinceStartup >= start + 0.25f - 0.001f, 1f);
            Assert.InRange(go.transform.localPosition.x, quarterWay - 0.01f, quarterWay + 0.01f);
            Assert.InRange(sr.color.a, 1f - quarterWay - 0.01f, 1f - quarterWay + 0.01f);
        }

        [Fact]
        public void StartValuesApplyAtStartAndEditorValuesSeekBack()
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "go");
            go.transform.localPosition = new Vector3(1f, 0f, 0f);
            SpriteRenderer sr = Sprite(go);
            // x0 and a0 apply when the object starts, before any play: x jumps to -4 and alpha 0
            // turns the renderer off. xe and ae then move back over 0.2 seconds to the values set
            // before the Bling was added, x 1 and alpha 1.
            Bling(go, "In", "x0=-4", "a0=0", "t=0.2", "xe", "ae");
            Activate(root);
            FrameLoop.Step();
            Assert.Equal(-4f, go.transform.localPosition.x);
            Assert.False(sr.enabled);

            BlingMaster.PlayBling("In", go);
            FrameLoop.Run(0.3f);
            Assert.Equal(1f, go.transform.localPosition.x);
            Assert.True(sr.enabled);
            Assert.Equal(1f, sr.color.a);
        }

        [Fact]
        public void StoppedOrDestroyedScriptsGoNoFurther()
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "go");
            Probe probe = go.AddComponent<Probe>();
            Bling(go, "Tick", "t=0.2", "call=ping").Loop = true;
            Activate(root);
            FrameLoop.Step();

            BlingMaster.PlayBling("Tick");
            // After StopBling the ping count stays fixed; DestroyBling removes the component a
            // frame later, and PlayBling then finds nothing and returns false.
            FrameLoop.Run(0.5f);
            Assert.True(BlingMaster.StopBling("Tick"));
            int calls = probe.calls;
            FrameLoop.Run(0.5f);
            Assert.Equal(calls, probe.calls);

            Assert.True(BlingMaster.DestroyBling("Tick"));
            FrameLoop.Step();
            Assert.False(BlingMaster.PlayBling("Tick"));
            Assert.Null(go.GetComponent<Bling>());
        }
    }

    public class ButtonTests : Stage
    {
        [Fact]
        public void GlobalButtonAssemblesTypesItsTitleAndTapsIntoItsCallback()
        {
            Services();
            GameObject root = Root("screen");
            GlobalButton button = GlobalButton(root, "ok", "UP_TO_DATE");
            Activate(root);
            FrameLoop.Step();

            int taps = 0;
            button.show(r => taps++);
            GlobalButtonIcon icon = button.icon.GetComponent<GlobalButtonIcon>();
            BoxCollider collider = icon.GetComponent<BoxCollider>();
            // While the button assembles, the icon's collider is off and a tap is ignored; once it
            // is on, the key UP_TO_DATE types out as "Up to date", and a tap runs the callback
            // once with the GenericButton sound.
            Assert.False(collider.enabled);
            icon.tapped();
            Assert.Equal(0, taps);
            Assert.True(FrameLoop.RunUntil(() => collider.enabled, 1f));
            Assert.True(FrameLoop.RunUntil(() => button.ticker.GetComponent<Text>().text == "Up to date", 1f));

            icon.tapped();
            Assert.Equal(1, taps);
            Assert.True(SoundService.Playing("GenericButton"));
        }

        [Fact]
        public void AutoDisassembleButtonRunsItsCallbackOnceItHasGone()
        {
            Services();
            GameObject root = Root("screen");
            GlobalButton button = GlobalButton(root, "ok", "UP_TO_DATE");
            Activate(root);
            FrameLoop.Step();

            int taps = 0;
            // Shown with a sprite and title, the button takes itself apart on a tap: two quick
            // taps give no immediate callback, then exactly one once its sprite renderer is off,
            // and none more half a second later.
            button.show(Square(), "MOTORS", r => taps++);
            GlobalButtonIcon icon = button.icon.GetComponent<GlobalButtonIcon>();
            Assert.True(FrameLoop.RunUntil(() => icon.Active, 1f));
            icon.tapped();
            icon.tapped();
            Assert.Equal(0, taps);
            Assert.True(FrameLoop.RunUntil(() => taps == 1, 1f));
            Assert.False(button.button.GetComponent<SpriteRenderer>().enabled);
            FrameLoop.Run(0.5f);
            Assert.Equal(1, taps);
        }

        [Fact]
        public void DisabledGlobalButtonStaysDimmedAfterItIsShownAgain()
        {
            Services();
            GameObject root = Root("screen");
            GlobalButton button = GlobalButton(root, "ok", "UP_TO_DATE");
            // DIM sets alpha 0.3; a disabled button stays there through show and is back at full
            // alpha after enable and show.
            Bling(button.button, "DIM", "a=0.3");
            Activate(root);
            FrameLoop.Step();

            button.disable();
            FrameLoop.Run(0.1f);
            button.show(r => { });
            FrameLoop.Run(0.5f);
            Assert.Equal(0.3f, button.button.GetComponent<SpriteRenderer>().color.a, 3);

            button.enable();
            button.show(r => { });
            FrameLoop.Run(0.5f);
            Assert.Equal(1f, button.button.GetComponent<SpriteRenderer>().color.a, 3);
        }

        [Fact]
        public void LongButtonHiddenByCodeRunsNoCallback()
        {
            Services();
            GameObject root = Root("screen");
            LongButton button = LongButton(root, "long", "MOTORS");
            Activate(root);
            FrameLoop.Step();

            int taps = 0;
            button.show(r => taps++);
            FrameLoop.Run(0.4f);
            // MOTORS shows as "Motors"; hiding from code runs no callback, while a tap after a new
            // show runs it once.
            Assert.Equal("Motors", button.title.text);
            button.hide();
            FrameLoop.Run(0.4f);
            Assert.Equal(0, taps);

            button.show(r => taps++);
            FrameLoop.Run(0.4f);
            button.SendMessage("tapped");
            FrameLoop.Run(0.4f);
            Assert.Equal(1, taps);
        }

        [Fact]
        public void ShortButtonWithoutGlowHidesBeforeItsCallback()
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "short");
            BoxCollider collider = go.AddComponent<BoxCollider>();
            ShortButton button = go.AddComponent<ShortButton>();
            // With glow off, a tap turns the collider off at once; the callback comes later, by
            // which time the back's renderer is off.
            button.glow_when_tapped = false;
            button.titleText = "SPEECH";
            button.iconSR = Child(go, "icon").AddComponent<SpriteRenderer>();
            button.title = Child(go, "title").AddComponent<Text>();
            button.glowIcon = Child(go, "glow");
            button.back = Child(go, "back");
            Sprite(button.back);
            button.back.AddComponent<ShortButtonBack>().parent = button;
            Bling(button.back, "LongButtonBackShow", "macro=LongButtonBackShow");
            Bling(button.back, "LongButtonBackHide", "macro=LongButtonBackHide");
            Activate(root);
            FrameLoop.Step();

            int taps = 0;
            button.show(r => taps++);
            Assert.True(FrameLoop.RunUntil(() => collider.enabled, 1f));
            button.tapped();
            Assert.False(collider.enabled);
            Assert.Equal(0, taps);
            Assert.True(FrameLoop.RunUntil(() => taps == 1, 1f));
            Assert.False(button.back.GetComponent<SpriteRenderer>().enabled);
        }

        [Fact]
        public void TacticalButtonRebuildsForANewIconButOnlySwapsBetweenRings()
        {
            Services();
            GameObject root = Root("screen");
            GameObject go = Child(root, "tactical");
            BoxCollider collider = go.AddComponent<BoxCollider>();
            TacticalButton button = go.AddComponent<TacticalButton>();
            TacticalButton.Icon[] kinds = { TacticalButton.Icon.IDENTIFY, TacticalButton.Icon.FIRE, TacticalButton.Icon.START_RING, TacticalButton.Icon.STOP_RING };
            button.icons = System.Array.ConvertAll(kinds, k => new TacticalButton.TacticalIcon { icon = k, sprite = Square() });
            GameObject back = Child(go, "back");
            Sprite(back);
            button.buttonBack = back.AddComponent<TacticalButtonBack>();
            Bling(back, "TacticalButtonAssemble", "macro=TacticalButtonAssemble");
            Bling(back, "TacticalButtonDisassemble", "macro=TacticalButtonDisassemble");
            button.buttonGlow = Child(go, "glow").AddComponent<TacticalButtonGlow>();
            GameObject icon = Child(go, "icon");
            SpriteRenderer iconSR = icon.AddComponent<SpriteRenderer>();
            button.buttonIcon = icon.AddComponent<TacticalButtonIcon>();
            Activate(root);
            FrameLoop.Step();

            int taps = 0;
            button.show(TacticalButton.Icon.IDENTIFY, r => taps++);
            Assert.True(FrameLoop.RunUntil(() => collider.enabled, 1f));
            Assert.Same(button.icons[0].sprite, iconSR.sprite);

            // Changing IDENTIFY to FIRE rebuilds: the collider goes off at once, the old sprite
            // still shows at 0.35 seconds, and the new one arrives with the collider; a tap then
            // runs only the FIRE callback, so taps reads 10, not 11.
            button.show(TacticalButton.Icon.FIRE, r => taps += 10);
            Assert.False(collider.enabled);
            FrameLoop.Run(0.35f);
            Assert.Same(button.icons[0].sprite, iconSR.sprite);
            Assert.True(FrameLoop.RunUntil(() => collider.enabled, 1f));
            Assert.Same(button.icons[1].sprite, iconSR.sprite);
            go.SendMessage("tapped");
            Assert.Equal(10, taps);

            // After hiding, current reads NONE; going from START_RING to STOP_RING swaps the
            // sprite at once with the collider left on, with no rebuild.
            button.hide();
            Assert.True(FrameLoop.RunUntil(() => button.current == TacticalButton.Icon.NONE, 1f));
            button.show(TacticalButton.Icon.START_RING, r => { });
            Assert.True(FrameLoop.RunUntil(() => collider.enabled, 1f));
            button.show(TacticalButton.Icon.STOP_RING, r => { });
            Assert.True(collider.enabled);
            Assert.Same(button.icons[3].sprite, iconSR.sprite);
        }
    }
}
