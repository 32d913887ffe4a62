/*
 * Builds a WaypointChaserController with a navigation agent, animator, waypoints and audio player,
 * then wires hand-made AI states into it. Each state is a ScriptableObject holding actions and
 * transitions, and a transition with no false branch falls back to the shared remain state. Each
 * test steps or runs FrameLoop and checks the outcome through currentState, Index, whether the
 * agent is stopped and the animator's bools. A state's action runs on the frame after the state is
 * entered, so the tests often step once more before checking.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using ZalleRia;
using Xunit;

namespace Game.Tests
{
    // The AR waypoint characters: the controller runs the states and decisions a scene wires to
    // it, on the navigation agent stand-in.
    public class WaypointChaserTests : MissionStage
    {
        /// <summary>
        /// Chaser replaces this field and hands it to the controller as remainState, so Chaser must
        /// run before any When call.
        /// </summary>
        AI_State remain;

        AI_State State(AI_Action[] actions, params AI_Transition[] transitions)
        {
            AI_State s = ScriptableObject.CreateInstance<AI_State>();
            s.actions = actions;
            s.transitions = transitions;
            return s;
        }

        static T A<T>() where T : ScriptableObject { return ScriptableObject.CreateInstance<T>(); }

        /// <summary>
        /// Leaving otherwise out keeps the controller in its current state while the decision is
        /// false.
        /// </summary>
        AI_Transition When(AI_Decision decision, AI_State then, AI_State otherwise = null)
        {
            return new AI_Transition { decision = decision, trueState = then, falseState = otherwise ?? remain };
        }

        WaypointChaserController Chaser(params Vector3[] points)
        {
            remain = ScriptableObject.CreateInstance<AI_State>();
            return Build<WaypointChaserController>("Trooper", c =>
            {
                c.gameObject.AddComponent<NavMeshAgent>();
                c.MyAnimator = c.gameObject.AddComponent<Animator>();
                Wire(c, "WaypointHolder", "audioPlayer", "dustemitter", "looker");
                // The points become WaypointHolder's children in the order given, and Index counts
                // through them in that order.
                foreach (Vector3 p in points) Child(c.WaypointHolder, "Waypoint").transform.position = p;
                c.audioPlayer.myAudioSource = c.audioPlayer.gameObject.AddComponent<AudioSource>();
                c.audioPlayer.MyClips = ScriptableObject.CreateInstance<SOAudioClipContainer>();
                c.audioPlayer.MyClips.MyAudioClips = Enumerable.Range(0, 3).Select(i => AudioClip.Create("clip" + i, 1, 1, 44100, false)).ToArray();
                // Both bounds are set to 1 second, so the wait between actions has no spread
                // between a minimum and a maximum.
                c.minTimeBetweenActions = c.maxTimeBetweenActions = 1f;
                c.TriggerAnimations = new[] { "fire1" };
                c.remainState = remain;
            });
        }

        [Fact]
        public void ChaserWalksItsWaypointsIdlesAndAnswersTapsAndLooks()
        {
            // The camera at x = 10 is the target that the look state turns the chaser toward.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(10, 0, 0);
            WaypointChaserController c = Chaser(new Vector3(0, 0, 0), new Vector3(0, 0, 3), new Vector3(3, 0, 3));
            AI_State walk = State(new AI_Action[] { A<WC_NextWaypointAIAction>() });
            AI_State idle = State(new AI_Action[] { A<WC_StartIdleAIAction>() }, When(A<WC_WaypointTimeoutAIDecision>(), walk));
            WCAI_AnimationDoneCheck fired = A<WCAI_AnimationDoneCheck>();
            fired.animationName = "fire1";
            AI_State hit = State(new AI_Action[] { A<WC_WaypointTappedAIAction>() }, When(fired, walk));
            AI_State look = State(new AI_Action[] { A<WC_LookAIAction>() }, When(A<WC_LookedAtMeAIDecision>(), remain, walk));
            // Walk's transitions are set last because idle, hit and look already point back to
            // walk.
            walk.transitions = new[] { When(A<WC_WaypointArriveAIDecision>(), idle), When(A<WC_WaypointTappedAIDecision>(), hit), When(A<WC_LookedAtMeAIDecision>(), look) };
            c.currentState = walk;

            // Arriving at the second point makes Index 1, and the chaser ends on (0,0,3).
            Assert.True(FrameLoop.RunUntil(() => c.currentState == idle, 3f));
            Assert.Equal(1, c.Index);
            Assert.Equal(new Vector3(0, 0, 3), c.transform.position);
            // An extra frame lets the idle action run after the state change.
            FrameLoop.Step();
            Assert.True(c.started_idle && c.myAgent.isStopped && c.MyAnimator.GetBool("idle"));
            Assert.True(FrameLoop.RunUntil(() => c.currentState == walk, 2f));
            // On this frame, walk's action moves on to the third waypoint.
            FrameLoop.Step();
            Assert.Equal(2, c.Index);
            Assert.False(c.myAgent.isStopped);

            // A tap switches walk to hit on the next frame, and the frame after that runs the hit
            // action, which stops the agent and sets fire1.
            c.OnTouchUp();
            FrameLoop.Step();
            Assert.Same(hit, c.currentState);
            FrameLoop.Step();
            Assert.True(c.myAgent.isStopped && c.MyAnimator.GetBool("fire1"));
            // While fire1 is playing, the done check stays false and the chaser stays in hit. It
            // returns to walk only once another animation plays.
            c.MyAnimator.Play("fire1");
            FrameLoop.Step();
            Assert.Same(hit, c.currentState);
            c.MyAnimator.Play("walk");
            FrameLoop.Step();
            Assert.Same(walk, c.currentState);

            Touch(c.looker, "OnTriggerEnter", "MainCamera");
            FrameLoop.Step();
            Assert.Same(look, c.currentState);
            // The y component is dropped, so only the turn about the vertical axis is measured.
            FrameLoop.Run(2f);
            Assert.True(c.myAgent.isStopped);
            Vector3 toCamera = Camera.main.transform.position - c.transform.position;
            Assert.InRange(Vector3.Angle(c.transform.forward, new Vector3(toCamera.x, 0, toCamera.z)), 0f, 5f);
            // The decision now fails, and look's false branch leads back to walk.
            Touch(c.looker, "OnTriggerExit", "MainCamera");
            FrameLoop.Step();
            Assert.Same(walk, c.currentState);
        }

        [Fact]
        public void ChaserWithoutAnAudioPlayerStopsWhenTapped()
        {
            WaypointChaserController c = Chaser(new Vector3(0, 0, 0), new Vector3(0, 0, 3));
            c.audioPlayer = null;
            AI_State walk = State(new AI_Action[] { A<WC_NextWaypointAIAction>() });
            AI_State hit = State(new AI_Action[] { A<WC_WaypointTappedAIAction>() });
            walk.transitions = new[] { When(A<WC_WaypointTappedAIDecision>(), hit) };
            c.currentState = walk;
            // The first frame runs walk's action before the tap arrives.
            FrameLoop.Step();
            c.OnTouchUp();
            // One frame takes the transition and the next runs the hit action with no audio player
            // set.
            FrameLoop.Step();
            FrameLoop.Step();
            Assert.Same(hit, c.currentState);
            Assert.True(c.myAgent.isStopped && c.fired);
        }

        [Fact]
        public void GazeOpensTheCharactersHelpHintOnce()
        {
            GameObject assets = HelpTests.HelpAssets();
            HelpService.Activated = true;
            WaypointChaserController c = Chaser();
            c.help0 = HelpTests.Dialog(assets, "MISSION_HELP", "OK");
            c.gameObject.AddComponent<BoxCollider>();
            // The chaser needs the box collider for the gaze to hit it.
            ScreenParts.MainCamera().gameObject.AddComponent<ZalleRia.GazeCaster>().GazeInteractionLayer = 1;

            // A full second of gaze still opens only one billboard.
            FrameLoop.Run(1f);
            Assert.Single(Object.FindObjectsOfType<HelpBillboard>());
        }

        [Fact]
        public void RoamingPicksTheNextWaypointOnArrivalAndStunsOnce()
        {
            WaypointChaserController c = Chaser(new Vector3(0, 0, 1), new Vector3(0, 0, 2));
            AI_State stunned = State(new AI_Action[] { A<WC_WaypointStunnedAIAction>() });
            AI_State roam = State(new AI_Action[] { A<WCAI_CheckDistance>() }, When(A<WCAI_RandomAnimationDecison>(), stunned));
            c.currentState = roam;
            // With zero time between actions, the first frame already moves on to waypoint 1.
            c.maxTimeBetweenActions = c.minTimeBetweenActions = 0f;
            FrameLoop.Step();
            Assert.Equal(1, c.Index);
            Assert.Same(roam, c.currentState);
            // Index wraps from the last waypoint back to 0, and the destination becomes the first
            // point.
            Assert.True(FrameLoop.RunUntil(() => c.Index == 0, 2f));
            Assert.Equal(new Vector3(0, 0, 1), c.myAgent.destination);

            c.setTimeBetweenActions = 10f;
            c.Timer = 0f;
            FrameLoop.Step();
            Assert.Same(stunned, c.currentState);
            Assert.True(c.MyAnimator.GetBool("fire1"));
            FrameLoop.Step();
            Assert.True(c.fired && c.MyAnimator.GetBool("fire2"));
            // With fire2 reset, the next frame doesn't set it again, so the stun fires only once.
            c.MyAnimator.ResetTrigger("fire2");
            FrameLoop.Step();
            Assert.False(c.MyAnimator.GetBool("fire2"));
        }
    }
}
