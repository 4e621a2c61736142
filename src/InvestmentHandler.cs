/*
 * Keeps the client's copy of investment funds, which holds the player's own investment records,
 * fund definitions and their return entries, and derives red-dot flags from them. Four response
 * handlers are registered at construction, and the Send methods issue the matching requests. The
 * info response fills m_playerInvestment. The config response reloads playerInvestment, the
 * definitions and the returns, then recomputes the flags. Successful invest and claim responses
 * request the config again, so the state and the flags are rebuilt from the server after every
 * change. Refresh events go out through MPEventManager once the fields are updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class InvestmentHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;
    //玩家投资信息
    public Dictionary<uint, CharacterInvestment> m_playerInvestment = new Dictionary<uint, CharacterInvestment>();
    //改过 基金界面进来 会被覆盖 改一下 进来先缓存。
    public Dictionary<uint, CharacterInvestment> playerInvestment = new Dictionary<uint, CharacterInvestment>();

    /// <summary>
    /// Set true when any unexpired fund the player has invested in has at least one unclaimed
    /// return whose day count has been reached.
    /// </summary>
    public bool isRed;


    /// <summary>
    /// Holds definitions whose investid is neither 1 nor 2, and only these are checked for red
    /// dots.
    /// </summary>
    public List<stInvestmentDef> investmentList = new List<stInvestmentDef>();
    /// <summary>
    /// Holds every return entry of the last config, including those for ids 1 and 2.
    /// </summary>
    public List<stInvestBack> backList = new List<stInvestBack>();
    /// <summary>
    /// Only definitions with investid 1 or 2 go here. Add throws if the same id arrives twice in
    /// one packet.
    /// </summary>
    public Dictionary<uint, stInvestmentDef> investmentDic = new Dictionary<uint, stInvestmentDef>();
    /// <summary>
    /// Keyed by investid, so a second return for fund 1 or 2 in the same packet makes Add throw.
    /// </summary>
    public Dictionary<uint, stInvestBack> investBackDic = new Dictionary<uint, stInvestBack>();
    

    public InvestmentHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        // Handlers are added with +=, so each construction on the same session adds another
        // subscription.
        InitHandlers();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandlers()
    {
        m_GameSession._handles[(ushort)TradingOpCode.PlayerInvestInfo] += (HandlePlayerInvestInfo);
        m_GameSession._handles[(ushort)TradingOpCode.PlayerInvestConfig] += (HandlePlayerInvestConfig);
        m_GameSession._handles[(ushort)TradingOpCode.PlayerInvestResp] += (HandlePlayerInvestResp);
        m_GameSession._handles[(ushort)TradingOpCode.PlayerGetInvestBackResp] += (HandlePlayerGetInvestBackResp);
    }

    public void SendGetPlayerInvestInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)TradingOpCode.GetPlayerInvestInfo);
        m_GameSession.SendPacket(packet);
    }

    public void HandlePlayerInvestInfo(NetPacket recvPacket)
    {
        m_playerInvestment.Clear();
        // The out parameter assigns a fresh dictionary to the field, so the Clear above only
        // empties the previous instance.
        LoadPlayerInvestInfo(recvPacket ,out m_playerInvestment);

        MPEventManager.Instance.AddNewEvent(MPETypes.INVESTMENT_UPDATA);
    }

    public void LoadPlayerInvestInfo(NetPacket recvPacket, out Dictionary<uint, CharacterInvestment> playerInvestment)
    {
        playerInvestment = new Dictionary<uint, CharacterInvestment>(); 
        Int32 ninvestnum = 0;
        // The layout is a count followed by that many records. A count of zero or less leaves the
        // dictionary empty.
        recvPacket.Read(out ninvestnum);
        for (Int32 ninvest = 0; ninvest < ninvestnum; ninvest++)
        {
            CharacterInvestment temp = new CharacterInvestment();
            temp.PacketTo(recvPacket);
            // Records are keyed by investid, so a repeated id keeps the last record read.
            playerInvestment[temp.investid] =  temp;
        }
    }

    /// <summary>
    /// 投资配置信息
    /// </summary>
    public void HandlePlayerInvestConfig(NetPacket recvPacket)
    {
        this.playerInvestment.Clear();
        // The config packet carries the player's investments first, then a definition count with
        // definitions, then a return count with returns. Reads must stay in this order.
        LoadPlayerInvestInfo(recvPacket, out playerInvestment);

        this.investmentList.Clear();
        investmentDic.Clear();
        uint investNum = 0;
        recvPacket.Read(out investNum);
        for (int i = 0; i < investNum; ++i)
        {
            stInvestmentDef def = new stInvestmentDef();
            def.PacketTo(recvPacket);
            // Funds 1 and 2 are kept apart in investmentDic and left out of the red-dot pass.
            if (def.investid == 1 || def.investid == 2)
            {
                this.investmentDic.Add(def.investid, def);
            }
            else
            {
              investmentList.Add(def);
            }
        }


        this.backList.Clear();
        investBackDic.Clear();
        uint  backNum = 0;
        recvPacket.Read(out backNum);
        for (int i = 0; i < backNum; ++i)
        {
            stInvestBack back = new stInvestBack();
            back.PacketTo(recvPacket);
            this.backList.Add(back);

            if (back.investid == 1 || back.investid == 2)
            {
                investBackDic.Add(back.investid, back);
            }   
        }

        isRed = false;
        // Flags are recomputed only when the player holds investments; otherwise every listed fund
        // is cleared below.
        if (playerInvestment.Count > 0)
        {
            // A copy is made so that dropping expired entries does not shrink investmentList. The
            // elements are the same objects, so the isRed values set below still show in
            // investmentList.
            List<stInvestmentDef> dataList = new List<stInvestmentDef>();
            Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList.ForEach(delegate(stInvestmentDef i)
            {
                dataList.Add(i);
    
            });



            // The loop walks backwards so that RemoveAt does not skip the element that shifts into
            // the freed index. Entries whose endTime equals the server time are kept.
            for (int i = dataList.Count - 1; i >= 0; i--)
            {
                stInvestmentDef vo = dataList[i];
                if (vo != null)
                {
                    if (Hero.MyHero.GameServerTime > vo.endTime)
                    {
                        dataList.RemoveAt(i);
                    }
                }
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                foreach (KeyValuePair<uint, CharacterInvestment> iv in playerInvestment)
                {
                    if (dataList[i].investid == iv.Value.investid)
                    {
            
                        // This local list shadows the field and collects only the returns of the
                        // current fund.
                        List<stInvestBack> backList = new List<stInvestBack>();
                        Hero.MyHero.GameServerSession.m_InvestmentHandler.backList.FindAll(x=>dataList[i].investid==x.investid).ForEach(delegate(stInvestBack x)
                        {
                            backList.Add(x);
                        });

                        // The flag is reset before checking, so it reflects only this
                        // recomputation for funds the player has invested in.
                        dataList[i].isRed = false;
                        for (int m = 0; m < backList.Count; m++)
                        {
                            // Returns whose backid is already in the player's record have been
                            // claimed and are skipped.
                            if (!iv.Value.backids.Contains(backList[m].backid))
                            {
                                DateTime current = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
                                DateTime investTime = UnityHelper.ConvertIntDatetime(iv.Value.investtime);
                                // The invest day counts as day one because TimeSpan.Days truncates
                                // and 1 is added. For example, investing at 10:00 and checking two
                                // days later at 09:00 gives 1 day 23 hours, so Days is 1 and the
                                // count is 2. A return needing 2 days then qualifies.
                                if ((current - investTime).Days + 1 >= backList[m].days)
                                {
                                    isRed = true;
                                    dataList[i].isRed = true;
                                    // One claimable return is enough, so the remaining returns of
                                    // this fund are not checked.
                                    break;
                                }
                            }
                        }
                    }
                    
                }

            }
        }
        else
        {
            for (int i = 0; i < Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList.Count; i++)
            {
                 Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList[i].isRed = false;
            }
        }


        // Both events are raised only after the lists, dictionaries and flags have been rebuilt.
        MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);
        MPEventManager.Instance.AddNewEvent(MPETypes.INVESTMENT_INFO);
    }

    public void SendInvestConfig()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)TradingOpCode.GetInvestConfig);
        m_GameSession.SendPacket(packet);
    }

    public void SendPlayerInvest(UInt32 investid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)TradingOpCode.PlayerInvest);
        packet.Write(investid);

        m_GameSession.SendPacket(packet);
    }

    public void HandlePlayerInvestResp(NetPacket recvPacket)
    {
        UInt32 result = 0;
        recvPacket.Read(out result);
        // RESULT_CONFIG_INVEST_ID_IS_NULL and any unlisted code show no message.
        switch (result)
        {
            case (UInt32)TradingDef.RESULT_SUCCESS:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000212), true);
                    //投资成功了 刷新ui
                    MPEventManager.Instance.AddNewEvent(MPETypes.INVESTMENT_UPDATA);
                    //重新请求investConfig 来刷新界面
                    SendInvestConfig();
                    
                }
               break;
            case (UInt32)TradingDef.RESULT_YUANBAO_NOT_ENOUGH:
               {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000477), true);
               }
               break;
            case (UInt32)TradingDef.RESULT_PLAYER_IS_ALREADY_INVEST:
               {
                   HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000478), true);
               }
               break;
            case (UInt32)TradingDef.RESULT_CONFIG_INVEST_ID_IS_NULL:
               break;
            case (UInt32)TradingDef.RESULT_INVEST_END:
               {
                   HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000314), true);
               }
               break;

        }
    }

    public void SendPlayerGetInvestBack(UInt32 backid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)TradingOpCode.PlayerGetInvestBack);
        // The request carries only the return id. The server answer comes back through
        // HandlePlayerGetInvestBackResp.
        packet.Write(backid);
        m_GameSession.SendPacket(packet);

    }

    public void HandlePlayerGetInvestBackResp(NetPacket recvPacket)
    {
        UInt32 result = 0;
        recvPacket.Read(out result);
        switch (result)
        {
            case (UInt32)TradingDef.RESULT_SUCCESS:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveSuccess), true);
                    //领取成功了 刷新ui
                    MPEventManager.Instance.AddNewEvent(MPETypes.INVESTMENT_UPDATA);

                    //重新请求investConfig 来刷新界面
                    SendInvestConfig();
                }
                break;
            case (UInt32)TradingDef.RESULT_NOT_INVEST:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000480), true);
                }
                break;
            case (UInt32)TradingDef.RESULT_CONFIG_BACK_ID_IS_NULL:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000481), true);
                }
                break;
            case (UInt32)TradingDef.RESULT_GET_INVEST_BACK_ALREADY:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eHasReceive), true);
                }
                break;
            // This code covers a return requested before its day count is reached, the same
            // threshold the red-dot check tests.
            case (UInt32)TradingDef.RESULT_INVEST_BACK_DAY_NOT_ARRIVE:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000482), true);
                }
                break;
            case (UInt32)TradingDef.RESULT_INVEST_BACK_DAY_UNCORRECT:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000483), true);
                }
                break;

        }

    }
}
