/*
 * Tracks an accepted order (a Deal) through the states Going, Timeout, Finish and Discontinue.
 * While Going, Update adds frame time to Timer, switches to Timeout at OrderFinishTime, and writes
 * the remaining seconds about twice a second when panel 1 may refresh. TrySetOrderFinish settles
 * the order, cutting the total to two thirds if it timed out, and books positive totals as cash
 * in. OnClickAbandonOrder cancels an order after confirmation for a 10% penalty, but only while
 * its transport cart is in use 2. The OrderStatus setter keeps the status label and abandon button
 * matched to the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrderShowItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public enum orderStatusEnum
    {
        Going,
        Timeout,
        Finish,
        Discontinue
    }

    public Text companyNameText;

    public Text orderDateText;

    public Text orderDetailText;

    public Text orderCountDownText;

    public Text orderStateText;

    public Button abandonButton;

    /// <summary>
    /// Seconds allowed before a Going order becomes Timeout.
    /// </summary>
    private float orderFinishTime = 600f;

    private Deal orderDeal;

    private orderStatusEnum orderStatus;

    private float timer;

    private string countDownShowStr;

    private float countDownTimer;

    public Deal OrderDeal
    {
        get
        {
            return orderDeal;
        }
        set
        {
            orderDeal = value;
        }
    }

    public float OrderFinishTime
    {
        get
        {
            return orderFinishTime;
        }
        set
        {
            orderFinishTime = value;
        }
    }

    /// <summary>
    /// Setting the status rewrites the status label and shows the abandon button only for Going or
    /// Timeout.
    /// </summary>
    public orderStatusEnum OrderStatus
    {
        get
        {
            return orderStatus;
        }
        set
        {
            orderStatus = value;
            orderStateText.text = GetOrderStatus();
            if (OrderStatus == orderStatusEnum.Going || OrderStatus == orderStatusEnum.Timeout)
            {
                abandonButton.gameObject.SetActive(true);
            }
            else
            {
                abandonButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Seconds elapsed while Going; settable from outside, and SetShow only adds to it.
    /// </summary>
    public float Timer
    {
        get
        {
            return timer;
        }
        set
        {
            timer = value;
        }
    }

    private void Start()
    {
        Init();
        // Assigning the status to itself runs the setter, so the label and button match the
        // starting status, which defaults to Going as the first enum value.
        OrderStatus = OrderStatus;
    }

    private void Update()
    {
        SetShow();
    }

    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            orderCountDownText.text = countDownShowStr;
            yield return GameManage.waitFor05Seconds;
        }
    }

    private void Init()
    {
        if (orderDeal != null)
        {
            companyNameText.text = orderDeal.DealCompany.CompanyName;
            orderDateText.text = orderDeal.DealDate;
            if (orderDeal.DealItems != null && orderDeal.DealItems.Count > 0)
            {
                // Shows only the first item and always appends "..", even when the order has a
                // single item.
                orderDetailText.text = orderDeal.DealItems[0].Item + "x" + orderDeal.DealItems[0].Num + "..";
            }
        }
    }

    private void SetShow()
    {
        if (OrderStatus == orderStatusEnum.Going)
        {
            Timer += Time.deltaTime;
            // Once timed out, counting stops and the countdown label keeps its last value.
            if (Timer >= orderFinishTime)
            {
                OrderStatus = orderStatusEnum.Timeout;
            }
            else
            {
                // For example, OrderFinishTime 600 and Timer 123.7 show "476s".
                countDownShowStr = (orderFinishTime - Timer).ToString("F0") + "s";
            }
            countDownTimer += Time.deltaTime;
            if (countDownTimer > 0.5f)
            {
                countDownTimer = 0f;
                if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(1))
                {
                    orderCountDownText.text = countDownShowStr;
                }
            }
        }
    }

    public string GetOrderStatus()
    {
        switch (OrderStatus)
        {
            case orderStatusEnum.Discontinue:
                return "中止";
            case orderStatusEnum.Finish:
                return "完成";
            case orderStatusEnum.Going:
                return "正在进行";
            case orderStatusEnum.Timeout:
                return "超时";
            default:
                return string.Empty;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        string text = TryGetOrderDealItemStr();
        // A tooltip appears only when the order has at least one item; OrderDeal must be set,
        // since the item string reads it without a check.
        if (text != string.Empty)
        {
            MonoSingletonBase<TooltipPanel>.Instance.ShowTooltip(text, transform.position, 0.2f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Builds one line per item with name, quantity and unit price to two decimals, each line
    /// ending in a newline.
    /// </summary>
    public string TryGetOrderDealItemStr()
    {
        string text = string.Empty;
        for (int i = 0; i < OrderDeal.DealItems.Count; i++)
        {
            text += OrderDeal.DealItems[i].Item + "x" + OrderDeal.DealItems[i].Num + " (单价" + OrderDeal.DealItems[i].DealPrice.ToString("F2") + ")\n";
        }
        return text;
    }

    public void TrySetOrderFinish()
    {
        // A Going order finishes at full value.
        if (OrderStatus == orderStatusEnum.Going)
        {
            OrderStatus = orderStatusEnum.Finish;
        }
        else if (OrderStatus == orderStatusEnum.Timeout)
        {
            // A timed-out order is paid two thirds of its total, so 9000 becomes 6000, and the
            // note is added to the deal info.
            OrderDeal.DealTotalPrice = OrderDeal.DealTotalPrice * 2f / 3f;
            OrderDeal.DealInfo += "\n由于订单已超时到货，因此货款仅为原货款的2/3";
            OrderStatus = orderStatusEnum.Finish;
        }
        // Cash is booked only for a finished order with a positive total; zero or negative totals
        // are not booked here.
        if (OrderStatus == orderStatusEnum.Finish && OrderDeal.DealTotalPrice > 0f)
        {
            MonoSingletonBase<PropertyManage>.Instance.TryCashIn(OrderDeal);
        }
    }

    public void OnClickAbandonOrder()
    {
        if (OrderStatus != orderStatusEnum.Going && OrderStatus != orderStatusEnum.Timeout)
        {
            return;
        }
        TransportCart transportCart = MonoSingletonBase<TransportCartManage>.Instance.GetCurrTransportCartsByOrder(this);
        // Cancelling needs the cart serving this order to exist and to have TransportCartUse 2;
        // otherwise the click does nothing.
        if (transportCart == null || transportCart.TransportCartUse != 2)
        {
            return;
        }
        MessageBox.Show("是否取消出货订单？主动取消出货订单 需要承担10%的违约金，请等待员工先将车上货物卸下来", MessageBoxType.ConfirmCancel, delegate
            {
                // The cart is checked again inside the confirmation callback, so its state at
                // confirm time decides; CarStatus 2 refuses with a notice.
                if (transportCart.CarStatus != 2)
                {
                    Deal deal = new Deal();
                    deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    // The penalty is 10% of the order total, stored as a negative amount, so 9000
                    // gives -900; the game date doubles as the deal id.
                    deal.DealTotalPrice = -OrderDeal.DealTotalPrice * 0.1f;
                    deal.DealType = 2;
                    deal.DealCompany = OrderDeal.DealCompany;
                    deal.DealInfo = "主动取消出货订单违约金";
                    // Only a successful payment frees the cart to use 1, removes its queued work
                    // and marks the order Discontinue; a failed payment changes nothing except
                    // showing a notice.
                    if (MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal))
                    {
                        transportCart.TransportCartUse = 1;
                        MonoSingletonBase<TaskQueueManage>.Instance.TryRemoveWork(transportCart.GetComponent<RoomItem>());
                        OrderStatus = orderStatusEnum.Discontinue;
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("订单已经取消");
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("无法支付违约金 取消订单失败");
                    }
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("运输车已经开往采购单位，不可取消");
                }
            }, delegate
            {
            });
    }
}
