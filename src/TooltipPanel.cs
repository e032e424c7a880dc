/*
 * Singleton tooltip panel. Every ShowTooltip overload ends in the three-argument version, which
 * shows the panel, positions it and sets the text. The pivot is chosen by the mouse's screen
 * quadrant, so the panel extends toward the screen centre. Update hides the panel on the frame the
 * left mouse button is released. While a follow object is set, Update moves the panel onto that
 * object every frame with zero offset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TooltipPanel : MonoSingletonBase<TooltipPanel> {

    public GameObject TooltipPanelObj;
    public Text toolTipText;
    private bool isShowPanel;
    private GameObject followObj;
    #region Get Set
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }

        set
        {
            // Hiding also drops the follow object. Showing keeps it, which lets the four-argument
            // overload set it before calling the three-argument one.
            isShowPanel = value;
            TooltipPanelObj.SetActive(IsShowPanel);
            if(!IsShowPanel)
            {
                followObj = null;
            }
        }
    }
    #endregion
    private void Start()
    {
        IsShowPanel = false;
    }

    private void Update()
    {
        if(IsShowPanel)
        {
            // Nothing happens while the button is held; the panel closes only on the frame it is
            // released.
            if(Input.GetMouseButton(0))
            {
            }
            else if(Input.GetMouseButtonUp(0))
            {
                IsShowPanel = false;
            }
            if (followObj != null)
            {
                TooltipPanelObj.transform.position = (Vector2)GetShowPos(followObj.transform.position,0);
            }
        }
    }

    public void ShowTooltip(string _toolTipText,Vector3 showPos,float offset ,GameObject _followObj)
    {
        followObj = _followObj;
        ShowTooltip(_toolTipText, showPos, offset);
    }
    public void ShowTooltip(string _toolTipText,Vector3 showPos)
    {
        // Uses a default offset of 0.1.
        ShowTooltip(_toolTipText, showPos,0.1f);
    }
    public void ShowTooltip(string _toolTipText,Vector3 showPos,float offset)
    {
        IsShowPanel = true;
        TooltipPanelObj.transform.position = (Vector2)GetShowPos(showPos, offset);
        // The text passes through BaseTools.GetSplitStr with 20 before display.
        _toolTipText = BaseTools.GetSplitStr(_toolTipText, 20);
        toolTipText.text = _toolTipText;
    }

    /// <summary>
    /// Sets the panel pivot and returns the point shifted by offset toward the screen centre.
    /// Example: with the mouse in the upper-right quadrant, the pivot is (1,1) and the point moves
    /// left and down by offset, so the panel's top-right corner sits there. Screen.width / 2 is
    /// integer division.
    /// </summary>
    private Vector3 GetShowPos(Vector3 showPos,float offset)
    {
        Vector2 mousePos = Input.mousePosition;
        if (mousePos.x > Screen.width / 2)//画布右边
        {
            if (mousePos.y > Screen.height / 2)//画布上边
            {
                TooltipPanelObj.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
                showPos += new Vector3(-offset,-offset, 0);
            }
            else//画布下边
            {
                TooltipPanelObj.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
                showPos += new Vector3(-offset, offset, 0);
            }
        }
        else //画布左边
        {
            if (mousePos.y > Screen.height / 2)//画布上边
            {
                TooltipPanelObj.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
                showPos += new Vector3(offset, -offset, 0);
            }
            else//画布下边
            {
                TooltipPanelObj.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
                showPos += new Vector3(offset, offset, 0);
            }
        }
        return showPos;
    }
}
