/*
 * Lists, in a grid, the map templates whose type is the NPC function map and whose subtype is the
 * EvilPretend PK map, and closes through SafeClose.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
public class EvilPretendFindForm : TableForm
{
    public UIItemGrid mapGrid;
    protected override void OnOpen()
    {
        base.OnOpen();

        List<UIItemData> _datas = new List<UIItemData>();
        // The list is rebuilt from the whole template table on each open, so entries follow the
        // table's enumeration order.
        foreach (KeyValuePair<uint, MapInfo> kv in MapInfo.mTemplateList)
        {
            if (kv.Value.maptype == (uint)MapDefine.EMapType.NpcFuncMap && kv.Value.subType == (uint)MapDefine.EMapSubType.EvilPretendPKMap)
            {
                _datas.Add(kv.Value);
            }
        }

        mapGrid.DataProvider = _datas;
    }
    protected override void OnClose()
    {
       
        base.OnClose();
    }
    protected override void OnReset()
    {
        base.OnReset();
    }


    #region function

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EVIL_PRETEND_FIND;
    }
    public override bool IsNeedSetLayer()
    {
        return false;
    }

    void OnClickClose()
    {
        this.SafeClose();
    }
    #endregion
}
