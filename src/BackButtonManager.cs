/*
 * Asks for confirmation before leaving the level. The back button shows a panel. OK destroys the
 * found PersistentLevelData object, stops the video stream, waits three seconds and loads
 * ModeSelection. Cancel sets the animator's Off flag and hides the panel a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackButtonManager : MonoBehaviour {
    private bool fired;

    [SerializeField]
    Animator _Animatorontroler;

    [SerializeField]
    GameObject _AreYouSurePanel;

    public GameObject LevelData;

    // Use this for initialization
    void Start () {
        LevelData = FindObjectOfType<PersistentLevelData>().gameObject;
    }

    public void OnBackButton()
    {
        _AreYouSurePanel.SetActive(true);   
    }

    public void OnOk()
    {
        // fired is never reset, so only the first OK press starts the exit coroutine.
        if(!fired)
        {
            fired = true;
            StartCoroutine(_OnOK());

        }
    }

    public void OnCancel()
    {
        _Animatorontroler.SetBool("Off", true);
        StartCoroutine("_Disable");
    }

    System.Collections.IEnumerator _OnOK()
    {
        if(LevelData != null)
        {
            Destroy(LevelData);
        }
        VideoService.StopStreamCallback();
        yield return new WaitForSeconds(3f);
        SceneService.LoadScene("ModeSelection");

    }

    System.Collections.IEnumerator _Disable()
    {
        yield return new WaitForSeconds(1f);
        _AreYouSurePanel.gameObject.SetActive(false);
    }
}
