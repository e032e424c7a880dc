/*
 * Shows or hides a tab panel by changing its CanvasGroup alpha, interactable and blocksRaycasts
 * flags rather than deactivating it, so the panel object stays active while hidden. Every tab
 * starts hidden.
 */
using UnityEngine;

public class TradeTabButton : MonoBehaviour
{
    public GameObject tabPanel;
    private bool isShowPanel;

    public bool IsShowPanel
    {
        get => isShowPanel;
        set
        {
            isShowPanel = value;
            if (IsShowPanel)
            {
                tabPanel.GetComponent<CanvasGroup>().alpha = 1;
                tabPanel.GetComponent<CanvasGroup>().interactable = true;
                tabPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                tabPanel.GetComponent<CanvasGroup>().alpha = 0;
                tabPanel.GetComponent<CanvasGroup>().interactable = false;
                tabPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        IsShowPanel = false;
    }
}
