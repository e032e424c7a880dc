/*
 * Drives the game through the host's text commands to check purchase and sale orders, trade
 * opportunities, recurring orders, market and stock prices, listing the company, bank loans and
 * deposits, and the cash-flow records. Each test starts a fresh game with TestHost.NewGame or
 * Start, then issues set and call commands against objects found by reference name (with #n for
 * the nth instance). It advances simulated time with Engine.Run and asserts on component fields,
 * on the notice currently shown and on every notice captured in TestHost.Notices. The helpers
 * below wrap these recurring steps, and most tests end by requiring that no exception was logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Trade and orders, market, stocks, bank and cash flow.</summary>
public class TradeAndBankTests
{
    /// <summary>
    /// The cast is explicit, so an object of another type throws InvalidCastException, while a null
    /// from Find stays null.
    /// </summary>
    static T Get<T>(string reference) where T : Component => (T)HostApp.Find(reference);
    /// <summary>
    /// Reads only the text on screen, which a newer notice overwrites; tests that must see an
    /// earlier notice search TestHost.Notices instead.
    /// </summary>
    static string Notice => Get<SystemNotice>("SystemNotice").noticeText.text;
    static PropertyManage Property => Get<PropertyManage>("PropertyManage");
    static TradeManage Trade => Get<TradeManage>("TradeManage");
    static TradeDetailManage Detail => Get<TradeDetailManage>("TradeDetailManage");
    static void Run(string command) => TestHost.Run(command);


    /// <summary>Moves the clock to the last hours before the given day and runs past midnight.</summary>
    static void RunToDay(int day)
    {
        // Example: for day 3 the clock is set to 46, two units before 48 = (3 - 1) * 24, and
        // running 3 units crosses that boundary, so day-start work such as interest or due checks
        // runs once.
        Run("set GameTimeManage.GameTime " + ((day - 1) * 24 - 2));
        Engine.Run(3);
    }

    /// <summary>Opens a partner search and takes the whole offer of the first shown row.</summary>
    static PrePayItem OrderFirstRow(int relationType)
    {
        // The tests pass 1 to search for suppliers (a purchase sheet) and 2 to search for buyers,
        // which the trade-ban story refuses.
        Run("call TradeDetailManage.OnLookForCompany " + relationType);
        // OnClickSetNum adds a step to the current quantity (a later -10 lowers it by ten), and
        // the tests then expect CurrNum to equal the row's offered DealItem.Num.
        Run("call PrePayItem#0.OnClickSetNum 5000");
        return Get<PrePayItem>("PrePayItem#0");
    }

    /// <summary>
    /// Sums the loaded units over every box of the cart holding the named item; the float total is
    /// truncated to int.
    /// </summary>
    static int Units(TransportCart cart, string item) =>
        (int)cart.wareHouse.cacheBoxeList.Where(b => b.CurrCacheItems.itemName == item).Sum(b => b.CurrCacheItems.itemNum);

    /// <summary>The porters' part: fills the named boxes of an outgoing cart.</summary>
    static void LoadCart(TransportCart cart)
    {
        // Boxes with an empty item name were not assigned to the order and stay empty; every named
        // box is set to its full Accommodation, as if porters had delivered everything.
        foreach (CacheBox box in cart.wareHouse.cacheBoxeList.Where(b => b.CurrCacheItems.itemName != ""))
            box.CurrCacheItems.itemNum = box.Accommodation;
    }

    [Fact]
    public void LookForSupplierAndFillOrder()
    {
        TestHost.NewGame();
        PrePayItem row = OrderFirstRow(1);
        Assert.True(Detail.IsShowPanel);
        Assert.Equal("采购单", Detail.detailTitleText.text);
        Assert.Equal(row.DealItem.Num, row.CurrNum);
        // The purchase sheet adds a 5% charge: 400 units at 10 gives 4000 + 200 = 4200, and the
        // total text must end with "*(1+0.05)=4200".
        float total = row.DealItem.DealPrice * row.CurrNum;
        total += total * 0.05f;
        Assert.Equal(row.CurrNum.ToString(), Detail.allNumText.text);
        Assert.EndsWith("*(1+0.05)=" + total.ToString("F0"), Detail.allPriceText.text);
        // A negative step lowers the chosen quantity and the sheet's total count follows it at
        // once.
        Run("call PrePayItem#0.OnClickSetNum -10");
        Assert.Equal((row.DealItem.Num - 10).ToString(), Detail.allNumText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TypedQuantityOutOfRangeIsClamped()
    {
        TestHost.NewGame();
        PrePayItem row = OrderFirstRow(1);
        // A lone minus sign is not a number; the command must print nothing and the quantity falls
        // to 0.
        Run("set PrePayItem#0.itemNumInput -");
        Assert.Equal("", TestHost.Run("call PrePayItem#0.OnClickInputNum"));
        Assert.Equal(0, row.CurrNum);
        // 99999999999 is beyond the int range, yet the quantity is capped at the offered amount
        // instead of failing.
        Run("set PrePayItem#0.itemNumInput 99999999999");
        Assert.Equal("", TestHost.Run("call PrePayItem#0.OnClickInputNum"));
        Assert.Equal(row.DealItem.Num, row.CurrNum);
    }

    [Fact]
    public void TradeBanStoryRefusesSalesSearch()
    {
        TestHost.Start();
        // Selects the story mode with the trade-ban name among the first four entries before the
        // new game is started.
        for (int i = 0; i < 4; i++)
            if (Get<StoryModeItem>("StoryModeItem#" + i).StoryMode.storyModeName == "贸易禁令")
                Run("call StoryModeItem#" + i + ".OnClickStoryModeItem");
        Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Run("call TradeDetailManage.OnLookForCompany 2");
        Assert.Equal("[贸易禁令]模式不允许主动自由出货，仅可接取任务出货", Notice);
        // The refusal happens before the detail panel opens, so it stays hidden.
        Assert.False(Detail.IsShowPanel);
    }

    [Fact]
    public void ConfirmBuyOrderPaysAndSendsLoadedCart()
    {
        TestHost.NewGame();
        Run("call TradeDetailManage.OnLookForCompany 1");
        // Confirming with nothing chosen is refused on quantity, before any cash check.
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal("单笔交易数量不能少于200", Notice);
        PrePayItem row = OrderFirstRow(1);
        int offered = row.DealItem.Num;
        // The first row is left 100 below its offer so its loaded amount can be told apart from
        // the offer.
        Run("call PrePayItem#0.OnClickSetNum -100");
        int num = row.CurrNum;
        string item = row.Item.ItemName;

        Run("set PropertyManage.Cash 100");
        // With cash at 100 the order fails, the panel stays open and the row's offered amount is
        // not reduced.
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal("由于资金不足进货订单生成失败！", Notice);
        Assert.True(Detail.IsShowPanel);
        Assert.Equal(offered, row.DealItem.Num);

        Run("set PropertyManage.Cash 5000000");
        var rows = Object.FindObjectsOfType<PrePayItem>();
        // The other rows are filled too; the first keeps its lowered quantity, and the expected
        // total is every row's price times quantity plus the 5% charge.
        foreach (PrePayItem other in rows.Where(r => r != row))
            other.OnClickSetNum(5000);
        float total = rows.Sum(r => r.DealItem.DealPrice * r.CurrNum);
        total += total * 0.05f;
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal("进货订单生成成功，运输车已派出！", Notice);
        // Allows 2 either way for float rounding in the charge and payment.
        Assert.InRange(Property.Cash, 5000000 - total - 2, 5000000 - total + 2);
        var cart = Get<TransportCart>("TransportCart");
        Assert.Equal(1, cart.TransportCartUse);
        Assert.Equal(num, Units(cart, item));
        // The cart carries, per item name, exactly the quantity of each row bought.
        Assert.All(rows, r => Assert.Equal(r.CurrNum, Units(cart, r.Item.ItemName)));
        Run("call CompanyShowItem.OnClick");
        // Clicking the company entry shows its details, which must include the company named on
        // the sheet.
        Assert.Contains(Detail.companyText.text, Trade.companyInfoText.text);

        OrderFirstRow(1);
        // The first cart still occupies the lane, so a second purchase is refused.
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal("已有运输车占据车道 请等待车道空余", Notice);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TakeTradeOpportunity()
    {
        TestHost.NewGame();
        var offer = Get<AppointOrderShowItem>("AppointOrderShowItem#0");
        // CurrState 0 means the opportunity is open; after an order is placed from it the state
        // turns 1.
        Assert.Equal(0, offer.CurrState);
        DealItem line = offer.DealSupplyItems[0];
        Assert.InRange(line.Num, 5000, 14999);
        string company = offer.Company.CompanyName;
        Run("call AppointOrderShowItem#0.OnClick");
        Assert.Equal(company, Detail.companyText.text);
        Run("call PrePayItem#0.OnClickSetNum 5000");
        Assert.Equal(line.Num.ToString(), Detail.allNumText.text);
        // Orders from an opportunity carry no 5% charge.
        Assert.DoesNotContain("0.05", Detail.allPriceText.text);
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal("出货订单生成成功，运输车已派出！请完成订单并装载", Notice);
        Assert.Equal(1, offer.CurrState);
        OrderShowItem order = Assert.Single(Trade.OrderList);
        Assert.Equal(line.Item, order.OrderDeal.DealItems[0].Item);
        // The order total is price times quantity, compared to 0 decimal places.
        Assert.Equal(line.DealPrice * line.Num, order.OrderDeal.DealTotalPrice, 0);
        var cart = Get<TransportCart>("TransportCart");
        // Boxes are still empty before loading, so their capacity for the item is what must equal
        // the sold quantity.
        Assert.Equal(line.Num, cart.wareHouse.cacheBoxeList.Where(b => b.CurrCacheItems.itemName == line.Item).Sum(b => b.Accommodation));
        // Shortening the wait to 5 and running 6 units makes the row open again with a company
        // set.
        Run("set AppointOrderShowItem#0.WaitForNextCompanyTime 5");
        Engine.Run(6);
        Assert.Equal(0, offer.CurrState);
        Assert.NotNull(offer.Company);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DeliveredSaleIsPaidInFull()
    {
        TestHost.NewGame();
        OrderFirstRow(2);
        Run("call TradeDetailManage.OnClickEnsure");
        OrderShowItem order = Assert.Single(Trade.OrderList);
        Assert.Equal(OrderShowItem.orderStatusEnum.Going, order.OrderStatus);
        var cart = Get<TransportCart>("TransportCart");
        // After 12 units the cart reaches status 1, at which point the test loads it by hand.
        Engine.Run(12);
        Assert.Equal(1, cart.CarStatus);
        float total = order.OrderDeal.DealTotalPrice;
        LoadCart(cart);
        // 80 more units let the loaded cart deliver, after which the order is finished, paid in
        // full, recorded in DealList and no cart remains.
        Engine.Run(80);
        Assert.Equal(OrderShowItem.orderStatusEnum.Finish, order.OrderStatus);
        Assert.Equal(total, order.OrderDeal.DealTotalPrice);
        Assert.Contains(order.OrderDeal, Property.DealList);
        Assert.Contains("【财务】入账" + total.ToString("F0"), TestHost.Notices);
        Assert.Empty(Get<TransportCartManage>("TransportCartManage").GetCurrTransportCarts());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PortersFillASaleCartWithWholeUnits()
    {
        TestHost.NewGame();
        People porter = StaffAndTransportTests.Hire(0, StaffTypeEnum.Hamal, true);
        // A fractional carry amount would leave fractional loads unless the porters move whole
        // units.
        porter.PeopleClass.CarryOneTime = 30.560574f;
        Run("call TradeDetailManage.OnLookForCompany 2");
        Run("set PrePayItem#0.itemNumInput 100");
        Run("call PrePayItem#0.OnClickInputNum");
        string item = Get<PrePayItem>("PrePayItem#0").itemNameText.text;
        Run("call TradeDetailManage.OnClickEnsure");
        OrderShowItem order = Assert.Single(Trade.OrderList);
        // The first empty box of the warehouse is stocked with 100 of the sold item so the porter
        // has something to carry.
        CacheBox stock = StaffAndTransportTests.Warehouse.GetComponentsInChildren<CacheBox>().First(b => b.CurrCacheItems.itemName == "");
        stock.CurrCacheItems.itemName = item;
        stock.CurrCacheItems.itemNum = 100;
        float total = order.OrderDeal.DealTotalPrice;
        var cart = Get<TransportCart>("TransportCart");
        // The loop ends when the cart is destroyed, since Unity makes a destroyed object compare
        // equal to null, or after 150 steps.
        for (int i = 0; i < 150 && cart != null; i++)
        {
            float loaded = cart.wareHouse.cacheBoxeList.Sum(b => b.CurrCacheItems.itemNum);
            // Every loaded total must be a whole number at each step.
            Assert.Equal(Mathf.Floor(loaded), loaded);
            Engine.Run(1);
        }
        Assert.Equal(OrderShowItem.orderStatusEnum.Finish, order.OrderStatus);
        Assert.Contains("【财务】入账" + total.ToString("F0"), TestHost.Notices);
        // All 100 stocked units were moved out, which pays the order in full.
        Assert.Equal(0, stock.CurrCacheItems.itemNum);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void LateSalePaysTwoThirdsAndAbandonCostsTenPercent()
    {
        TestHost.NewGame();
        // Opens a second car stop and confirms it; the two orders placed next each need a cart.
        Run("call CarStayPos#1.OnClickCarStay");
        TestHost.Confirm();
        OrderFirstRow(2);
        Run("call TradeDetailManage.OnClickEnsure");
        OrderFirstRow(2);
        Run("call TradeDetailManage.OnClickEnsure");
        OrderShowItem late = Trade.OrderList[0], dropped = Trade.OrderList[1];
        var carts = Get<TransportCartManage>("TransportCartManage");
        // A finish time of 20 with 21 units run pushes the first order past its deadline.
        Run("set OrderShowItem#0.OrderFinishTime 20");
        Engine.Run(21);
        Assert.Equal(OrderShowItem.orderStatusEnum.Timeout, late.OrderStatus);
        float full = late.OrderDeal.DealTotalPrice;
        TransportCart lateCart = carts.GetCurrTransportCartsByOrder(late);
        LoadCart(lateCart);
        // Steps until the late cart reaches status 2, at most 45 units.
        for (int i = 0; i < 45 && lateCart.CarStatus != 2; i++)
            Engine.Run(1);
        // Once the cart has left, abandoning the order is refused.
        Run("call OrderShowItem#0.OnClickAbandonOrder");
        TestHost.Confirm();
        Assert.Equal("运输车已经开往采购单位，不可取消", Notice);
        Engine.Run(30);
        Assert.Equal(OrderShowItem.orderStatusEnum.Finish, late.OrderStatus);
        // A late delivery pays two thirds: a full total of 9000 pays 6000.
        Assert.Equal(full * 2f / 3f, late.OrderDeal.DealTotalPrice);
        Assert.Contains("【财务】入账" + (full * 2f / 3f).ToString("F0"), TestHost.Notices);

        // With no cash the 10% penalty cannot be paid and the order stays active.
        Run("set PropertyManage.Cash 0");
        Run("call OrderShowItem#1.OnClickAbandonOrder");
        TestHost.Confirm();
        Assert.Equal("无法支付违约金 取消订单失败", Notice);
        Run("set PropertyManage.Cash 1000000");
        Run("call OrderShowItem#1.OnClickAbandonOrder");
        TestHost.Confirm();
        Assert.Equal("订单已经取消", Notice);
        Assert.Equal(OrderShowItem.orderStatusEnum.Discontinue, dropped.OrderStatus);
        // A total of 50000 leaves 1000000 - 5000 = 995000 after the penalty.
        Assert.Equal(1000000 - dropped.OrderDeal.DealTotalPrice * 0.1f, Property.Cash, 0);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void RecurringOrderRunsPausesAndChecksPriceWindow()
    {
        TestHost.NewGame();
        Run("call CarStayPos#1.OnClickCarStay");
        TestHost.Confirm();
        PrePayItem row = OrderFirstRow(1);
        string item = row.Item.ItemName;
        // Turning on the recurring toggle with an interval of 1 repeats the purchase; after 26
        // units a second purchase has been placed by the recurring order, so two carts are out.
        Run("set TradeDetailManage.isCreateRegularOrderToggle 1");
        Run("set TradeDetailManage.regularOrderIntervalInput 1");
        Run("call TradeDetailManage.OnClickEnsure");
        var regular = Get<RegularOrdersShowItem>("RegularOrdersShowItem");
        Assert.Equal("买", regular.tradeTypeText.text);
        Engine.Run(26);
        Assert.Contains("【定期贸易】进货订单生成成功，运输车已派出！", TestHost.Notices);
        Assert.Equal(2, Get<TransportCartManage>("TransportCartManage").GetCurrTransportCarts().Count);

        Run("call RegularOrdersShowItem.OnClickItem");
        var detail = Get<RegularOrderDetailItem>("RegularOrderDetailItem");
        int num = regular.ItemDetails[0].Num;
        // Changing the detail quantity writes straight into the recurring order's ItemDetails.
        Run("call RegularOrderDetailItem.OnClickSetNum -10");
        Assert.Equal(num - 10, regular.ItemDetails[0].Num);
        // A start price of 9999 is set and validated directly, so the recurring order's price
        // window no longer holds the item's price.
        detail.startPriceInput.text = "9999";
        detail.OnCheckPriceInput(detail.startPriceInput);
        // Pausing stops recurring orders, so 24 units produce no recurring notice; after resuming,
        // the next run fails on the price window.
        Run("call RegularOrdersShowItem.OnClickButton");
        Assert.Equal("暂停", regular.orderStatusText.text);
        TestHost.Notices.Clear();
        Engine.Run(24);
        Assert.DoesNotContain(TestHost.Notices, n => n.StartsWith("【定期贸易】"));
        Run("call RegularOrdersShowItem.OnClickButton");
        Engine.Run(24);
        Assert.Contains("【定期贸易】失败！贸易订单有物品价格不在设定区间", TestHost.Notices);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void MarketPricesDriftWithinTheirRange()
    {
        TestHost.NewGame();
        var market = Get<MarketManage>("MarketManage");
        // With the change rate at 1 the 20 units are expected to record price changes.
        Run("set MarketManage.MarketChangeRate 1");
        Engine.Run(20);
        Assert.NotEmpty(market.ItemPriceChangeList);
        foreach (ItemPriceChange change in market.ItemPriceChangeList)
        {
            Item item = Get<ItemManage>("ItemManage").TryGetItem(change.itemName);
            Assert.Equal(item.MarketValue, change.itemPriceList.Last().price);
            // The price stays between base / offset and base * offset, with 0.01 slack: base 100
            // and offset 1.2 give about 83.33 to 120.
            Assert.InRange(item.MarketValue, item.MarketBaseValue / item.MarketValueOffest - 0.01f, item.MarketBaseValue * item.MarketValueOffest + 0.01f);
        }
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ItemPriceHistoryShowsOneBarPerPrice()
    {
        TestHost.NewGame();
        Engine.Run(60);
        var market = Get<MarketManage>("MarketManage");
        int i = 0;
        // Finds the first market row whose item has a recorded price history.
        while (market.GetItemPriceChange(Get<MarketShowItem>("MarketShowItem#" + i).Item.ItemName) == null)
            i++;
        var row = Get<MarketShowItem>("MarketShowItem#" + i);
        Run("call MarketShowItem#" + i + ".OnClickItem");
        var prices = market.GetItemPriceChange(row.Item.ItemName).itemPriceList;
        var bars = Object.FindObjectsOfType<ItemPriceShowItem>();
        // The history panel shows one bar per recorded price, the first showing that price to two
        // decimals.
        Assert.Equal(prices.Count, bars.Length);
        Assert.Equal(prices[0].price.ToString("F2"), bars[0].priceText.text);
        Assert.EndsWith("天", bars[0].dayText.text);
        Assert.Equal("拥有:0", row.haveNumText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void BuyAndSellShares()
    {
        TestHost.NewGame();
        Engine.Run(10);
        Run("call StockManage.OnClickOpenPanel");
        Run("call StockItem#0.OnClickStockItem");
        var stock = Get<StockItem>("StockItem#0");
        Run("set StockManage.tradeNumInput 50");
        Run("call StockManage.OnEnsureIn");
        // 50 shares is under the minimum of 100 and is refused before any confirm dialog.
        Assert.Equal("最低买入股数目100", Notice);
        // A million shares cost more than the cash, so the confirmed purchase is refused.
        Run("set StockManage.tradeNumInput 1000000");
        Run("call StockManage.OnEnsureIn");
        TestHost.Confirm();
        Assert.Equal("资金不足，无法购入股票", Notice);
        Run("set StockManage.tradeNumInput 1000");
        float cash = Property.Cash;
        float price = stock.CurrStockPrice;
        Run("call StockManage.OnEnsureIn");
        TestHost.Confirm();
        Assert.Equal("成功购入1000股股票 次日方可对这次交易的股票进行操作！", Notice);
        // Buying 1000 shares costs 1000 times the price shown just before, and the shares start
        // locked.
        Assert.Equal(cash - 1000 * price, Property.Cash, 0);
        Assert.Equal(1000, stock.CurrHaveLockNum);
        // Selling right away is refused because locked shares cannot be sold.
        Run("call StockManage.OnnsureOut");
        Assert.Equal("抛售股票数目大于可操作的持有股数", Notice);

        // A day later the shares are unlocked; selling all 1000 adds 1000 times the current price
        // and leaves none held.
        Engine.Run(24);
        cash = Property.Cash;
        price = stock.CurrStockPrice;
        Run("call StockManage.OnnsureOut");
        TestHost.Confirm();
        Assert.Equal("成功卖出1000股股票!", Notice);
        Assert.Equal(cash + 1000 * price, Property.Cash, 0);
        Assert.Equal(0, stock.CurrHaveNum + stock.CurrHaveLockNum);
        // Show type 9 is expected to draw exactly two price items.
        Run("call StockManage.OnClickPriceDetrailShowType 9");
        Assert.Equal(2, Object.FindObjectsOfType<StockPriceShowItem>().Length);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void StockPricesMoveInTradingHoursAndCloseDaily()
    {
        TestHost.NewGame();
        var stock = Get<StockItem>("StockItem#0");
        // 23 units record nine hourly price changes and one daily close equal to the current
        // price.
        Engine.Run(23);
        Assert.Equal(9, stock.StockHourChangeList.Count);
        StockChange day = Assert.Single(stock.StockDayChangeList);
        Assert.Equal(stock.CurrStockPrice, day.closeStockPrice);
        Assert.Equal(1, stock.StockStatus);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TakeCompanyPublic()
    {
        TestHost.NewGame();
        var forbes = Get<ForbesManage>("ForbesManage");
        // Listing checks total assets first, then recent sale profit, so raising cash alone moves
        // refusal to the profit check.
        Run("call ForbesManage.OnClickBeList");
        Assert.Equal("总资产不满足上市标准：5000万", Notice);
        Run("set PropertyManage.Cash 60000000");
        Run("call ForbesManage.OnClickBeList");
        Assert.Equal("近30天出货盈利不满足上市标准：100万", Notice);

        // Setting the report wait, then the next-company wait, each followed by 1.5 units, cycles
        // the first opportunity row before it is taken.
        Run("set AppointOrderShowItem#0.WaitForReportTime 1");
        Engine.Run(1.5f);
        Run("set AppointOrderShowItem#0.WaitForReportTime 200");
        Run("set AppointOrderShowItem#0.WaitForNextCompanyTime 1");
        Engine.Run(1.5f);
        Run("call AppointOrderShowItem#0.OnClick");
        // Chooses a quantity worth over 1,100,000: at a price of 50 that is 22000 + 1 = 22001
        // units, worth 1,100,050.
        Run("set PrePayItem#0.CurrNum " + (int)(1100000 / Get<PrePayItem>("PrePayItem#0").DealItem.DealPrice + 1));
        Run("call TradeDetailManage.OnClickEnsure");
        var cart = Get<TransportCart>("TransportCart");
        Engine.Run(12);
        LoadCart(cart);
        Engine.Run(80);
        Assert.True(Trade.GetStatisticsByDay(30).tradeInCash > 1000000);

        // Offers 30% of cash as listing capital.
        int pay = (int)(Property.Cash * 0.3f);
        float cash = Property.Cash;
        Run("set ForbesManage.beListInput " + pay);
        Run("call ForbesManage.OnClickBeList");
        TestHost.Confirm();
        var stocks = Get<StockManage>("StockManage").StockItemList;
        // Both listing outcomes are accepted; a failure loses the whole capital offered.
        if (forbes.IsBeListed)
        {
            Assert.Equal("股票发行成功，您的股票请在【股票】页面查看", Notice);
            Assert.Contains(stocks, s => s.CompanyName == "我的公司");
            Assert.True(Property.Cash >= cash + pay * 0.2f - 1);
        }
        else
        {
            Assert.Equal("由于股票市场与各因素原因，公司上市失败！上市资本全部亏空", Notice);
            Assert.Equal(cash - pay, Property.Cash, 0);
        }
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TakeBankLoan()
    {
        TestHost.NewGame();
        var offer = Get<BankItem>("BankItem#0");
        BankLoan loan = offer.Bankloan;
        Assert.Equal("预计还款" + loan.TryGetPrePayMoney().ToString("F2"), offer.predictPayMoneyText.text);
        Run("call BankItem#0.OnClick");
        // Starting cash is 5,000,000, and the loan adds its full amount at once.
        Assert.Equal(5000000 + loan.Money, Property.Cash);
        Assert.Equal("成功从" + loan.Bank.CompanyName + "贷款" + loan.Money.ToString("F0") + "元", Notice);
        BankLoanShowItem row = Assert.Single(Trade.BankLoanList);
        Assert.Same(loan, row.Bankloan);
        Assert.Equal(1, offer.CurrState);
        // Shortening the wait to 5 and running 6 units reopens the bank row with a loan from the
        // same bank.
        Run("set BankItem#0.WaitForNextTime 5");
        Engine.Run(6);
        Assert.Equal(0, offer.CurrState);
        Assert.Equal(loan.Bank.CompanyName, offer.Bankloan.Bank.CompanyName);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PaymentsUseCashThenBankAndAreRecorded()
    {
        TestHost.NewGame();
        Run("call BankItem#0.OnClick");
        float loan = Trade.BankLoanList[0].Bankloan.Money;
        // Deposits all but 1000 of the cash, so the purchase below takes that 1000 from cash and
        // the rest from the bank.
        Run("set ForbesManage.BankInput " + (int)(5000000 + loan - 1000));
        Run("call ForbesManage.OnClickBankIn");
        TestHost.Confirm();
        PrePayItem row = OrderFirstRow(1);
        float total = row.DealItem.DealPrice * row.CurrNum;
        total += total * 0.05f;
        Run("call TradeDetailManage.OnClickEnsure");
        Assert.Equal(0, Property.Cash);
        // Example: a loan of 1,000,000 and a total of 21,000 leave 6,000,000 - 1000 - 20,000 in
        // the bank.
        Assert.Equal(5000000 + loan - 1000 - (total - 1000), Property.BankBalance, 0);

        // Opens whichever of the first three cash-flow rows records the loan.
        for (int i = 0; i < 3; i++)
            if (Get<CashFlowShowItem>("CashFlowShowItem#" + i).Deal.DealInfo == "银行贷款")
                Run("call CashFlowShowItem#" + i + ".OnClick");
        Assert.Contains("银行贷款", Trade.cashFlowInfoText.text);
        Run("call TradeManage.OnClickTab 1");
        var day = Get<CashstatisticsItem>("CashstatisticsItem");
        // The day's statistics count the loan as other income and the purchase as outgoing cash.
        Assert.Equal(loan, day.TradeOtherInCash);
        Assert.Equal(total, day.TradeOutCash, 0);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void RepayLoanWithInterest()
    {
        TestHost.NewGame();
        Run("call BankItem#0.OnClick");
        BankLoanShowItem row = Trade.BankLoanList[0];
        BankLoan loan = row.Bankloan;
        Assert.False(row.payButton.enabled);
        // Repayment is tried halfway through the loan's term, when the pay button is enabled.
        int days = loan.Day / 2;
        RunToDay(1 + days);
        Assert.True(row.payButton.enabled);
        Run("set PropertyManage.Cash 0");
        Run("call BankLoanShowItem.OnClickPay");
        // Interest accrues per day: 1,000,000 at a rate of 0.001 for 15 days repays 1,015,000.
        float pay = loan.Money + loan.Money * loan.InterestRate * days;
        // The notice shows the amount with float's default formatting, so the expected text builds
        // it the same way.
        Assert.Equal("流水资金不能偿还贷款" + pay + "元！", Notice);
        Run("set PropertyManage.Cash 5000000");
        Run("call BankLoanShowItem.OnClickPay");
        Assert.Equal(5000000 - pay, Property.Cash, 0);
        // A repaid loan leaves both the list and the scene.
        Assert.Empty(Trade.BankLoanList);
        Assert.Empty(Object.FindObjectsOfType<BankLoanShowItem>());
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void OverdueLoanGoesToCourt()
    {
        TestHost.NewGame();
        Run("call BankItem#0.OnClick");
        BankLoanShowItem row = Trade.BankLoanList[0];
        Run("set PropertyManage.Cash 0");
        // With no cash, three days past the term the loan is overdue and the court notice is
        // issued.
        RunToDay(row.Bankloan.Day + 3);
        Assert.Equal(BankLoanShowItem.bankLoanStatusEnum.Timeout, row.BankLoanStatus);
        Assert.Contains("贷款已到期限 没有偿还能力！法院将判处", TestHost.Notices);
        var judge = Get<GameJudge>("GameJudge");
        // The court outcome empties the factory's rooms and ends the game with status 2 and the
        // game-over panel shown.
        Assert.Empty(Get<FactoryInfoPanel>("FactoryInfoPanel").roomItemList);
        Assert.Equal(2, judge.GameStatus);
        Assert.True(judge.gameOverPanel.activeSelf);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DepositEarnInterestAndWithdraw()
    {
        TestHost.NewGame();
        Run("set ForbesManage.BankInput 9000000");
        Run("call ForbesManage.OnClickBankIn");
        TestHost.Confirm();
        // 9,000,000 exceeds the 5,000,000 cash, so the deposit is refused.
        Assert.Equal("资金不足", Notice);
        Run("set ForbesManage.BankInput 1000000");
        Run("call ForbesManage.OnClickBankIn");
        TestHost.Confirm();
        Assert.Equal(4000000, Property.Cash);
        Assert.Equal(1000000, Property.BankBalance);
        Engine.Run(24);
        // A day's interest adds 0.05%: 1,000,000 * 0.0005 = 500.
        Assert.Equal(1000500, Property.BankBalance);
        Assert.Contains("存入银行利息500已经结算", TestHost.Notices);
        float cash = Property.Cash;
        Run("set ForbesManage.BankInput 2000000");
        Run("call ForbesManage.OnClickBankOut");
        TestHost.Confirm();
        // Withdrawing 2,000,000 exceeds the 1,000,500 balance and is refused.
        Assert.Equal("银行余额不足！", Notice);
        Run("set ForbesManage.BankInput 500000");
        Run("call ForbesManage.OnClickBankOut");
        TestHost.Confirm();
        Assert.Equal("取款成功", Notice);
        Assert.Equal(cash + 500000, Property.Cash);
        // 1,000,500 - 500,000 leaves 500,500, shown without decimals.
        Assert.Equal("500500", Get<ForbesManage>("ForbesManage").bankBalanceText.text);
        Assert.Empty(TestHost.Exceptions);
    }
}
