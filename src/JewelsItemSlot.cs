/*
 * Draws one gem socket from an AttrRandPair. A non-zero id shows the gem's frame, icon, level
 * text, remove button and, when isUp is set, the up marker. An id of 0 shows a lock sprite chosen
 * by curVal instead. OnClickRemoveGem asks for confirmation before asking the server to take down
 * the gem at this slot's index.
 */
using UnityEngine;
using ZalleVik;

public class JewelsItemSlot : UIItemSlot
{
    public UISprite itemQuality;
    public UISprite itemicon;
    public UISprite iconLock;
    public UILabel itemLevel;
    public GameObject removeGem;
    public GameObject upup;

    public AttrRandPair m_SelectItem = null;

    void Awake()
    {
        
    }
    void OnDestroy()
    {
       
    }

    protected override void OnReset()
    {
        // Slots with index -1 are skipped before base.OnReset runs.
        if (nIndex == -1)
        {
            return;
        }

        base.OnReset();

        m_SelectItem = GetItemData<AttrRandPair>();

        // The extra widgets are hidden first and re-enabled only by the cases below.
        itemLevel.gameObject.SetActive(false);
        removeGem.SetActive(false);
        upup.SetActive(false);
        if (m_SelectItem.id != 0)
        {
            DataManager.GetItemQualitySprite(m_SelectItem.id, itemQuality);
            DataManager.GetItemIconPath(m_SelectItem.id, itemicon);

            ItemPrototype itemProto = null;
            if (ItemPrototype.mTemplateList.TryGetValue(m_SelectItem.id, out itemProto))
            {
                itemLevel.gameObject.SetActive(true);
                // The level text needs the prototype; without one the icon shows but no level or
                // remove button.
                itemLevel.text = string.Format(itemProto.level.ToString() + DataManager.GetStringLangById(98335096));
                removeGem.SetActive(true);
                upup.SetActive(m_SelectItem.isUp);
            }

            if (iconLock != null)
            {
                iconLock.gameObject.SetActive(false);
            }

        }
        else
        {
            itemQuality.spriteName = string.Empty;
            itemicon.spriteName = string.Empty;

            if (iconLock != null)
            {
                iconLock.gameObject.SetActive(true);

                // curVal 0 shows "add1" and may show the up marker, 1 shows "gen_lock_1" and 2
                // shows "stop". Any other value keeps the previous sprite.
                switch (m_SelectItem.curVal)
                {
                    case 0:
                        iconLock.spriteName = "add1";
                        // Relies on EquipGemForm.Instance existing whenever an empty socket has
                        // curVal 0.
                        if(m_SelectItem.diffValue != 0 && EquipGemForm.Instance.equipItemLists.Count !=0)
                            upup.SetActive(true);
                        break;


                    case 1:
                        iconLock.spriteName = "gen_lock_1";
                        break;

                    case 2:
                        iconLock.spriteName = "stop";
                        break;
                }
            }
        }
    }

    void OnClickRemoveGem()
    {
        if (EquipGemForm.Instance == null)
        {
            return;
        }

        if (EquipGemForm.Instance.SelectEquipItem == null)
        {
            return;
        }

        if (nIndex == -1)
        {
            return;
        }

        // The takedown request is sent only from the OK callback and identifies the equipment by
        // its bag slot and the socket by nIndex.
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510000777), DataManager.GetCommandName(CommandName.eOK), (MessageBox messagebox) =>
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendItemGemTakedown(EquipGemForm.Instance.SelectEquipItem.GetSlot(), (uint)nIndex);
        }, DataManager.GetCommandName(CommandName.eCancel), null);
    }
}
