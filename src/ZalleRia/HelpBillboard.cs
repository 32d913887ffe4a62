/*
 * World-space help panel for one HelpService request. While active it follows its target plus an
 * offset and turns toward the main camera each frame. Appearing plays the panel lerper, and OnDone
 * then fades in the question text and reveals the answer buttons one by one; deactivating hides
 * the buttons in reverse, fades the text, reverses the panel, and OnDone in reverse mode reports
 * hs_id to HelpService and destroys the object. A tap on any button fills result.key and calls the
 * callback copied from the request.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleRia;

namespace ZalleRia
{
    public class HelpBillboard : MonoBehaviour
    {
        bool active = false;
        Transform target;
        Vector3 offset = Vector3.zero;
        float min_x_angle = 0f;
        float max_x_angle = 0f;
        List<HelpAnswerButton> helpAnswers = new List<HelpAnswerButton>();
        /// <summary>
        /// id is the caller's id; hs_id is the HelpService id used to find and dismiss this panel.
        /// </summary>
        public int id;
        public uint hs_id;

        public CORE_LerpHelperBase lerper;
        CORE_LerpHelperBase textColorLerper;
        HelpService.TargetResult result = new HelpService.TargetResult();

        bool reverse_mode = false;
        UnityEngine.Events.UnityAction textcolor_done_callback;
        // Use this for initialization
        void Start()
        {
            // Needs HelpService.instance to exist when Start runs.
            min_x_angle = HelpService.Min_X_Angle;
            max_x_angle = HelpService.Max_X_Angle;
            textcolor_done_callback += TextColorOnDone;
        }


        // Update is called once per frame
        void Update()
        {
            if (active)
            {
                position();
                look();
            }
        }

        public List<HelpAnswerButton> AnswerButtons
        {
            get { return helpAnswers; }
            // Assigning the list wires each button's tap to report its key through result.
            set
            {
                helpAnswers = value;
                for (int i = 0; i < helpAnswers.Count; i++)
                    tapped(helpAnswers[i]);
            }
        }

        void tapped(HelpAnswerButton hab)
        {
            hab.tapped(s =>
            {
                result.key = s;
                Debug.Log("HelpBillboard tapped  = " + s);
                if (result.callback != null)
                    result.callback(result);
            }
            );
        }

        /// <summary>
        /// questionText must carry a CORE_LerpHelperBase; position and rotation are set at once so
        /// the panel is placed before its first Update.
        /// </summary>
        public void activate(HelpService.Target hst, Transform t, Vector3 offset_, GameObject questionText)
        {
            reverse_mode = false;
            target = t;

            offset = offset_;
            active = true;
            result.hs_id = hst.hs_id;
            result.id = hst.id;
            result.callback = hst.callback;
            textColorLerper = questionText.GetComponent<CORE_LerpHelperBase>();
            position();
            look();
            lerper.Play(true);
        }

        public void deactivate()
        {
            reverse_mode = true;
            active = false;
            if (helpAnswers.Count > 0)
                dismissButtons();
            else
                dismissPanel();
        }

        void dismissPanel()
        {
            textColorLerper.AddOnDoneEvent(textcolor_done_callback);
            textColorLerper.Reverse();
        }

        /// <summary>
        /// Shared by the show and hide sequences, which is why dismissButtons cancels a pending
        /// nextButton first.
        /// </summary>
        int current_button;

        void dismissButtons()
        {
            CancelInvoke("nextButton");
            current_button = helpAnswers.Count - 1;
            dismissNextButton();
        }

        void dismissNextButton()
        {
            if (current_button > -1)
            {

                helpAnswers[current_button].hide();
                current_button--;
                // With 3 buttons, index 2 hides at once, 1 after 0.15 s, 0 after 0.30 s, and at
                // 0.45 s dismissPanel is scheduled 1 s later, about 1.45 s in.
                Invoke("dismissNextButton", 0.15f);
            }
            else
                Invoke("dismissPanel", 1f);
        }

        public bool Active { get { return active; } }



        void look()
        {
            // r turns the billboard's forward axis toward the main camera.
            Quaternion r = Quaternion.LookRotation((Camera.main.transform.position - this.transform.position).normalized);
            float f = Mathf.Clamp(r.eulerAngles.x, min_x_angle, max_x_angle);
            Quaternion n = Quaternion.identity;
            n *= Quaternion.Euler(f, 0, 0);
            n *= Quaternion.Euler(0, r.eulerAngles.y, 0);
            n.eulerAngles = new Vector3(n.eulerAngles.x, n.eulerAngles.y, 0);
            this.transform.rotation = r;

        }

        void position()
        {
            // Recomputed every frame while active, so the panel tracks a moving target.
            Vector3 p = target.position + offset;
            this.transform.position = p;
        }

        void nextButton()
        {
            // Buttons are built inactive, so each is activated before show, one every 0.15 s from
            // index 0.
            if (current_button < helpAnswers.Count)
            {
                ((Component)helpAnswers[current_button]).gameObject.SetActive(true);
                helpAnswers[current_button].show();
                current_button++;
                Invoke("nextButton", 0.15f);
            }

        }

        void showButtons()
        {
            current_button = 0;
            nextButton();
        }

        public void TextColorOnDone()
        {
            lerper.Reverse();
        }


        /// <summary>
        /// reverse_mode, set by activate and deactivate, decides whether this completion means the
        /// panel has appeared or finished disappearing.
        /// </summary>
        public void OnDone()
        {
            if (!reverse_mode)
            {
                textColorLerper.Play(true);
                showButtons();
            }
            else
            {
                HelpService.DismissDone(hs_id);
                Destroy(this.gameObject);
            }
        }
    }
}
