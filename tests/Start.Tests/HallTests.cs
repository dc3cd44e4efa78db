using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;
using static Harness;

/// The hall's jobs, run as a person does against the server stand-in. A new role has 10000 cash; in its warehouse
/// (10 x 6) 5 bandages (2001) at (0,0), a dagger (3001), a locked chest (3002, opened with a key) and 2 keys (3003) in
/// that row; the large bag (12) and safe box 2 (7 days) on, the small bag (11, 3 uses) and safe box 21 (30 days) off;
/// hero 1 in skin 101 with 102 owned too; four cheat cards; cheat-card backs 1 and 2.
public class HallTests
{
    [Fact]
    public void Leaderboard_ShowsThePodiumAndOwnRow_AndOtherPages()
    {
        using var s = new Stand();
        // The first role is created and then quits, so the board holds two roles when the second
        // role looks at it.
        NewRoleInHall(s, NewDir(), "rank1", "First1").Send("quit");
        Proc c = NewRoleInHall(s, NewDir(), "rank2", "Second2");
        string screen = c.ScreenShows("Self");
        // The screen dump nests each podium slot's image and name beneath its rank label, so the
        // whole indented block is matched at once.
        Assert.Contains("First\n                Img\n                  Name  \"First1\"", screen);
        Assert.Contains("Second\n                Img\n                  Name  \"Second2\"", screen);
        Assert.Contains("Self\n              Rank  \"2\"", screen);
        c.Send("click Pages/Page2");
        // The screen is read only after the server has answered for page 2, so the dump reflects
        // the new page and not the old one.
        s.Server.WaitFor("rank2 C2L_RankInfo -> L2C_RankInfo(page 2 of 2 roles)");
        c.Send("wait 0.3");
        screen = c.Screen();
        Assert.DoesNotContain("First1", screen);                 // page 2 has no podium and no rows
        Assert.Contains("Page2  image  toggle=on", screen);
        // The player's own row stays the same on page 2, still showing rank 2.
        Assert.Contains("Self\n              Rank  \"2\"", screen);
    }

