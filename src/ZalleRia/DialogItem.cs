/*
 * Dialog asset: a description, the HelpDialog to show, and responses that each pair a key with the
 * DialogItem that follows.
 */
using UnityEngine;

namespace ZalleRia
{
    [CreateAssetMenu(menuName = "ZalleRia/CORE/Dialog/DialogItem")]
    public class DialogItem : ScriptableObject
    {
        public string Description = string.Empty;
        public HelpDialog helpDialog;
        public Response[] responses;

        /// <summary>
        /// Joins response keys with ", ", e.g. "yes" and "no" give "yes, no"; no responses give an
        /// empty string.
        /// </summary>
        public string keys()
        {
            string s = string.Empty;
            for (int i = 0; i < responses.Length; i++ )
            {
                if (i > 0)
                    s += ", ";
                s += responses[i].key;
            }

            return s;
        }

        [System.Serializable]
        public class Response
        {
            public string key = string.Empty;
            public DialogItem nextDialog;
        }
    }
}
