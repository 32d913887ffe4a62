/*
 * Runs a branching dialog on top of HelpService. First picks a DialogResponse from a Target's
 * dialogs and shows its HelpDialog through HelpService.HelpMe, keeping the returned id; when the
 * player taps an answer, the matching DialogEvent's UnityEvent is invoked, and next jumps to
 * another entry of the same target. If a panel from this service is still up, it is dismissed
 * first and the new one is played only after HelpService reports that dismissal done. Validate
 * fills descriptions and response slots from the DialogItem assets.
 */
using UnityEngine;

namespace ZalleRia
{
    public class DialogService : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake; every static entry point goes through it, so one instance must have
        /// awakened first.
        /// </summary>
        static DialogService instance = null;

        [System.Serializable]
        public class DialogResponse
        {
            public string description;
            public DialogItem dialog;
            public DialogEvent[] responses;
        }

        [System.Serializable]
        public class DialogTree
        {
            public DialogResponse[] dialogs;
            int sequence = 0;

            /// <summary>
            /// Increments before returning, so the first read gives 1.
            /// </summary>
            public int NextSequence
            {
                get
                {
                    sequence++;
                    return sequence;
                }
            }
        }

        [System.Serializable]
        public class DialogEvent
        {
            /// <summary>
            /// The key is matched against the tapped answer key in result, so it must stay equal to
            /// the DialogItem response key.
            /// </summary>
            [Header("Do Not Touch Key")]
            public string key;
            public UnityEngine.Events.UnityEvent response = new UnityEngine.Events.UnityEvent();
            public DialogEvent(string k)
            {
                key = k;
            }
        }

        DialogResponse current_item;
        DialogResponse next_item;
        /// <summary>
        /// 0 means no panel is recorded; HelpService ids start at 1.
        /// </summary>
        uint help_id = 0;
        HelpService.Target helptarget = new HelpService.Target();
        Target last_target;


        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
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
        public class Target
        {
            public Transform transform;
            public Vector3 offset;
            public DialogResponse[] dialogs;
        }
        /// <summary>
        /// start_index must be a valid index into t.dialogs.
        /// </summary>
        public static void First(int start_index, Target t)
        {
            instance.first(start_index, t);
        }
        private void first(int start_index, Target t)
        {
            last_target = t;
            current_item = t.dialogs[start_index];
            helptarget.transform = t.transform;
            helptarget.offset = t.offset;
            // While an old panel is being dismissed, playback waits for dismissed to fire;
            // otherwise it starts now.
            if (dismiss())
            {
            }
            else
                _play();
        }
        uint dismiss_id = 0;

        /// <summary>
        /// Only the completion of the dismissal this service started counts; the handler
        /// unsubscribes before playing so it fires once.
        /// </summary>
        public void dismissed(uint hid)
        {
            if (hid == dismiss_id)
            {
                HelpService.instance.dismissDone -= dismissed;
                _play();
            }
        }

        public static void Dismiss()
        {
            instance.dismiss();
        }

        private bool dismiss()
        {

            // help_id is reset to 0, so a repeated call returns false until a new panel is shown.
            if (help_id != 0)
            {
                HelpService.instance.dismissDone += dismissed;

                HelpService.Dismiss(help_id);
                dismiss_id = help_id;
                help_id = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing until First has stored a target.
        /// </summary>
        public void next(int index)
        {
            if (last_target != null)
            {
                first(index, last_target);
            }
        }
        void _play()
        {
            // Returns at once when no panel is recorded.
            dismiss();
            helptarget.dialog = current_item.dialog.helpDialog;

            // The key tapped on the panel is routed into result.
            helptarget.Callback(r =>
            {
                result(r.key);
            }
            );

            // The returned id is what a later dismiss uses to find this panel.
            help_id = HelpService.HelpMe(helptarget);
        }
        /// <summary>
        /// Every DialogEvent whose key equals the tapped key is invoked, so duplicate keys all
        /// fire; an unknown key does nothing.
        /// </summary>
        void result(string key)
        {
            for (int i = 0; i < current_item.responses.Length; i++)
                if (current_item.responses[i].key == key)
                {
                    Debug.Log("DialogService reult found " + key);
                    if (current_item.responses[i].response != null)
                    {
                    }
                    current_item.responses[i].response.Invoke();
                }
        }

        /// <summary>
        /// Entries without a DialogItem are skipped, and response slots are generated only when the
        /// array is empty, so existing UnityEvent wiring is kept.
        /// </summary>
        public static void Validate(DialogTree tree)
        {
            DialogResponse[] drs = tree.dialogs;

            if (drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    // check if this is empty
                    if (drs[i].dialog != null)
                    {
                        drs[i].description = drs[i].dialog.helpDialog.question_key;
                        if (drs[i].responses.Length == 0)
                        {
                            // One DialogEvent per DialogItem response, in the same order, e.g.
                            // responses "yes" and "no" give two events keyed "yes" and "no".
                            drs[i].responses = new DialogEvent[drs[i].dialog.responses.Length];
                            for (int x = 0; x < drs[i].dialog.responses.Length; x++)
                            {
                                string key = drs[i].dialog.responses[x].key;
                                drs[i].responses[x] = new DialogEvent(key);
                            }
                        }

                    }
                }
            }
        }
    }
}
