/*
 * Builds a scrolling FAQ list from a FaqData asset. Each header becomes one cloned header row, and
 * each other item becomes a question row followed by an answer row. height sums fixed row heights
 * to size the content area. showFaq walks the items top-down, placing clones with addField, and
 * then hides the three template objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class FAQ_Scene : MonoBehaviour {
    public GameObject header;
    public GameObject question;
    public GameObject answer;
    public Transform content;
    public FaqData faqData;

    private Vector3 position = new Vector3(-22, 0, 0);
    private List<GameObject> items = new List<GameObject>();

    // Use this for initialization
    void Start () {
        showButtons();
        showFaq();
    }

    // Update is called once per frame
    void Update () {
		
	}

    public CFLongButtonLogic backbutton;
    void showButtons()
    {
        backbutton.initialize();
        backbutton.transitionOn();
        backbutton.callback((r) =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("consolefound");
        });
    }

    /// <summary>
    /// The clone is first placed at local y under parent. It then keeps its world y, but its world
    /// x and z are set to 0.
    /// </summary>
    private void addField(GameObject prefab, string text, float y, RectTransform parent)
    {
        var p = position;
        p.y = y;
        p.x = 0;
        prefab.transform.SetParent(null);
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity, parent);
        go.GetComponent<ZalleRia.Localize>().text = text;
        go.name = text + " - " + go.GetComponent<ZalleRia.Localize>().text;
        RectTransform t = go.GetComponent<RectTransform>();
        t.localScale = Vector3.one;
        t.localPosition = p;
        p.y = t.position.y;
        p.x = 0;
        t.position = p;
        items.Add(go);
    }

    /// <summary>
    /// These heights must match the decrements in showFaq, or rows will drift from the content
    /// size. Example: one header and two Q&amp;A items give 73 + 2 × 246 = 565.
    /// </summary>
    private float height()
    {
        float h = 0;
        for (int i = 0; i < faqData.items.Length; i++)
        {
            if (faqData.items[i].is_header)
            {
                h += 73; // height of header
            }
            else
            {
                h += 116; // height of question
                h += 130; // height of answer
            }
        }
        return h;
    }

    void showFaq()
    {
        var rt = content.GetComponent<RectTransform>();
        float h = height();
        // The first row starts at h/2 - 300; for h = 565 that is -17.5.
        float p = h / 2 - 300;

        for (int i = 0; i < faqData.items.Length; i++)
        {
            if (faqData.items[i].is_header)
            {
                addField(header, faqData.items[i].q_key, p, rt);
                p -= 73; // height of header
            }
            else
            {
                addField(question, faqData.items[i].q_key, p, rt);
                p -= 116; // height of question
                addField(answer, faqData.items[i].a_key, p, rt);
                p -= 130; // height of answer
            }
        }
        var s = rt.sizeDelta;
        s.y = h;
        rt.sizeDelta = s;

        // The templates are hidden only after all clones are made, so the clones stay active.
        header.SetActive(false);
        question.SetActive(false);
        answer.SetActive(false);
    }
}
