/*
 * Builds and tracks world-space help panels. HelpMe instantiates a billboard prefab, adds the
 * dialog's question and one answer button per answer stacked below it, parents it to the world
 * canvas, gives it a new id and activates it on the caller's transform; the id is returned and
 * also written into the Target. Dismiss finds a panel by id and starts its hide sequence, and when
 * the panel finishes it calls DismissDone, which forwards the id to the dismissDone subscribers.
 * Static members go through instance, set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ZalleRia
{
    public class HelpService : MonoBehaviour
    {
        /// <summary>
        /// Next id to hand out; static, so shared across instances.
        /// </summary>
        static uint sequence = 1;

        public static HelpService instance;
        public GameObject billboardPrefab;
        public Action<uint> dismissDone;
        Target current;

        public float lookSpeed = 6f;
        public float min_x_angle = -20;
        public float max_x_angle = 45;

        /// <summary>
        /// Returns the current value then increments, so ids run 1, 2, 3 and callers can use 0 for
        /// none.
        /// </summary>
        static uint Sequence
        {
            get
            {
                uint i = sequence;
                sequence += 1;
                return i;
            }
        }

        public static float Min_X_Angle { get { return instance.min_x_angle; } }
        public static float Max_X_Angle { get { return instance.max_x_angle; } }


        public class TargetResult
        {
            public int id;
            public uint hs_id;
            public string key = string.Empty;
            public Action<TargetResult> callback;
        }

        public class Target
        {
            public HelpDialog dialog;
            public Transform transform;
            public int id;
            public uint hs_id;
            public Vector3 offset = Vector3.zero;
            public Action<TargetResult> callback;
            public void Callback(Action<TargetResult> cb)
            {
                callback = cb;
            }
        }

        List<HelpBillboard> billboards = new List<HelpBillboard>();
        bool _activated = false;

        public static bool Activated
        {
            get { return instance._activated; }
            set { instance._activated = value; }
        }

        public static bool Toggle()
        {
            instance._activated = !instance._activated;
            return instance._activated;
        }


        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            // A replaced instance leaves the current one and its subscribers untouched.
            if (instance != this)
                return;
            instance.dismissDone = null;
            instance = null;
        }


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public static bool BeingHelped(uint hs_id)
        {
            return instance.beingHelped(hs_id);
        }

        bool beingHelped(uint hs_id)
        {
            HelpBillboard h = find(hs_id);
            return h != null;
        }

        public static void Dismiss(uint hs_id)
        {
            instance.dismiss(hs_id);
        }

        HelpBillboard find(uint hs_id)
        {
            // Linear search; the first panel with a matching id wins, and null means none.
            for (int i = 0; i < billboards.Count; i++)
            {
                if (billboards[i].hs_id == hs_id)
                    return billboards[i];
            }
            return null;
        }

        private void dismiss(uint hs_id)
        {
            HelpBillboard h = find(hs_id);
            // Unknown ids are ignored.
            if (h != null)
                h.deactivate();
        }

        public static void DismissDone(uint hid)
        {
            instance._dismissDone(hid);
        }

        void _dismissDone(uint hid)
        {
            // With no subscribers the report is dropped.
            if (dismissDone != null)
                dismissDone(hid);
        }

        public static uint HelpMe(Target t)
        {
            return instance.helpMe(t);
        }



        uint helpMe(Target t)
        {
            GameObject g;
            float height = 0;
            float q_height = 0;
            List<HelpAnswerButton> hanswers = new List<HelpAnswerButton>();
            GameObject billboard = build(t, hanswers, out g, out height, out q_height);

            HelpBillboard h = billboard.GetComponent<HelpBillboard>();

            h.id = t.id;
            h.hs_id = Sequence;

            // Written back so the caller's Target carries the id too.
            t.hs_id = h.hs_id;
            Vector3 offset = t.offset;
            // Raises the panel by the distance from the question's centre to the bottom of the
            // last answer, e.g. a question 100 tall and two answers 40 tall give height 180 and a
            // lift of 130.
            offset.y += (height - (q_height / 2f));
            // Buttons are assigned before activate so taps are wired when the panel appears.
            h.AnswerButtons = hanswers;
            h.activate(t, t.transform, offset, g);

            billboards.Add(h);
            return h.hs_id;
        }

        GameObject build(Target t, List<HelpAnswerButton> helpAnswers, out GameObject textGo, out float height, out float q_height)
        {
            height = 0;
            Vector3 pos = t.transform.position + t.offset;
            // height accumulates question and answer heights for helpMe's offset.
            GameObject e = GameObject.Instantiate(billboardPrefab);

            GameObject q = GameObject.Instantiate(t.dialog.question, Vector3.zero, Quaternion.identity, e.transform);
            RectTransform q_r = q.GetComponent<RectTransform>();

            height += q_r.sizeDelta.y;

            float width = q_r.sizeDelta.x;
            q_height = q_r.sizeDelta.y;
            Localize qTextLocalizer = q.GetComponentInChildren<Localize>();

            qTextLocalizer.text = t.dialog.question_key;


            Vector3 v = qTextLocalizer.transform.localScale;
            v.x *= -1;
            qTextLocalizer.transform.localScale = v;
            // The question text object goes back to helpMe, which hands it to the billboard for
            // its colour fade.
            textGo = qTextLocalizer.gameObject;

            Vector3 cur_pos = Vector3.zero;

            for (int i = 0; i < t.dialog.answers.Length; i++)
            {
                HelpDialog.Answer a = t.dialog.answers[i];

                GameObject v_a;
                if (a.size == HelpDialog.Answer.Size.SHORT)
                    v_a = GameObject.Instantiate(t.dialog.shortAnswer, cur_pos, Quaternion.identity, e.transform);
                else
                    v_a = GameObject.Instantiate(t.dialog.longAnswer, cur_pos, Quaternion.identity, e.transform);

                RectTransform a_r = v_a.GetComponent<RectTransform>();

                cur_pos.x = 0;
                // Left or right answers line up with that edge of the question, e.g. width 300 and
                // an answer 100 wide give x -100 or 100; centre gives 0.
                if (a.alignment == HelpDialog.Answer.Alignment.LEFT)
                    cur_pos.x = ((width / 2f) * -1f) + (a_r.sizeDelta.x / 2f);
                else
                    if (a.alignment == HelpDialog.Answer.Alignment.RIGHT)
                    cur_pos.x = (width / 2f) - (a_r.sizeDelta.x / 2f);
                // Stacks each answer under what is placed so far, with the question centred at 0,
                // e.g. question 100 and answers 40 give y -70 for the first, then -110 for the
                // second.
                cur_pos.y = -(height - (q_r.sizeDelta.y / 2f) + (a_r.sizeDelta.y / 2f));
                cur_pos.z = 0;

                a_r.localPosition = cur_pos;
                height += a_r.sizeDelta.y;
                Localize aTextLocalizer = v_a.GetComponentInChildren<Localize>();
                aTextLocalizer.text = a.key;

                HelpAnswerButton hab = v_a.GetComponent<HelpAnswerButton>();
                hab.key = a.key;
                helpAnswers.Add(hab);
                // Built hidden; the billboard activates the buttons one by one.
                v_a.SetActive(false);
            }

            // Moves the panel under the world canvas at the target's position plus offset;
            // activate then sets its world position each frame.
            WorldCanvasService.ReAdd(e, pos, Quaternion.identity);

            return e;
        }
    }
}
