/*
 * A loading point that the player first unlocks by paying, and on which an automatic picking
 * machine can then be installed and upgraded. The machine is a PickingMachine component added to
 * this same GameObject. The IsLocked and IsInstallPickMachine setters redraw the labels and tint,
 * so assigning a property to itself is used to refresh the display. Every purchase builds a Deal
 * with a negative amount and passes it to PropertyManage.TryCashOut. State changes only when that
 * call returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarStayPos : MonoBehaviour
{
    public string carStayPosId;

    public Text carStayPosText;
    public Text pickMachineText;

    public SpriteRenderer carStayPosImage;

    /// <summary>
    /// Not serialized, so it starts false; only the parameterised TryInstallPickMachine sets it to
    /// true.
    /// </summary>
    bool isInstallPickMachine;
    [SerializeField] private bool isLocked;
    /// <summary>
    /// Serialized defaults; a value set in the inspector replaces these.
    /// </summary>
    [SerializeField] private float lockPrice = 30000;
    [SerializeField] private float InstallPickMachinePrice = 5000000;

    /// <summary>
    /// The setter writes the field first and then reads it back through the property, so the label
    /// and tint always match the stored state.
    /// </summary>
    public bool IsLocked
    {
        get => isLocked;
        set
        {
            isLocked = value;
            if (IsLocked)
            {
                carStayPosText.text = "解锁装卸点";
                // Locked points get a red tint at 0.2 alpha; unlocked points get a fully
                // transparent one.
                carStayPosImage.color = new Color(1, 0, 0, 0.2f);
                //渐变色为红色
            }
            else
            {
                carStayPosText.text = "查看自动拣货范围";
                carStayPosImage.color = Color.clear;
                //渐变色设置为完全透明
            }
        }
    }

    public bool IsInstallPickMachine
    {
        get => isInstallPickMachine;
        set
        {
            isInstallPickMachine = value;
            if (IsInstallPickMachine)
            {
                // The status label is rebuilt only when a PickingMachine component exists; without
                // one the text is left as it was.
                PickingMachine pickingMachine = GetComponent<PickingMachine>();

                if (pickingMachine != null)
                {
                    // A RunStatus of 1 selects the running label and any other value the paused
                    // label; after a default install the label shows range 10 and weight 800.
                    pickMachineText.text = (pickingMachine.RunStatus == 1 ? "【运行中】" : "【已暂停】") +
                                           $"自动拣货设备 范围:{pickingMachine.Radius} 运输重量{pickingMachine.PickWeight}";
                }
            }
            else
            {
                pickMachineText.text = "安装自动拣货设备";
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Self-assignment runs the setter, so the serialized isLocked value shows in the text and
        // tint from the first frame.
        IsLocked = IsLocked;
    }

   
    /// <summary>
    /// When the point is locked, a click offers to buy it; when it is unlocked, a click highlights
    /// the rooms inside the picking machine's range.
    /// </summary>
    public void OnClickCarStay()
    {
        if (IsLocked)
        {
            // The first callback runs on confirmation; the second, empty one runs on refusal and
            // leaves everything unchanged.
            MessageBox.Show("是否确定花费" + lockPrice + "解锁此运输通道？", MessageBoxType.YesNO,
                () =>
                {
                    //从财产管理器尝试获取资金

                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    // The deal id reuses the game date string as its value.
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -lockPrice;
                    deal.DealType = 2;
                    deal.DealCompany = new Company();
                    // The counterparty name is two random characters followed by a fixed suffix.
                    deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "运输公司";
                    var isCashOut = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                    if (isCashOut)
                    {
                        // The point unlocks only if TryCashOut accepted the deal.
                        IsLocked = false;
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("车辆运输点已打通！ ");
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法打通车辆运输点");
                    }
                }, () => { });
        }
        else
        {
            // All room link highlights are cleared first, so only this machine's targets remain
            // highlighted afterwards.
            MonoSingletonBase<FactoryInfoPanel>.Instance.SetAllRoomLinkClear();

            PickingMachine pickingMachine = GetComponent<PickingMachine>();

            // The room list can be null before ReloadpickRoomItems has run, so it is checked
            // before the loop.
            if (pickingMachine != null && pickingMachine.pickRoomItems!=null)
            {
                //高亮显示雷达目标
                for (int i = 0; i < pickingMachine.pickRoomItems.Count; i++)
                {
                    pickingMachine.pickRoomItems[i].IsChooseLinkRoom = true;
                }
            }
        }
    }

    /// <summary>
    /// There are two paths: with no machine a click offers an install, and with one installed it
    /// offers an upgrade at the same price.
    /// </summary>
    public void OnClickInstallPickMachine()
    {
        if (!IsInstallPickMachine)
        {
            MessageBox.Show("是否确定花费" + InstallPickMachinePrice + "安装此运输通道的自动拣货设备？", MessageBoxType.YesNO,
                () =>
                {
                    //从财产管理器尝试获取资金

                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -InstallPickMachinePrice;
                    deal.DealType = 2;
                    deal.DealCompany = new Company();
                    deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料公司";
                    var isCashOut = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                    if (isCashOut)
                    {
                        // The install uses the defaults of radius 10, weight 800 and running. The
                        // cart reset follows so that it runs after the machine and its room list
                        // exist.
                        TryInstallPickMachine();
                        MonoSingletonBase<TransportCartManage>.Instance.TryReSetAllCarStatus();
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("车辆自动拣货设备已安装！ ");
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法安装自动拣货设备");
                    }
                }, () => { });
        }
        else
        {
            // The upgrade dialog is shown only when the component is actually present.
            PickingMachine pickingMachine = this.GetComponent<PickingMachine>();

            if (pickingMachine != null)
            {
                MessageBox.Show("是否确定花费" + InstallPickMachinePrice + "升级此运输通道的自动拣货设备？当前范围:" + pickingMachine.Radius +
                                " 运输重量:" + pickingMachine.PickWeight + " 升级后拣货范围+5 重量+500kg", MessageBoxType.YesNO,
                    () =>
                    {
                        //从财产管理器尝试获取资金
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = -InstallPickMachinePrice;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = BaseTools.CreateRandomStr(2) + "材料公司";
                        var isCashOut = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                        if (isCashOut)
                        {

                            // Each upgrade adds 5 to the radius and 300 to the weight, so a
                            // default machine goes from 10/800 to 15/1100.
                            pickingMachine.Radius += 5;
                            pickingMachine.PickWeight += 300;
                            // The radius has changed, so the list of rooms in range is rebuilt
                            // before the label and the carts are refreshed.
                            pickingMachine.ReloadpickRoomItems();
                            IsInstallPickMachine = IsInstallPickMachine;

                            MonoSingletonBase<TransportCartManage>.Instance.TryReSetAllCarStatus();

                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("车辆自动拣货设备升级完成！ ");
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法升级自动拣货设备");
                        }
                    }, () => { });
            }
        }
    }

    /// <summary>
    /// Sets the machine's run state and redraws the label; with no machine, nothing happens.
    /// </summary>
    public void OnClickSetPickMachineStatue(int status)
    {
        PickingMachine pickingMachine = this.GetComponent<PickingMachine>();
        if (pickingMachine != null)
        {
            pickingMachine.RunStatus = status;
            IsInstallPickMachine = IsInstallPickMachine;
        }
    }

    /// <summary>
    /// Installs only when no PickingMachine is present, so calling it again never adds a second
    /// component.
    /// </summary>
    public void TryInstallPickMachine(float radius, float pickWeight, int runStatus)
    {
        if (this.GetComponent<PickingMachine>() == null)
        {
            // AddComponent returns the new component, and the GetComponent calls that follow find
            // that same instance.
            this.gameObject.AddComponent<PickingMachine>().Radius = radius;
            this.GetComponent<PickingMachine>().PickWeight = pickWeight;
            this.GetComponent<PickingMachine>().RunStatus = runStatus;
            this.GetComponent<PickingMachine>().ReloadpickRoomItems();
            // The flag is set last, so the label built by the setter reads the radius, weight and
            // status configured just above.
            IsInstallPickMachine = true;
        }
    }
    
    public void TryInstallPickMachine()
    {
        // Default settings: radius 10, weight 800, RunStatus 1 (running).
        TryInstallPickMachine(10, 800,1);
    }
    
}
