/*
 * Keeps the hero's guide data in step with the server. A full load replaces it, a single update
 * patches one entry's finish flag, progress and points, and a gift reply records the claimed gift
 * and shows the reward. Every successful path ends by raising GAMEGUIDE_GET_REWARD so views
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;

using ZalleVik;

public class GameGuideHandler
{

    private GameSession m_GameSession;

    public GameGuideHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        InitHandler();
    }

    public void InitHandler()
    {
        // These use +=, so a second InitHandler call would subscribe the handlers again.
        m_GameSession._handles[(int)OpCode.GAMEGUIDE_REQ] += HandleGameGuideUpdateAll;
        m_GameSession._handles[(int)OpCode.GAMEGUIDE_UPDATE] += HandGameGuideUpdate;
        m_GameSession._handles[(int)OpCode.GAMEGUIDE_GETGIFT_RESP] += HandGameGuideGetGiftResp;
    }


    public void HandleGameGuideUpdateAll(NetPacket recvPacket)
    {
        Hero.MyHero.LoadPlayerGameGuidePacket(recvPacket);
         MPEventManager.Instance.AddNewEvent(MPETypes.GAMEGUIDE_GET_REWARD);
    }

    /// <summary>
    /// Only type 0 gets past the range check, because ggtype is unsigned and any value of 1 or more
    /// returns; type 0 also needs m_gg_data to hold at least one entry.
    /// </summary>
    public void HandGameGuideUpdate(NetPacket recvPacket)
    {
        uint ggtype;
        uint id;
        bool isfinish = true;
        uint iProgress = 1;
        uint point = 0;

        uint exp = 0;
        recvPacket.Read(out ggtype);
        recvPacket.Read(out id);

        if (ggtype < 0 || ggtype >= 1 || ggtype >= Hero.MyHero.m_gg_data.Length)
        {
            Debug.LogWarning("ggtype eror " + ggtype);
            return;
        }

        if (ggtype == 0)
        {
            recvPacket.Read(out isfinish);
            recvPacket.Read(out iProgress);
            // Ids are 1-based here: id n takes condition1 of entry n-1 as exp, and id 0 leaves exp
            // at 0.
            if (id >= 1)
            {
                if (id - 1 >= Hero.MyHero.m_gg_data[ggtype].Count)
                {
                    Debug.LogWarning(string.Format(" eror id = {0}, count = {1}", id, Hero.MyHero.m_gg_data[ggtype].Count));
                    return;
                }
                exp = Hero.MyHero.m_gg_data[ggtype][(int) (id - 1)].condition1;

            }

            uint iprogress;
            recvPacket.Read(out iprogress);

            if (iProgress == 0)
            {
                point = 0;

            }
            // Integer division: with iProgress 1, iprogress 35 and exp 10, point is 1*(35/10) = 3.
            // When iprogress is below exp, point is 0 and no message shows. The popup shows
            // iprogress/exp, not point.
            if (exp == 0)
            {    
                point = 0;
            }
            else
            {
                point =iProgress*(iprogress/exp);
            }

            if (point != 0)
            {
                 
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetCommomState(StateName.eGetHuoYueDu), iprogress / exp), true);
            }

        }

        // Ids already in m_gg_finish are skipped, so a finished entry ignores later updates. Only
        // the first entry with a matching id is patched, and it joins m_gg_finish when isfinish is
        // set.
        if (!Hero.MyHero.m_gg_finish[ggtype].Contains(id))
        {
            for (int i = 0; i < Hero.MyHero.m_gg_data[ggtype].Count; i++)
            {
                if (Hero.MyHero.m_gg_data[ggtype][i].id == id)
                {
                    Hero.MyHero.m_gg_data[ggtype][i].isfinish = isfinish;
                    Hero.MyHero.m_gg_data[ggtype][i].iProgress = iProgress;
                    Hero.MyHero.m_gg_data[ggtype][i].iPoint = point;

                    if (isfinish)
                    {
                        Hero.MyHero.m_gg_finish[ggtype].Add(id);
                    }
                    break;
                }
            }
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.GAMEGUIDE_GET_REWARD);
    }


    /// <summary>
    ///  协议 1702 领取奖励
    /// </summary>
    /// <param name="ggtype"></param>
    /// <param name="id"></param>
    public void SendGetGameGuideGift(int ggtype, int id)
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GAMEGUIDE_GETGIFT_REQ);
        pak.InitMemory(256);
        pak.Write(ggtype);
        pak.Write(id);
        m_GameSession.SendPacket(pak);
    }

    /// <summary>
    /// 回包1703
    /// </summary>
    /// <param name="recvPacket"></param>
    public void HandGameGuideGetGiftResp(NetPacket recvPacket)
    {
        uint ggtype;
        uint id;
        bool canget;
        recvPacket.Read(out ggtype);
        recvPacket.Read(out id);
        recvPacket.Read(out canget);

        // For type 0 the reward is looked up in GG_EverydayMustDoGift and shown as one item. Other
        // types read an item box from the rest of the packet. If the template is missing, nothing
        // shows, but the id is still recorded as claimed.
        if (canget)
        {
            Hero.MyHero.m_gg_giftGet[ggtype].Add(id);

            if (ggtype == 0)
            { 
               GG_EverydayMustDoGift eg = null;
               if( GG_EverydayMustDoGift.mTemplateList.TryGetValue(id, out eg))
               {
                List<UIItemData> itemList = new List<UIItemData>();
                   itemList.Add(Item.CreateGameItemData(eg.itemid, 1));
                   HintUILayer.Instance.PopMsgBox(itemList);


               }
               
            }
            else
            {
                ItemHandler.ProcessItemBox(recvPacket);
            }
            // 检测新手每日指引中的小红点
            MPEventManager.Instance.AddNewEvent(MPETypes.GAMEGUIDE_GET_REWARD);

        }
        else
        {
            
            HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveFailed), true);
        }
    }
}
