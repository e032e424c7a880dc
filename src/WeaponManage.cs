/*
 * A singleton that runs the weapon selection panel and holds the shared bullet prefab and bullet
 * parent. Start builds one WeaponOptionItem per entry in GameManage.weaponList.
 * OnOpenMachineOption moves the panel and remembers which room opened it, and a later choice is
 * passed to that room's TrySetUse. IsHaveEnemy lets each Weapon skip its target search while no
 * enemies exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponManage : MonoSingletonBase<WeaponManage>
{
    public GameObject weaponOptionPanelObj;
    public GameObject weaponOptionItemPrefab;
    public Transform weaponGridTrans;

    public GameObject bulletPrefab;
    public Transform bulletTrans;
    public Transform allBtnGridTrans;
    public Transform enemyGridTrans;

    private bool isShowPanel;
    private GameObject roomItem;
    private List<WeaponOptionItem> weaponOptionItemList = new List<WeaponOptionItem>();
    public Button unlockedBtn;

    /// <summary>
    /// The panel is shown or hidden through its CanvasGroup, so its objects stay active either way.
    /// </summary>
    public bool IsShowPanel
    {
        get => isShowPanel;
        set
        {
            isShowPanel = value;
            if (IsShowPanel)
            {
                weaponOptionPanelObj.GetComponent<CanvasGroup>().alpha = 1;
                weaponOptionPanelObj.GetComponent<CanvasGroup>().interactable = true;
                weaponOptionPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                weaponOptionPanelObj.GetComponent<CanvasGroup>().alpha = 0;
                weaponOptionPanelObj.GetComponent<CanvasGroup>().interactable = false;
                weaponOptionPanelObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The panel is made visible while the option items are created and hidden again once they
        // are in place.
        IsShowPanel = true;
        List<Weapon> weaponList = MonoSingletonBase<GameManage>.Instance.weaponList;
        for (int i = 0; i < weaponList.Count; i++)
        {
            GameObject go = Instantiate(weaponOptionItemPrefab, weaponGridTrans);
            go.GetComponent<WeaponOptionItem>().Weapon = weaponList[i];
            // The items are kept in weaponOptionItemList, in the same order as
            // GameManage.weaponList.
            weaponOptionItemList.Add(go.GetComponent<WeaponOptionItem>());
        }

        IsShowPanel = false;
    }

    public void OnClickWeaponOptionItem(string weaponName)
    {
        // With no room recorded, a choice is ignored and the panel stays open.
        if (roomItem != null)
        {
            //通知当前房间使用机器
            roomItem.GetComponent<RoomItem>().TrySetUse(RoomTypeEnum.Weapon, weaponName);
            IsShowPanel = false;
        }
    }

    public void OnOpenMachineOption(Vector3 createPos, GameObject _roomItem)
    {
        IsShowPanel = true;
        transform.position = createPos;
        // The room must be stored before a choice is made, because OnClickWeaponOptionItem applies
        // the choice to it.
        roomItem = _roomItem;
    }

    public string TryGetNeedTechMachine(string techName)
    {
        // Builds a space-separated list of the names of machines whose NeedTech matches, such as
        // "A B " with a trailing space. An empty tech name or no match gives an empty string.
        if (techName != string.Empty)
        {
            List<GameObject> machineList = MonoSingletonBase<GameManage>.Instance.machineList;

            string machineNames = string.Empty;

            for (int i = 0; i < machineList.Count; i++)
            {
                if (machineList[i].GetComponent<Machine>().NeedTech == techName)
                {
                    machineNames = machineNames + machineList[i].GetComponent<Machine>().ItemName + " ";
                }
            }

            return machineNames;
        }

        return string.Empty;
    }

    public void OnClosePanel()
    {
        // Toggles the panel instead of always hiding it.
        IsShowPanel = !IsShowPanel;
    }


    public bool IsHaveEnemy()
    {
        // Returns true as soon as enemyGridTrans has any direct child.
        foreach (Transform enemyTrans in enemyGridTrans)
        {
            if (enemyTrans != null)
            {
                return true;
            }
        }

        return false;
    }
}
