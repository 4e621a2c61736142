/*
 * Renders one mount wash-attribute row from AttrData: the current value coloured by its ratio to
 * max, an optional next value with an up/down arrow, and the cap. data is kept from OnReset so
 * that DelNext, run by the confirm box's OK callback, can send a delete for this attribute on
 * MountView's selected mount.
 */
using System.Collections;
using ZalleVik;
using UnityEngine;

[AddComponentMenu("GUI/Tabel Form/Items/PetWashAttrItem")]
public class PetWashAttrItemSlot : UIItemSlot
{
	public UILabel lblcurent;
	public UILabel lblnext;
	public UILabel lblName;
	public UIButton btndel;
	public UILabel lblUpvalue;
	public UISprite updown;

	AttrData data;
	
	protected override void OnReset()
	{
		base.OnReset();
        data = GetItemData<AttrData>();
        // The first row never gets a delete button; other rows follow MountView's m_ShowWashDel
        // flag.
        if(nIndex==0)
        {
        	btndel.gameObject.SetActive(false);
        }
        else
        {
        	btndel.gameObject.SetActive(MountView.mInstance.m_ShowWashDel);
        }
		if (data != null)
		{
			// The name and current value are written only for ids inside FIGHT_ATTRIBUTES; other
			// ids leave those labels as they were.
			if (data.id < (ulong)UnitDef.FIGHT_ATTRIBUTES.Length)
			{
				lblName.text = string.Format("{0}：", UnitDef.FIGHT_ATTRIBUTES[(int)data.id]);
				lblcurent.text = string.Format("[{0}]{1}[-]", DataManager.GetQualityColor((float)data.current * 1f / ((float)data.max * 1f )), data.current);
			}
			if (data.next != 0)
			{
				string color = DataManager.GetQualityColor((float)data.next * 1f / ((float)data.max * 1f));
                // Reads the first six characters of the colour string as hex RR, GG, BB pairs
                // scaled to 0–1, so ff8000 gives about (1, 0.5, 0).
                updown.color = new Color(System.Convert.ToInt32( color.Substring(0,2), 16) / 255f, System.Convert.ToInt32(color.Substring(2, 2), 16) / 255f, System.Convert.ToInt32(color.Substring(4, 2), 16) / 255f);
				lblnext.text = string.Format(DataManager.GetStringLangById (510001018), color, data.next);
				updown.gameObject.SetActive(true);
				// The arrow points up when next is higher, is rotated 180 degrees when lower, and
				// is hidden when equal.
				if(data.next>data.current)
				{
					updown.gameObject.transform.localEulerAngles=new Vector3(0,0,0f);		
				}
				else if(data.next<data.current)
				{
					updown.gameObject.transform.localEulerAngles=new Vector3(0,0,180f);																						
				}
				else
				{
					updown.gameObject.SetActive(false);																						
				}
			}
			else
			{
				lblnext.text = string.Empty;
				updown.gameObject.SetActive(false);
			}			
			lblUpvalue.text = string.Format(DataManager.GetStringLangById (510001019), data.max);
		}
	}
	private void OnClickDel()
	{
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById (510001020), DataManager.GetCommandName(CommandName.eOK), DelNext, DataManager.GetCommandName(CommandName.eCancel), null);
	}
    public void DelNext(MessageBox messageBox)
    {
        GameSession.Instance.m_SpellHandler.SendMountDelAttr(MountView.mInstance.m_selectmount.m_nGuid, data.index -1);
    }
	public IEnumerator YieldClose()
	{
		yield return new WaitForSeconds(0.7f);
		gameObject.SetActive(false);
	}
}
