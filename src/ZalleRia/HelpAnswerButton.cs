/*
 * Answer button on a help panel. show plays the background lerper and, once it reports done, the
 * text colour lerper; hide reverses them in the opposite order, text first. A press swaps to the
 * glow sprite, and release restores the normal sprite and passes key to the callback set by
 * tapped.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace ZalleRia
{
    public class HelpAnswerButton : MonoBehaviour
    {
        public CORE_LerpHelperBase lerper;
        public CORE_LerpHelperBase textColorLerper;
        public Sprite normal;
        public Sprite glow;
        public Image image;
        public string key;
        bool hiding = false;

        Action<string> callback;

        // Use this for initialization
        void Awake()
        {

        }

        void OnEnable()
        {
            PoolObjectEnable();
        }

        void OnDisable()
        {
            PoolObjectDisable();
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// On the way out the background is reversed only after the text has faded.
        /// </summary>
        public void textLeperDone()
        {
            if(hiding)
                lerper.Reverse();
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Ignored while hiding, so a late completion does not bring the text back.
        /// </summary>
        public void lerperDone()
        {
            if (hiding)
                return;

            textColorLerper.Play(true);
        }

        public void show()
        {
            hiding = false;
            lerper.Play(true);
        }

        public void hide()
        {
            hiding = true;
            textColorLerper.Reverse();
        }

        public void touchUp()
        {
            image.sprite = normal;
            // Without a callback, release only resets the sprite.
            if (callback != null)
                callback(key);
        }

        public void tapped(Action<string> cb)
        {
            callback = cb;
        }

        public void touchDown()
        {
            image.sprite = glow;
        }

        public void touchHold()
        {
        }

        public void PoolObjectSetup()
        {
        }

        public void PoolObjectEnable()
        {
        }

        public void PoolObjectDisable()
        {
        }
    }
}
