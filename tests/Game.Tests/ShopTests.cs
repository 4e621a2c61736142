using System;
using System.Linq;
using Xunit;
using ZalleVik;

// What the tests of section C's jobs (league to events) share: server packets built from their fields,
// waiting for what the client sends, and closing what a test opened.
static class JobC
{
    public static NetPacket Packet(ushort opcode, params object[] fields)
    {
        NetPacket p = NetPacket.CreateNetPacket(opcode);
        foreach (object f in fields)
        {
            Write(p, f);
        }
        return p;
    }

    public static void Write(NetPacket p, object f)
    {
        switch (f)
        {
            case uint v: p.Write(v); break;
            case int v: p.Write(v); break;
            case ulong v: p.Write(v); break;
            case byte v: p.Write(v); break;
            case ushort v: p.Write(v); break;
            case bool v: p.Write(v); break;
            case float v: p.Write(v); break;
            case string v: p.Write(v); break;
            default: throw new ArgumentException(f.GetType().Name);
        }
    }

    public static void Receive(Opcodes opcode, params object[] fields) { Client.Receive(Packet((ushort)opcode, fields)); }

    public static void Receive(GAME_OPCODE opcode, params object[] fields) { Client.Receive(Packet((ushort)opcode, fields)); }

    public static void Receive(OpCode opcode, params object[] fields) { Client.Receive(Packet((ushort)opcode, fields)); }

    public static void Receive(MSG_ID opcode, params object[] fields) { Client.Receive(Packet((ushort)opcode, fields)); }

    // The bytes of uint fields as the server stand-in logs a packet it does not handle.
    public static string Hex(params uint[] fields)
    {
        return string.Concat(fields.Select(f => BitConverter.ToString(BitConverter.GetBytes(f)).Replace("-", "").ToLowerInvariant()));
    }

    // The hero's balance of a currency, as the server's self-value update sets it.
    public static void Money(CurrencyType type, int value)
    {
        uint field = Hero.GetMoneyField((uint)type);
        NetPacket p = Packet((ushort)GAME_OPCODE.SMSG_SELF_VALUE_UPDATE, (ushort)(field + 1));
        for (uint b = 0; b <= field / 8; b++)
        {
            p.Write((byte)(b == field / 8 ? 1 << (int)(field % 8) : 0));
        }
        p.Write(value);
        Client.Receive(p);
    }

    public static int Count(string text) { return Client.ServerLog.Split('\n').Count(l => l.Contains(text)); }

    // Runs frames until the server stand-in has logged one more line holding text than before.
    public static void Sent(string text, int before)
    {
        Assert.True(Client.RunUntil(() => Count(text) > before, 10), "not sent: " + text + "\n" + Client.ServerLog);
    }

    // The open message box and the one-line tip last shown (cleared once read), then closes the box.
    public static string Message()
    {
        string text = Client.Screen();
        foreach (BubblingBoxOnlyOne tip in HintUILayer.Instance.GetComponentsInChildren<BubblingBoxOnlyOne>(true))
        {
            text += "tip: " + tip.tipsLabel.text + "\n";
            tip.tipsLabel.text = "";
        }
        if (Client.IsOpen("MessageBox"))
        {
            Client.Click("MessageBox/ButtonPanel/btn_confirm");
        }
        return text;
    }

    public static void CloseAll()
    {
        MainUILayer.Instance.ClearFormUntilMain();
        Client.Frames(2);
    }
}

public class ShopTests : IDisposable
{
    public ShopTests() { Client.EnterWorld(); }

    public void Dispose() { JobC.CloseAll(); }

    [Fact]
    public void TheMallShowsTheGoodsTheServerListsAndBuyingSendsTheRequest()
    {
        int lists = JobC.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        JobC.Sent("CMSG_PLAYER_GET_SHOP", lists);
        JobC.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_normal, 1u, 94201u, 0u);
        Client.Frames(2);
        Assert.Contains("Healing Draught", Client.Screen());
        Assert.Contains("lblPrice: 50", Client.Screen());

        int buys = JobC.Count("CMSG_BUY_ITEM");
        Client.Click("ShopView/ShopNormalView/ShopGrid/0");
        Client.Wait("BuyWnd");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        JobC.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(JobC.Hex(94201, 1), Client.ServerLog);
        JobC.Receive(Opcodes.SMSG_BUY_RESP, 518u, 1u);
        Assert.Contains("tip: Not enough silver.", JobC.Message());
    }

    [Fact]
    public void AGoldPriceAboveTheBalanceOffersTheTopUpAndSendsNothing()
    {
        JobC.Money(CurrencyType.eGold, 299);
        BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
        form.Show(942002);
        int buys = JobC.Count("CMSG_BUY_ITEM");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Assert.False(Client.IsOpen("BuyWnd"));
        Assert.Contains("Not enough gold. Top up now?", JobC.Message());
        Client.Frames(10);
        Assert.Equal(buys, JobC.Count("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void TheQuantityIsHeldBetweenOneAndWhatTheBalanceBuys()
    {
        JobC.Money(CurrencyType.eSilver, 175);
        BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
        form.Show(942001);
        Assert.Contains("Max 3", Client.Screen());
        Client.Type("BuyWnd/BuyNUM", "9");
        form.OnInputEnter();
        Assert.Equal("3", form.BuyNUM.value);
        Assert.Equal("150silver", form.BuyPrice.text);
        Client.Type("BuyWnd/BuyNUM", "0");
        int buys = JobC.Count("CMSG_BUY_ITEM");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Assert.Contains("tip: Enter a quantity of at least one.", JobC.Message());
        Assert.Equal(buys, JobC.Count("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void ABoughtGoodClosesTheBuyFormAndKeepsItsLimit()
    {
        BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
        form.Show(942001);
        JobC.Receive(Opcodes.SMSG_BUY_RESP, 500u, 942001u, 2u, 94201u, 1u, true, (uint)ShopItem.ShopType.e_shop_normal, 94201u, 3u);
        Assert.False(Client.IsOpen("BuyWnd"));
        Assert.Equal(3u, GameSession.Instance.m_ItemHandler.m_ShopNormalLimitDic[94201]);
        JobC.Receive(Opcodes.SMSG_BUY_RESP, 1413u);
        Assert.Contains("tip: The exchange shop has too few left.", JobC.Message());
    }
}