    [Fact]
    public void Shop_ListsGoods_BuysOne_CashGoesDown_TooLittleCashIsRefused()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "shopper", "Shopper1");
        c.Send("click ShopBtn");
        Opened(c, "ShopPanel");
        c.Send("click GoodsBtn");
        // The server offers exactly two goods, which become the clones #1 and #2 in the list.
        s.Server.WaitFor("C2L_ShopItemList -> L2C_ShopItemList(2 goods)");
        c.Send("wait 0.3");
        c.Send("click Content/Goods(Clone)#1");
        c.Send("click BuyBtn");
        // The first good costs 80, so cash goes from 10000 to 9920. The server answers with the
        // purchase, the changed container and the new cash in that order.
        s.Server.WaitFor("C2L_ShopBuyItem -> L2C_ShopBuyItem(1 x1) L2C_ContainerInfo(1 container(s)) L2C_CashChange(9920)");
        string screen = c.ScreenShows("购买商品成功");
        Assert.Contains("Value  \"9920\"", screen);
        Assert.Contains("Text  \"4<color=#A8ABBE>/5</color>\"", screen);   // 4 of 5 left

        c.Send("click Content/Goods(Clone)#2");                              // the old watch: 20000
        c.Send("wait 0.6");                                                  // past the buy button's cooldown
        c.Send("click BuyBtn");
        // At 20000 the watch costs more than the 9920 left, so the server refuses the purchase and
        // the client shows error code 41.
        s.Server.WaitFor("C2L_ShopBuyItem -> L2C_ShopBuyItem(not enough cash)");
        c.WaitFor("购买商品失败, 错误码: 41");
        // The panel asks for the list again after a failed purchase, so the same reply line now
        // appears twice in the server log.
        s.Server.WaitFor("L2C_ShopItemList(2 goods)", times: 2);             // the panel reloads the list
        // Cash is unchanged after the refused purchase.
        c.ScreenShows("Value  \"9920\"");
    }

    [Fact]
    public void Lottery_DrawsTen_ShowsTheResult_TheTenDrawIsUsedUp()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "lucky", "Lucky1");
        c.Send("click ShopBtn");
        Opened(c, "ShopPanel");
        c.Send("click CurioBtn");
        s.Server.WaitFor("C2L_LotteryInfo -> L2C_LotteryInfo");
        c.Send("wait 0.3");
        c.ScreenShows("TeenBtn  image  button\n          Price  \"<sprite=1001> 900\"");
        c.Send("click TeenBtn");
        // The ten-draw is priced at 900, so cash goes from 10000 to 9100.
        s.Server.WaitFor("L2C_CashChange(9100)");
        Opened(c, "ShopLotteryResultPanel");
        string screen = c.Screen();
        // Splitting on the icon name gives one more piece than there are matches, so subtracting
        // one counts exactly ten result icons.
        Assert.Equal(10, screen.Split("ItemIcon(Clone)").Length - 1);
        Assert.Contains("TeenBtn  image alpha=0.5  button", screen);        // one ten-draw a role
    }

    [Fact]
    public void Catalog_ShowsTheCardPagesFromTheConfig_CpIsNotOpen()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "reader", "Reader1");
        c.Send("click CollectBtn");
        Opened(c, "CatalogPanel");
        // Each tuple gives a catalog button, the panel it opens and a card name that panel must
        // show.
        foreach (var (button, panel, name) in new[] { ("MSBtn", "CatalogMSPanel", "魔术师"), ("FZBtn", "CatalogFZPanel", "升级"), ("ZQBtn", "CatalogZQPanel", "火焰") })
        {
            c.Send("click " + button);
            Opened(c, panel);
            string screen = c.Screen();
            Assert.Contains($"Name  \"{name}\"", screen);
            Assert.Contains("Card1  image", screen);
            c.Send("key Escape");
            // The test waits for the close log before the next click, so that click lands on the
            // catalog and not on the sub-panel.
            c.WaitFor($"关闭UI：[{panel}]");
        }
        c.Send("click CPBtn");
        // The CP button opens no panel and only shows a tip.
        c.ScreenShows("功能暂未开放");
    }

    [Fact]
    public void Heroes_ListsTheSkins_EquipsAnOwnedOne()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "heroic", "Heroic1");
        c.Send("click CollectBtn");
        Opened(c, "CatalogPanel");
        c.Send("click HeroBtn");
        // The new role has one hero, and its skins 101 and 102 become the list's two clones.
        s.Server.WaitFor("C2L_HeroList -> L2C_HeroList(1 hero(es))");
        c.Send("wait 0.3");
        // The second clone is skin 102, which the role owns but is not wearing.
        c.Send("click Content/Skin(Clone)#2");
        c.Send("click EquipBtn");
        s.Server.WaitFor("C2L_SelectSkin -> L2C_SelectSkin(102)");
        // After the skin changes, the panel fetches the hero list again, so the request appears a
        // second time in the log.
        s.Server.WaitFor("C2L_HeroList", times: 2);
        string screen = c.ScreenShows("Equiped");
        // The Equip mark now sits under the 102 icon.
        Assert.Contains("Icon  image=hero_skin_102\n                Equip  image\n                Name  \"剑士·夜行\"", screen);
        Assert.Contains("Text  \"剑士·夜行\"", screen);
    }

    [Fact]
    public void CheatCards_FilterTheBag_RerollForCash_EquipASkin()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "cheater", "Cheater1");
        c.Send("click WarehouseBtn");
        Opened(c, "WarehousePanel");
        c.Send("click CheatBtn");
        Opened(c, "CheatCardPanel");
        // The four cheat cards fill 4 of the 100 storage slots.
        c.ScreenShows("Count  \"库存上限: 4/<color=#727A9E>100</color>\"");
        c.Send("type MinInput 120");                                         // powers 150, 140, 80, 30
        string screen = c.ScreenShows("Card2");
        Assert.Contains("Card2", screen);
        Assert.DoesNotContain("Card3", screen);
        // With a minimum of 120, only the 150 and 140 cards remain, so only Card1 and Card2 are
        // shown.
        Assert.Contains("Card1\n              CheatCard", screen);
        Assert.Contains("伤害提高10.00%", screen);                           // the 150 card first

        c.Send("click Card1/CheatCard");
        Opened(c, "CheatCardDetailWindow");
        c.Send("click BuildBtn");
        Opened(c, "CheatCardBuildPanel");
        // One reroll is priced at 100.
        c.ScreenShows("Text  \"<sprite=0> <color=#ffffff>100</color>\"");
        c.Send("click FreshBtn");
        // Cash goes from 10000 to 9900, and the log shows the cash change before the reroll reply.
        s.Server.WaitFor("C2L_CheatAttrRefresh -> L2C_CashChange(9900) L2C_CheatAttrRefresh(");   // the cash before the reply
        c.Send("key Escape");
        c.WaitFor("关闭UI：[CheatCardBuildPanel]");

        c.Send("click SkinBtn");
        // The two skins are cheat-card backs 1 and 2.
        s.Server.WaitFor("C2L_CheatCardSkinList -> L2C_CheatCardSkinList(2 skin(s))");
        c.Send("wait 0.3");
        c.Send("click Skin/Content/Skin2");
        c.Send("click DetailPart/EquipBtn");
        s.Server.WaitFor("C2L_CheatCardSkinEquip -> L2C_CheatCardSkinEquip(1)");
        screen = c.ScreenShows("Equiped");
        Assert.Contains("Name  \"第一赛季·铜\"", screen);
    }

    [Fact]
    public void Warehouse_EquipsBagAndSafeBox_MovesUsesSellsTransfersExpands()
    {
        using var s = new Stand();
        Proc c = NewRoleInHall(s, NewDir(), "keeper", "Keeper1");
        c.Send("click WarehouseBtn");
        Opened(c, "WarehousePanel");
        c.Send("click PropsBtn");
        Opened(c, "PropsPanel");
        c.ScreenShows("Time  \"有效\"");                      // safe box 2: 7 days left

        c.Send("click SafeBox/EquipBtn");
        Opened(c, "SafeBoxSelectWindow");
        c.Send("click Content/Box(Clone)#2");                                // safe box 21
        // Safe box 21's 30 days show as one minute short of 30 days.
        c.ScreenShows("Time  \"有效期: <color=#FDE8C2>29天23小时59分钟</color>\"");
        c.Send("click Frame/EquipBtn");
        // Equipping a safe box adds a second container to the container info.
        s.Server.WaitFor("C2L_ContainerEquip -> L2C_ContainerInfo(2 container(s))");
        c.Send("key Escape");
        c.Send("click Bag/EquipBtn");
        Opened(c, "BagSelectWindow");
        c.Send("click Content/Box(Clone)#2");                                // the small bag
        c.Send("click Frame/EquipBtn");
        // The bag's equip reply has the same text as the safe box's, so the test waits for the
        // second occurrence.
        s.Server.WaitFor("C2L_ContainerEquip -> L2C_ContainerInfo(2 container(s))", times: 2);
        c.Send("key Escape");
        string screen = c.ScreenShows("Icon  image=bag_icon_11");
        // The small bag shows its 3 uses.
        Assert.Contains("Count  \"3\"", screen);
        Assert.Contains("Icon  image=bag_icon_21\n            Time  \"有效\"", screen);

        c.Send("drag Item_3003 Warehouse/Container/Center");                 // onto the bandages: refused here
        c.Send("drag Item_3001 Bag/Container/Center");
        // The dagger goes into the bag's first cell.
        s.Server.WaitFor("C2L_ContainerOperate -> L2C_ContainerOperate(3001 to (0,0))");
        // Only the dagger's move reached the server, so the refused drag of the keys onto the
        // bandages sent no request.
        Assert.Equal(1, s.Server.Count("C2L_ContainerOperate"));

        c.Send("click Item_3002");
        Opened(c, "ItemDetailWindow");
        // Opening the chest uses up one of the two keys.
        c.Send("click UseBtn");                                              // the chest takes a key
        s.Server.WaitFor("C2L_ContainerUseItem -> L2C_ContainerInfo(1 container(s))");
        c.Send("click FastTransferBtn");                                     // the dagger back to the warehouse
        s.Server.WaitFor("C2L_ContainerQuickTransfer -> L2C_ContainerInfo(2 container(s))");
        // Multi-select mode lets the dagger and the remaining key be picked together for one sale.
        c.Send("click MultiGroup/ModeToggle");
        c.Send("click Item_3001");
        c.Send("click Item_3003");
        c.Send("click MultiGroup/SaleBtn");
        Opened(c, "PopWindow");
        c.Send("click OKBtn");
        s.Server.WaitFor("C2L_BatchSaleToSystem -> L2C_ContainerInfo(1 container(s)) L2C_CashChange(10150)");   // 120 + 30

        c.Send("click Item_2001");
        // The detail window has already opened once in this test, so the test waits for its second
        // opening.
        c.WaitFor("打开UI：[ItemDetailWindow]", times: 2);
        c.Send("wait 0.3");
        c.Send("click RecycleBtn");
        // Recycling the bandages adds their 250 to 10150.
        s.Server.WaitFor("L2C_CashChange(10400)");                            // 5 x 50
        c.Send("click Item/AddBtn");
        c.WaitFor("打开UI：[PopWindow]", times: 2);
        c.Send("wait 0.3");
        c.Send("click OKBtn");
        // The first expansion costs 1000, so cash goes from 10400 to 9400.
        s.Server.WaitFor("C2L_WarehouseExpand -> L2C_ContainerInfo(1 container(s)) L2C_CashChange(9400)");
        screen = c.ScreenShows("Page2");
        // The new page holds no items.
        Assert.DoesNotContain("Item_", screen);
        c.Send("wait 0.5");                                                   // the next page, 1002
        c.Send("click Item/AddBtn");
        c.WaitFor("打开UI：[PopWindow]", times: 3);
        c.Send("wait 0.3");
        c.Send("click OKBtn");
        // The next expansion costs 2000, so cash goes from 9400 to 7400.
        s.Server.WaitFor("C2L_WarehouseExpand -> L2C_ContainerInfo(1 container(s)) L2C_CashChange(7400)");
        screen = c.ScreenShows("Page3");
        // Page 3 offers no further expansion.
        Assert.DoesNotContain("AddBtn", screen);
    }

    [Fact]
    public void SystemMenu_SavesAndAppliesDisplayAndVolume_CopiesTheRoleId_Quits()
    {
        using var s = new Stand();
        string dir = NewDir();
        Proc c = NewRoleInHall(s, dir, "setter", "Setter1");
        // Pressing Escape in the hall opens the system menu window.
        c.Send("key Escape");
        Opened(c, "SettingWindow");
        c.Send("click SettingBtn");
        Opened(c, "SettingPanel");
        c.Send("type Screen/Dropdown 全屏");
        c.Send("type Pixel/Dropdown 1600x900");
        c.Send("type FPS/Dropdown 30");
        c.Send("type BGM/Slider 40");
        c.Send("type Effect/Slider 70");
        c.Send("click CopyBtn");
        string screen = c.ScreenShows("已复制到粘贴板");
        // The screen dump reports the applied resolution, window mode and frame cap on one line.
        Assert.Contains("1600x900 ExclusiveFullScreen fps=30", screen);
        Assert.Contains("Slider  slider=40\n                    Value  \"40\"", screen);
        c.Send("key Escape");
        c.WaitFor("关闭UI：[SettingPanel]");
        c.Send("wait 0.5");
        c.Send("key Escape");
        // This is the window's second opening, so the test waits for a second log line.
        c.WaitFor("打开UI：[SettingWindow]", times: 2);
        c.Send("wait 0.3");
        c.Send("click QuitGameBtn");
        Opened(c, "PopWindow");
        c.Send("click OKBtn");
        // The prefs file is read only after the process has exited within 10 s.
        Assert.True(c.Exited(10000));
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
        // Each saved pref line is a key, a type letter and a value separated by tabs. The sliders'
        // 40 and 70 are stored as 0.4 and 0.7, and the full-screen choice as 0.
        foreach (string saved in new[] { "SCREEN_FULL\ti\t0", "SCREEN_SIZE\ts\t1600x900", "SCREEN_FPS\ti\t30", "BGM_VOLUME\tf\t0.4", "EFFECT_VOLUME\tf\t0.7" })
        {
            Assert.Contains(saved, prefs);
        }
    }

    [Fact]
    public void Feedback_UploadsTheLog_PostsIt_AShortDescriptionIsRefused()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int oss = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string root = NewDir(), feedback = NewDir();
        using var s = new Stand("-Oss", oss.ToString(), "-OssRoot", root, "-FeedbackDir", feedback);
        // The client is started directly, not through Stand.Client, so that it can also be given
        // -OssBaseUrl. The stand does not dispose it, so its own using does, and it must wait for
        // the login panel itself.
        using var c = new Proc("Start.dll", "-PersistentPath", NewDir(), "-DataPath", Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"),
            "-BalanceServer", $"http://127.0.0.1:{s.Ports[0]}", "-OssPath", $"http://127.0.0.1:{s.Ports[5]}", "-OssBaseUrl", $"http://127.0.0.1:{oss}/bucket");
        Opened(c, "LoginPanel");
        LogIn(c, "12345", "pw");                                             // the panel reads the account as a number
        Opened(c, "CreateRolePanel");
        c.Send("type NameInput Talker1");
        c.Send("click Window/OKBtn");
        // Unlike NewRoleInHall, no country is clicked, so the panel's default choice is confirmed.
        Opened(c, "SetCountryPanel");
        c.Send("click Window/OKBtn");
        c.WaitFor("关闭UI：[LoadStable]");
        c.Send("key Escape");
        Opened(c, "SettingWindow");
        c.Send("click FeedbackBtn");
        Opened(c, "FeedbackPanel");
        // "too short" has 9 characters, under the 10 required, so the commit is refused with a
        // tip.
        c.Send("type Describe/Input too short");
        c.Send("click CommitBtn");
        c.ScreenShows("请具体描述一下您遇到的问题,至少10个字符");
        c.Send("type Describe/Input The shop button does nothing");
        c.Send("wait 0.5");                                                  // past the button's cooldown
        c.Send("click CommitBtn");
        // The log upload (PUT) comes first, then the feedback POST.
        s.Server.WaitFor("[oss] PUT /bucket/");
        s.Server.WaitFor("POST /feedback");
        c.ScreenShows("反馈成功");
        // Single requires exactly one uploaded log file under the OSS root.
        string log = Directory.GetFiles(root, "*.log", SearchOption.AllDirectories).Single();
        Assert.Contains("日志", File.ReadAllText(log));
        string posted = File.ReadAllText(Directory.GetFiles(feedback).Single());
        Assert.Contains("\"Account\":\"12345\"", posted);
        Assert.Contains("\"Describe\":\"The shop button does nothing\"", posted);
        // The posted log address begins with this path prefix.
        Assert.Contains("\"LogAddress\":\"Test/Release/PC/", posted);
    }
}
