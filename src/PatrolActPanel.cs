/*
 * Shows and hides two add-action buttons. show sets a visible flag at once but brings the buttons
 * in half a second later. hide takes them out only if the panel was marked visible.
 */
using UnityEngine;
using UnityEngine.UI;

using IBM.Watson.DataModels.FullFidelity;

public class PatrolActPanel : MonoBehaviour
{

    public GlobalButton addAction1Button;
    public GlobalButton addAction2Button;

    private bool _visible;

    private void _show()
    {
        {
            addAction1Button.show((bool r) =>
            {

            }
            );

            addAction2Button.show((bool r) =>
            {

            }
            );
        }
    }

    public void show()
    {
        if (!_visible)
        {
            _visible = true;
            // The buttons appear after the delay unless hide was called before it ended.
            TimerService.Add(0.5f, (bool r) => { if (_visible) _show(); });
        }
    }

    /// <summary>
    /// The flag is cleared even when the panel was already hidden, which cancels any pending
    /// delayed show.
    /// </summary>
    public void hide()
    {
        if (_visible)
        {
            {
                addAction1Button.hide();
                addAction2Button.hide();
            }
        }
        _visible = false;
    }


}
