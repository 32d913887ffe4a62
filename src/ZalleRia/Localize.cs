/*
 * Keeps a UI Text showing the translation of a key from LocalService. Awake caches the Text, and
 * Start uses the Text's own content as the key when none was set, then translates it, with
 * englishOnly forcing English. Setting key or text retranslates at once, and refresh re-reads
 * after a language change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalleRia {
    public class Localize : MonoBehaviour {
        private Text _text;
        private string _key;
        public bool englishOnly;

        void Awake() {
            _text = gameObject.GetComponent<Text>();
        }

        void Start() {
            // A key set before Start is kept rather than replaced by the displayed text.
            if (_key == null) _key = _text.text;
            if (englishOnly) {
                _text.text = LocalService.EnglishText(_key);
            } else {
                _text.text = LocalService.Text(_key);
            }
        }
        public string key {
            get { return _key; }
            set {
                // Setting the key to null, or before Awake has found _text, only logs an error and
                // keeps the old key.
                if (value == null || _text == null) {
                    Debug.Log("ERROR: Null value or _text on Localize object " + this.gameObject.name + " (is it active?)");
                    return;
                }
                _key = value;
                if (englishOnly) {
                    _text.text = LocalService.EnglishText(_key);
                } else {
                    _text.text = LocalService.Text(_key);
                }
            }
        }

        public void refresh() {
            if (englishOnly) {
                _text.text = LocalService.EnglishText(_key);
            } else {
                _text.text = LocalService.Text(_key);
            }
        }

        public string text {
            get { return _text.text; }
            set {
                _key = value;
                if (englishOnly) {
                    _text.text = LocalService.EnglishText(_key);
                } else {
                    _text.text = LocalService.Text(_key);
                }
            }
        }
    }
}
