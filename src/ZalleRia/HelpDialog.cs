/*
 * Help panel asset: question prefab and text key, prefabs for short and long answers, and the
 * answers to lay out below the question.
 */
using System;
using UnityEngine;


namespace ZalleRia
{
    [CreateAssetMenu(menuName = "ZalleRia/CORE/Help/HelpDialog")]
    public class HelpDialog : ScriptableObject
    {
        public string question_key = string.Empty;
        public GameObject question;
        public GameObject shortAnswer;
        public GameObject longAnswer;

        public Answer[] answers;

        [System.Serializable]
        public class Answer
        {
            public string key = string.Empty;
            /// <summary>
            /// size picks shortAnswer or longAnswer as the answer's prefab.
            /// </summary>
            public enum Size { SHORT, LONG };
            public Size size = Size.SHORT;
            /// <summary>
            /// LEFT and RIGHT make HelpService align the answer with that edge of the question;
            /// CENTER keeps it centred.
            /// </summary>
            public enum Alignment { CENTER = 0, LEFT = -1, RIGHT = 1 };
            public Alignment alignment = Alignment.CENTER;
            public int row = 0;
        }

        public string robot_audio_file = string.Empty;
        public SOAudioClipContainer clips;
        public int clip_index = 0;
        public string robot_animation = string.Empty;
    }
}
