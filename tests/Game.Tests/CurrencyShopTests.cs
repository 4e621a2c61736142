using System;
using System.Linq;
using Xunit;
using ZalleVik;

public class CurrencyShopTests : IDisposable
{
    public CurrencyShopTests() { Client.EnterWorld(); }

    public void Dispose() { JobC.CloseAll(); }

    // Opens the gold shop from the main menu and answers its list request: goods, then the limit pairs.
    ShopGemView OpenGoldShop(uint good, params uint[] limits)
    {
        int lists = JobC.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("MainView/m_menu/OnClickShop");
        Client.Wait("ShopGemView");
        JobC.Sent("CMSG_PLAYER_GET_SHOP", lists);
        Assert.Contains(JobC.Hex((uint)ShopItem.ShopType.e_shop_normal), Client.ServerLog);
        object[] fields = { (uint)ShopItem.ShopType.e_shop_normal, 1u, good, (uint)limits.Length / 2 };
        JobC.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, fields.Concat(limits.Cast<object>()).ToArray());
        Client.Frames(2);
        return Client.Form<ShopGemView>("ShopGemView");
    }

    [Fact]
    public void TheGoldShopChecksTheBalanceBeforeItSendsTheBuy()
    {
        JobC.Money(CurrencyType.eGold, 0);
        ShopGemView shop = OpenGoldShop(94202);
        Assert.Contains("detail_Title: Jade Charm", Client.Screen());
        Assert.Contains("lblPrice: 300", Client.Screen());
        int buys = JobC.Count("CMSG_BUY_ITEM");
        Client.Click("ShopGemView/OnClickBuy");
        Assert.Contains("tip: Not enough gold.", JobC.Message());
        JobC.Money(CurrencyType.eGold, 600);
        Client.Type("ShopGemView/input", "2");
        shop.InputNumChange();
        Assert.Equal("600", shop.lbl_allPrice.text);
        Client.Click("ShopGemView/OnClickBuy");
        JobC.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(JobC.Hex(94202, 2), Client.ServerLog);
    }

    [Fact]
    public void ALimitedGoodSellsOnlyWhatIsLeftOfTheLimit()
    {
        JobC.Money(CurrencyType.eGold, 1000);
        ShopGemView shop = OpenGoldShop(94301, 94301, 1);
        Client.Type("ShopGemView/input", "2");
        shop.InputNumChange();
        int buys = JobC.Count("CMSG_BUY_ITEM");
        Client.Click("ShopGemView/OnClickBuy");
        Assert.Contains("tip: That is more than you may still buy.", JobC.Message());
        Client.Frames(5);
        Assert.Equal(buys, JobC.Count("CMSG_BUY_ITEM"));
        Client.Click("ShopGemView/OnClickReduceNum");
        Client.Click("ShopGemView/OnClickBuy");
        JobC.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(JobC.Hex(94301, 1), Client.ServerLog);
    }
}
