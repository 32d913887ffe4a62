using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies a custom caret colour, blink rate and width to an InputField.
/// </summary>
public class CreateAction_UI_InputField : MonoBehaviour
{
    [SerializeField] private Color _CaretColor;
    [SerializeField] private InputField _InputField;
    private bool _InFocus;
    [SerializeField] private int _CaretBlinkRate = 3;

	void Start ()
    {

        // The serialized reference wins; the host object's own InputField is only the fallback.
        if (_InputField == null)
        {
            // attempt to get an InputField component from the host object
            _InputField = this.GetComponent<InputField>();
            if (_InputField == null) //      warn and disable if none is present
            {
                Debug.Log("No InputField UI defined in " + this.name);
                // Disabling stops the caret settings from being applied to a null field.
                this.enabled = false;
                return;
            }
        }



        _InputField.caretBlinkRate = _CaretBlinkRate;
        _InputField.customCaretColor = true;
        _InputField.caretColor = _CaretColor;
        // Width of the caret in pixels, set in code so it overrides the inspector value.
        _InputField.caretWidth = 10;
    }
}
