/*
 * Edits the up to three actions attached to the patrol grid cell that is currently selected, but
 * only when that cell's direction is ACTION. Each frame, Update mirrors the three slots into their
 * widgets. An action button remembers which slot it belongs to in Sellection and opens the
 * selector. OnItemSellected then copies the selector's chosen item and category into that slot,
 * and the delete buttons null a slot. Update reads the grid each frame, so every change shows up
 * on the next frame without any explicit refresh.
 */
using UnityEngine;
using UnityEngine.UI;

using IBM.Watson.DataModels.FullFidelity;



public class PatrolActionPanel : MonoBehaviour
{

    [SerializeField] PatrolRouteGrid _PatrolRouteGrid;

    [SerializeField] Text _ActionIndexText1;
    [SerializeField] Text _ActionIndexText2;
    [SerializeField] Text _ActionIndexText3;
    [SerializeField] Text _ActionTitleText1;
    [SerializeField] Text _ActionTitleText2;
    [SerializeField] Text _ActionTitleText3;
    [SerializeField] Button _ButtonDelete1;
    [SerializeField] Button _ButtonDelete2;
    [SerializeField] Button _ButtonDelete3;
    [SerializeField] Image _EmptyButon1;
    [SerializeField] Image _EmptyButon2;
    [SerializeField] Image _EmptyButon3;

    public GameObject ActionSellection;

    /// <summary>
    /// Holds the slot number 1 to 3 that the next selector pick is written to. At its default of 0,
    /// a pick is not stored anywhere.
    /// </summary>
    private int Sellection;

	
	// Update is called once per frame
	void Update ()
    {

        // While the selected cell is not an ACTION cell, the widgets keep whatever they last
        // showed.
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {


            // An empty slot shows its placeholder image and hides the title and delete button. A
            // filled slot does the reverse and shows the action's name and key.
            if(_PatrolRouteGrid.SellectedGrid.ActionSelected_1 == null)
            {
                _EmptyButon1.gameObject.SetActive(true);
                _ActionTitleText1.gameObject.SetActive(false);
                _ButtonDelete1.gameObject.SetActive(false);
            }
            else
            {
                _EmptyButon1.gameObject.SetActive(false);
                _ActionTitleText1.gameObject.SetActive(true);

                _ActionTitleText1.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_1.iconName;
                // The index text is written but its active state is never toggled here, so it
                // keeps the visibility it was given in the scene.
                _ActionIndexText1.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_1.iconKey;

                _ButtonDelete1.gameObject.SetActive(true);

            }

            if (_PatrolRouteGrid.SellectedGrid.ActionSelected_2 == null)
            {
                _EmptyButon2.gameObject.SetActive(true);
                _ActionTitleText2.gameObject.SetActive(false);
                _ButtonDelete2.gameObject.SetActive(false);
            }
            else
            {
                _EmptyButon2.gameObject.SetActive(false);
                _ActionTitleText2.gameObject.SetActive(true);

                _ActionTitleText2.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_2.iconName;
                _ActionIndexText2.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_2.iconKey;

                _ButtonDelete2.gameObject.SetActive(true);
            }


            if (_PatrolRouteGrid.SellectedGrid.ActionSelected_3 == null)
            {
                _EmptyButon3.gameObject.SetActive(true);
                _ActionTitleText3.gameObject.SetActive(false);
                _ButtonDelete3.gameObject.SetActive(false);
            }
            else
            {
                _EmptyButon3.gameObject.SetActive(false);
                _ActionTitleText3.gameObject.SetActive(true);

                _ActionTitleText3.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_3.iconName;
                _ActionIndexText3.text = _PatrolRouteGrid.SellectedGrid.ActionSelected_3.iconKey;

                _ButtonDelete3.gameObject.SetActive(true);
            }
        }
    }


    public void OnActionButton_1()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            // The slot is recorded before the selector opens, because OnItemSellected later uses
            // Sellection to decide where the pick goes.
            Sellection = 1;

            ActionSellection.SetActive(true);
            ActionSelectorControl tmp = ActionSellection.GetComponent<ActionSelectorControl>();
            tmp.showScroller(true);


        }
    }

    public void OnActionButton_2()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            Sellection = 2;

            ActionSellection.SetActive(true);
            ActionSelectorControl tmp = ActionSellection.GetComponent<ActionSelectorControl>();
            tmp.showScroller(true);
        }
    }
    public void OnActionButton_3()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            Sellection = 3;

            ActionSellection.SetActive(true);
            ActionSelectorControl tmp = ActionSellection.GetComponent<ActionSelectorControl>();
            tmp.showScroller(true);
        }
    }

    public void OnDeleteButton_1()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            // Clearing the slot is enough; Update shows the empty placeholder on the next frame.
            _PatrolRouteGrid.SellectedGrid.ActionSelected_1 = null;
        }
    }
    public void OnDeleteButton_2()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            _PatrolRouteGrid.SellectedGrid.ActionSelected_2 = null;
        }
    }
    public void OnDeleteButton_3()
    {
        if (_PatrolRouteGrid.SellectedGrid.Directions == PatrolDirection.ACTION)
        {
            _PatrolRouteGrid.SellectedGrid.ActionSelected_3 = null;
        }
    }

    public void OnItemSellected()
    {
        Debug.Log("ITEM SELLECTED ******************************************");
        ActionSelectorControl tmp = ActionSellection.GetComponent<ActionSelectorControl>();

        // With no selected item the call only logs, and the slots stay unchanged.
        if (tmp.asdSelected != null)
        {
            Debug.Log(tmp.asdSelected.iconName);
            Debug.Log(tmp.asdSelected.iconKey);
            // Only the slot recorded by the last action button is overwritten. Both the item and
            // its category are stored, so a slot keeps the category it was picked from.
            if (Sellection == 1)
            {
                _PatrolRouteGrid.SellectedGrid.ActionSelected_1 = tmp.asdSelected;
                _PatrolRouteGrid.SellectedGrid.ActionCategory_1 = tmp.selectedCategory;

                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionSelected_1.ToString());
                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionCategory_1.ToString());
            }
            if (Sellection == 2)
            {
                _PatrolRouteGrid.SellectedGrid.ActionSelected_2 = tmp.asdSelected;
                _PatrolRouteGrid.SellectedGrid.ActionCategory_2 = tmp.selectedCategory;

                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionSelected_2.ToString());
                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionCategory_2.ToString());
            }
            if (Sellection == 3)
            {
                _PatrolRouteGrid.SellectedGrid.ActionSelected_3 = tmp.asdSelected;
                _PatrolRouteGrid.SellectedGrid.ActionCategory_3 = tmp.selectedCategory;

                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionSelected_3.ToString());
                Debug.Log(_PatrolRouteGrid.SellectedGrid.ActionCategory_3.ToString());
            }

                


        }

        Debug.Log("ITEM SELLECTED ******************************************");

    }

    /// <summary>
    /// Takes no action when the category changes; a pick's category is read in OnItemSellected
    /// instead.
    /// </summary>
    public void OnCategoryChange()
    {


    }


    /// <summary>
    /// OnOk and OnCancel only log and change no slot.
    /// </summary>
    public void OnOk()
    {

        Debug.Log("On OK ******************************************");

    }

    public void OnCancel()
    {
        Debug.Log("On Cancel ******************************************");
    }

}
