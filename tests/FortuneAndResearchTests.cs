/*
 * Exercises the rich list, rival investment, shop, donations, trademarks, patents and tech tree
 * through TestHost commands, and reads the results from components looked up by name. Get wraps
 * HostApp.Find with a cast. Notice gives the SystemNotice text, which most refused actions are
 * checked against. RunToDay moves the clock across a midnight, so logic that runs at a day or
 * month start takes place. Each test starts with TestHost.NewGame and ends by asserting that no
 * exceptions were recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rich list and investment, shop, brands, patents and the tech tree.</summary>
public class FortuneAndResearchTests
{
    /// <summary>
    /// The direct cast throws InvalidCastException if the object found is not a T.
    /// </summary>
    static T Get<T>(string reference) where T : Component => (T)HostApp.Find(reference);
    /// <summary>
    /// These properties look their component up again on every access instead of keeping it.
    /// </summary>
    static string Notice => Get<SystemNotice>("SystemNotice").noticeText.text;
    static PropertyManage Property => Get<PropertyManage>("PropertyManage");
    static ForbesManage Forbes => Get<ForbesManage>("ForbesManage");


    /// <summary>Sets the clock to the last hours before the given day of January and runs past midnight.</summary>
    static void RunToDay(int day)
    {
        // Day 32 gives 31 × 24 − 2 = 742, and Run(3) passes 744, where that day begins; day 10
        // gives 214 and passes 216.
        TestHost.Run("set GameTimeManage.GameTime " + ((day - 1) * 24 - 2));
        Engine.Run(3);
    }

    [Fact]
    public void RichListRanksRowsAndReplacesBankruptRivals()
    {
        TestHost.NewGame();
        var rows = Forbes.ForbesShowItemList;
        // Rows must already be sorted by AllProperty from richest down, and the player starts
        // below tenth place.
        Assert.Equal(rows.OrderByDescending(r => r.AllProperty), rows);
        Assert.True(Forbes.ForbesNO > 10);
        // ten rivals: the row just below the tenth (12,000,000) is the last row
        TestHost.Run("set PropertyManage.Cash 11999000");
        Assert.Equal("第11名", Forbes.forbesNOText.text);
        TestHost.Run("set PropertyManage.Cash 200000000");
        Assert.Equal("第1名", Forbes.forbesNOText.text);
        // Bar fill is relative to the top row: the leader fills 1, every row below it less.
        Assert.Equal(1f, Forbes.ForbesShowItemList[0].fillImg.fillAmount);
        Assert.True(Forbes.ForbesShowItemList[1].fillImg.fillAmount < 1f);

        // Once the player is first, row 10 is the last rival; cutting it to 900,000 before the
        // purchase sets it up to fail.
        TestHost.Run("set ForbesShowItem#10.AllProperty 900000");
        var weakest = Get<ForbesShowItem>("ForbesShowItem#10");
        string name = weakest.CompanyName;
        TestHost.Run("call ForbesShowItem#10.OnPurchaseCompany");
        TestHost.Confirm();
        Assert.Single(Property.InvestmentList);
        // Day 32 starts the second month, when the failed rival is replaced: a new name, at least
        // 2,000,000 in assets, the investment dropped and a bankruptcy message.
        RunToDay(32);
        Assert.NotEqual(name, weakest.CompanyName);
        Assert.True(weakest.AllProperty >= 2000000);
        Assert.Empty(Property.InvestmentList);
        Assert.Contains("已经破产", Get<MessageBoxDialog>("MessageBoxDialog").MessageText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void InvestInRivalCompany()
    {
        TestHost.NewGame();
        TestHost.Run("call ForbesShowItem#0.OnPurchaseCompany");
        TestHost.Confirm();
        // Starting cash cannot cover the top rival, so that purchase is refused.
        Assert.Equal("资金不足，无法收购", Notice);
        TestHost.Run("set PropertyManage.Cash 300000000");
        var rival = Get<ForbesShowItem>("ForbesShowItem#1");
        float value = rival.AllProperty;
        TestHost.Run("call ForbesShowItem#1.OnPurchaseCompany");
        TestHost.Confirm();
        Assert.True(rival.IsPurchased);
        // The monthly return is 20% of the rival's value and the price is twice that value; for
        // example, a value of 10,000,000 gives 2,000,000 a month for 20,000,000.
        Assert.Equal(value * 0.2f, Property.InvestmentList[0].monthBaseReturn);
        Assert.Equal(300000000 - value * 2, Property.Cash, 0);
        TestHost.Run("call ForbesShowItem#1.OnAddInvestment");
        TestHost.Confirm();
        // Adding investment raises the rival's assets by 20%.
        Assert.Equal(value * 1.2f, rival.AllProperty, 0);
        TestHost.Run("call ForbesShowItem#1.OnDecision");
        TestHost.Confirm();
        Assert.True(rival.IsAddInvestment && rival.IsDecisioned);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ShopInvestmentsAndFameBuysPayOffOnDay10()
    {
        TestHost.NewGame();
        TestHost.Run("call ShopManage.OnClickOpenPanel");
        TestHost.Run("call ShopManage.OnClickTab 0");
        var shopPanel = Get<ShopManage>("ShopManage").shopPanel.transform;
        // After tab 0 is clicked it must be the panel's last child, which Unity UI draws on top.
        Assert.Equal("ShopTab0", shopPanel.GetChild(shopPanel.childCount - 1).name);
        TestHost.Run("call ShopItem#0.OnClickBuyShopItem");
        Assert.StartsWith("名望值不足", Notice);
        TestHost.Run("call ShopItem#2.OnClickBuyShopItem");
        TestHost.Confirm();
        Assert.Equal("投资连锁超市已购入", Notice);
        // Item 2, the supermarket investment, is paid for in cash, and 4,500,000 must remain.
        Assert.Equal(4500000, Property.Cash);
        TestHost.Run("set PropertyManage.Fame 2");
        // Items 0 and 1 are priced in fame; the two buys use up both points and raise the deal
        // limit to 500 and the license to 60 days.
        TestHost.Run("call ShopItem#0.OnClickBuyShopItem");
        TestHost.Confirm();
        TestHost.Run("call ShopItem#1.OnClickBuyShopItem");
        TestHost.Confirm();
        Assert.Equal(500, Get<TradeDetailManage>("TradeDetailManage").DealMaxNum);
        Assert.Equal(60, Property.ExploitationLicenseDay);
        Assert.Equal(0, Property.Fame);
        RunToDay(10);
        // By day 10 the supermarket must have returned more than 19,000, and fame rises to 1.
        Assert.True(Property.Cash > 4500000 + 19000);
        Assert.Equal(1, Property.Fame);
        TestHost.Run("set PropertyManage.Cash 1000000");
        // 1,000,000 is not enough for item 3, so that investment is refused.
        TestHost.Run("call ShopItem#3.OnClickBuyShopItem");
        TestHost.Confirm();
        Assert.Equal("资金不足，无法投资", Notice);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void JoinAllianceOnlyInTheTopTen()
    {
        TestHost.NewGame();
        TestHost.Run("set PropertyManage.Cash 7500000");
        TestHost.Run("call ForbesManage.OnClickJoinGroup");
        // 7,500,000 does not reach the top ten, so joining is refused.
        Assert.Equal("您还未跻身排行榜前十，暂无法加入商盟", Notice);
        TestHost.Run("set PropertyManage.Cash 200000000");
        TestHost.Run("call ForbesManage.OnClickJoinGroup");
        TestHost.Confirm();
        Assert.True(Forbes.IsJoinedGroup);
        Assert.Equal("已经加入商盟", Forbes.joinInfoText.text);
        TestHost.Run("set PropertyManage.Cash 1000");
        // Dropping to 1000 in cash ends the membership without any further call.
        Assert.False(Forbes.IsJoinedGroup);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void DonateForFame()
    {
        TestHost.NewGame();
        TestHost.Run("set ForbesManage.DonationInput 50000");
        TestHost.Run("call ForbesManage.OnClickDonation");
        // 50,000 is under the 100,000 minimum, so no donation is made.
        Assert.Equal("最低捐款10万！", Notice);
        TestHost.Run("set ForbesManage.DonationInput 350000");
        TestHost.Run("call ForbesManage.OnClickDonation");
        TestHost.Confirm();
        // 350,000 must give 3 fame and leave 4,700,000.
        Assert.Equal(3, Property.Fame);
        Assert.Equal(4700000, Property.Cash);
        TestHost.Run("set ForbesManage.DonationInput 100000000");
        TestHost.Run("call ForbesManage.OnClickDonation");
        TestHost.Confirm();
        // A donation beyond the cash on hand only brings thanks; fame stays at 3.
        Assert.Equal("虽然资金不足！但还是要感谢你的爱心", Notice);
        Assert.Equal(3, Property.Fame);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void RegisterAndCancelTrademark()
    {
        TestHost.NewGame();
        TestHost.Run("call BrandManage.CreateBrandShowItem 金牛 木板");
        TestHost.Confirm();
        var brand = Get<BrandShowItem>("BrandShowItem").BrandItem;
        // Registering costs money and the new brand starts at popularity 0 and quality 50; later
        // registrations are checked against this one.
        Assert.Equal(4850000, Property.Cash);
        Assert.Equal(0, brand.Popularity);
        Assert.Equal(50, brand.Quality);
        TestHost.Run("call BrandManage.CreateBrandShowItem 银牛 木板");
        // A second mark for the same item is refused.
        Assert.Equal("已经此物品已经拥有商标", Notice);
        TestHost.Run("call BrandShowItem.OnClickDeleteBrand");
        TestHost.Confirm();
        Assert.Empty(Get<BrandManage>("BrandManage").BrandItemList);
        // After the first brand is deleted, 100,000 is too little to register another.
        TestHost.Run("set PropertyManage.Cash 100000");
        TestHost.Run("call BrandManage.CreateBrandShowItem 金牛 面包");
        TestHost.Confirm();
        Assert.Equal("资金不足！无法注册商标", Notice);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AdvertiseAndImproveBrand()
    {
        TestHost.NewGame();
        TestHost.Run("call BrandManage.CreateBrandShowItem 金牛 木板");
        TestHost.Confirm();
        // The brand is selected first, because the publicity and quality actions apply to the
        // selected brand.
        TestHost.Run("call BrandShowItem.OnClickThis");
        TestHost.Run("call BrandManage.OnClickBrandPublicity 2");
        TestHost.Confirm();
        TestHost.Run("call BrandManage.OnClickBrandQuality 1");
        TestHost.Confirm();
        var brand = Get<BrandShowItem>("BrandShowItem").BrandItem;
        Assert.True(brand.Popularity > 0 && brand.Quality > 50);
        Assert.True(Property.Cash < 4850000);
        // A promoted brand raises the price rate of 木板 above 1.
        Assert.True(Get<BrandManage>("BrandManage").TryGetBradeItemPriceRate("木板") > 1);
        TestHost.Run("set PropertyManage.Cash 5000");
        TestHost.Run("call BrandManage.OnClickBrandPublicity 0");
        TestHost.Confirm();
        Assert.Equal("资金不足！无法进行宣传", Notice);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void AutoMaintainTheSelectedBrand()
    {
        TestHost.NewGame();
        TestHost.Run("call BrandManage.OnClickEnsureModify");
        // Saving settings with no brand selected is refused.
        Assert.Equal("请选中商标后设置！！", Notice);
        TestHost.Run("call BrandManage.CreateBrandShowItem 金牛 木板");
        TestHost.Confirm();
        TestHost.Run("call BrandManage.CreateBrandShowItem 银牛 面包");
        TestHost.Confirm();
        TestHost.Run("call BrandShowItem#0.OnClickThis");
        Engine.Run(24);
        // Switch auto-maintain on, choose option 1 for both publicity and quality, and set an
        // interval of 2 before saving.
        TestHost.Run("set BrandManage.isAutoMaintainToggle 1");
        TestHost.Run("set BrandManage.publicityDropdown 1");
        TestHost.Run("set BrandManage.qualityDropdown 1");
        TestHost.Run("set BrandManage.autoMaintainIntervalInput 2");
        TestHost.Run("call BrandManage.OnClickEnsureModify");
        Assert.Equal("金牛商标自动维护设置成功", Notice);
        var brands = Get<BrandManage>("BrandManage").BrandItemList;
        // Only the selected brand, the first one, is put under auto-maintain.
        Assert.True(brands[0].BrandItem.IsAutoMaintain);
        Assert.False(brands[1].BrandItem.IsAutoMaintain);
        float cash = Property.Cash;
        // Over 48 hours the upkeep raises popularity and is paid from cash.
        Engine.Run(48);
        Assert.True(brands[0].BrandItem.Popularity > 0);
        Assert.True(Property.Cash < cash);

        // with no quality option, upkeep leaves the quality to fall
        TestHost.Run("set BrandManage.qualityDropdown 0");
        TestHost.Run("call BrandManage.OnClickEnsureModify");
        float quality = brands[0].BrandItem.Quality;
        Engine.Run(48);
        Assert.True(brands[0].BrandItem.Quality < quality);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ResearchPatentWithBlueprints()
    {
        TestHost.NewGame();
        TestHost.Run("call PatentShowItem#0.OnClickTech");
        // With no blueprint the patent cannot be researched.
        Assert.Equal("蓝图不足，请凑齐蓝图后再研究", Notice);
        TestHost.Run("call TechTreeItem#0.OnClickItem");
        // Tech 0 is started first, so the check below can show that the patent takes over the
        // research slot.
        TestHost.Run("call TechTreeManage.OnStartResearch");
        // Grants the GangTie blueprint that the patent needs.
        TestHost.Run("call PatentManage.CreatePatentItemType GangTie");
        TestHost.Run("call PatentShowItem#0.OnClickTech");
        var patent = Get<PatentShowItem>("PatentShowItem#0").Patent;
        Assert.True(patent.isTeching);
        Assert.Null(Get<TechTreeManage>("TechTreeManage").CurrGoingTech);
        TestHost.Run("call PatentShowItem#0.OnClickTech");
        // A second click while the research runs only reports that it is in progress.
        Assert.Equal("专利正在研究", Notice);
        Engine.Run(5);
        Assert.True(patent.currTech > 0);
        // Setting the workload to 100 completes the patent, which reaches unlock level 1 and
        // announces itself.
        TestHost.Run("call TechTreeManage.SetTechCurrWorkload 100");
        Assert.Equal(1, patent.UnLockLevel);
        Assert.Equal("专利【高强度钢材专利】研究完成！", Notice);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CollectBlueprints()
    {
        TestHost.NewGame();
        TestHost.Run("call PatentManage.CreatePatentItemType GangTie");
        Assert.Equal("获得蓝图:高强度钢材专利", Notice);
        TestHost.Run("call PatentManage.CreateSpecialPatentBluePrint 13");
        var rows = Get<PatentManage>("PatentManage").PatentShowItemList;
        // Each blueprint call leaves exactly one blueprint on its row, found by patentName.
        Assert.Equal(1, rows.First(r => r.Patent.patentName == "1").Patent.bluePrint);
        Assert.Equal(1, rows.First(r => r.Patent.patentName == "13").Patent.bluePrint);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void PatentBonusesAndMonthlyIncome()
    {
        TestHost.NewGame();
        // Each pair is a blueprint call and the row it fills; every patent is granted, started and
        // then completed through a workload of 100.
        foreach (var (blueprint, row) in new[] { ("CreatePatentItemType GangTie", 0), ("CreateSpecialPatentBluePrint 13", 4), ("CreateSpecialPatentBluePrint 14", 5) })
        {
            TestHost.Run("call PatentManage." + blueprint);
            TestHost.Run("call PatentShowItem#" + row + ".OnClickTech");
            TestHost.Run("call TechTreeManage.SetTechCurrWorkload 100");
        }
        // The finished patents lift GangTie and special rates 1 and 2 to 1.1, while ShiPin stays
        // at 1; TestHost returns the results as text.
        Assert.Equal("1.1", TestHost.Run("call PatentManage.GetItemPriceRate GangTie"));
        Assert.Equal("1", TestHost.Run("call PatentManage.GetItemPriceRate ShiPin"));
        Assert.Equal("1.1", TestHost.Run("call PatentManage.GetSpecialPatentRate 1"));
        Assert.Equal("1.1", TestHost.Run("call PatentManage.GetSpecialPatentRate 2"));
        float cash = Property.Cash;
        RunToDay(10);
        // The day-10 payout must come to 500,000 give or take 20%, plus one for rounding: about
        // 416,666 to 600,001.
        Assert.InRange(Property.Cash - cash, 500000 / 1.2f - 1, 500000 * 1.2f + 1);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ChooseStartAndStopResearch()
    {
        TestHost.NewGame();
        var tech = Get<TechTreeManage>("TechTreeManage");
        TestHost.Run("call TechTreeItem#4.OnClickItem");
        // Selecting item 4 and pressing start leaves nothing in progress.
        TestHost.Run("call TechTreeManage.OnStartResearch");
        Assert.Null(tech.CurrGoingTech);
        TestHost.Run("call PatentManage.CreatePatentItemType GangTie");
        TestHost.Run("call PatentShowItem#0.OnClickTech");
        TestHost.Run("call TechTreeItem#1.OnClickItem");
        Assert.Equal("自动烘焙技术", tech.techNameText.text);
        TestHost.Run("call TechTreeManage.OnStartResearch");
        Assert.Same(Get<TechTreeItem>("TechTreeItem#1"), tech.CurrGoingTech);
        // Starting tech 1 stops the patent research that was running.
        Assert.False(Get<PatentShowItem>("PatentShowItem#0").Patent.isTeching);
        TestHost.Run("call TechTreeManage.OnEndGoing");
        Assert.Null(tech.CurrGoingTech);
        Assert.Equal("当前没有正在进行的研究，请添加研究项目", tech.techRateInfoText.text);
        // Start right after stop resumes the item that is still selected.
        TestHost.Run("call TechTreeManage.OnStartResearch");
        Assert.True(tech.CurrGoingTech.IsGoing);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void LabsAdvanceResearchThatUnlocksMachines()
    {
        TestHost.NewGame();
        var bakery = Object.FindObjectsOfType<OptionItem>().First(o => o.Machine.ItemName == "面包机");
        // The bread machine stays unusable until its tech is unlocked.
        Assert.False(bakery.IsUsable);
        TestHost.Run("call TechTreeItem#1.OnClickItem");
        TestHost.Run("call TechTreeManage.OnStartResearch");
        TestHost.Run("call TgAdsManage.PlayVidioAds");
        // Playing an ad must fail with the not-loaded notice and change nothing.
        Assert.Equal("啊哦,加载未完成，已重新加载 请重试", Notice);
        TestHost.Run("call FactoryInfoPanel.OnClickRommItem RoomItem#0");
        // Use 4 turns the first room into a lab, which drives research forward.
        TestHost.Run("call FactoryInfoPanel.SetRoomUse 4");
        TestHost.Confirm();
        Engine.Run(24);
        var item = Get<TechTreeItem>("TechTreeItem#1");
        // 24 × 0.1 × 1.25 = 3, the bar that one day of lab work must exceed.
        Assert.True(item.CurrWorkload > 24 * 0.1f * 1.25f);
        // A workload of 40 plus two more hours finishes the tech, and the bread machine then shows
        // as unlocked and usable.
        TestHost.Run("call TechTreeManage.SetTechCurrWorkload 40");
        Engine.Run(2);
        Assert.True(item.IsUnLocked);
        Assert.True(bakery.IsUsable);
        Assert.Equal("已解锁", bakery.needTechText.text);
        Assert.Empty(TestHost.Exceptions);
    }
}
