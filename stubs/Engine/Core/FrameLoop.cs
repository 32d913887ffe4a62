// Engine stand-in: the frame loop that the player and the tests drive. Each Step runs Start,
// FixedUpdate once for each physics step of Time.fixedDeltaTime now due, Update, the due Invokes
// and coroutines, LateUpdate, end-of-frame coroutines, the queued destroys and a queued scene
// load, on a clock that advances by the step's time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal sealed class PendingInvoke
        {
            public readonly string Method;
            public float Due;
            public readonly float Repeat;
            public PendingInvoke(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
        }

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static float s_FixedTime;

        internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        // Engine systems that move things each frame with no script of their own (navigation).
        internal static event Action<float> SystemsUpdate;

        /// <summary>Runs one frame that lasts <paramref name="deltaTime"/> seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            RunStarts();
            for (; s_FixedTime + Time.fixedDeltaTime <= Time.time; s_FixedTime += Time.fixedDeltaTime)
                foreach (MonoBehaviour mb in Snapshot())
                    if (Ready(mb)) mb.CallNoArg("FixedUpdate");
            foreach (MonoBehaviour mb in Snapshot())
                if (Ready(mb)) mb.CallNoArg("Update");
            if (SystemsUpdate != null) SystemsUpdate(Time.deltaTime);
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Snapshot())
                if (Ready(mb)) mb.CallNoArg("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            SceneManager.RunPendingLoad();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Runs frames until the simulated clock has moved on by <paramref name="seconds"/>.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end) Step(deltaTime);
        }

        /// <summary>
        /// Runs frames until <paramref name="condition"/> holds, at most <paramref name="seconds"/> of
        /// simulated time. With <paramref name="realTime"/> each frame also waits its time, for work
        /// that goes on in other threads or processes (sockets, HTTP).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds, bool realTime = false, float deltaTime = 1f / 60f)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end) return false;
                if (realTime) Thread.Sleep((int)(deltaTime * 1000));
                Step(deltaTime);
            }
            return true;
        }

        /// <summary>
        /// Empties the world for a new run: every object destroyed at once, the clock at zero, the
        /// first scene active and the persistent-data folder chosen.
        /// </summary>
        public static void Reset(string firstScene, string persistentDataPath)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (Object.IsAlive(go) && go.transform.m_Parent == null) DestroyNow(go);
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            Time.Reset();
            s_FixedTime = 0f;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Reset();
            SceneManager.Reset(firstScene);
        }

        static MonoBehaviour[] Snapshot() { return s_Behaviours.ToArray(); }

        static bool Ready(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled; }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in Snapshot())
                {
                    if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.RunStart();
                    again = true;
                }
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.m_Destroyed || mb.m_Invokes.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (PendingInvoke inv in mb.m_Invokes.ToArray())
                {
                    if (inv.Due > Time.time || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.Repeat > 0f) inv.Due += inv.Repeat; else mb.m_Invokes.Remove(inv);
                    object r = mb.CallNoArg(inv.Method);
                    if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.m_Destroyed || mb.m_Coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                    if (!co.m_Done && co.ReadyToResume(endOfFrame)) co.MoveNext();
                mb.m_Coroutines.RemoveAll(c => c.m_Done);
            }
        }

        // ---- Destroy
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in s_DestroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                s_DestroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                go.CollectTree(tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour) ((MonoBehaviour)c).RunOnDisable();
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        DestroyComponent(c);
                foreach (GameObject g in tree) { g.m_Destroyed = true; GameObject.s_All.Remove(g); }
                go.transform.SetParentRaw(null);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (comp is MonoBehaviour) ((MonoBehaviour)comp).RunOnDisable();
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.m_Invokes.Clear();
                if (mb.m_Awoken) mb.CallNoArg("OnDestroy");
            }
            c.m_Destroyed = true;
        }
    }
}
