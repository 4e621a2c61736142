/*
 * Grid cell for one title entry. It shows the title's designationname on a normal or grey
 * background depending on whether the hero has it. On selection it passes the stored id and
 * ownership flag to TitleView's detail display.
 */
using ZalleVik;
using UnityEngine;



public class NameItemSlot : UIItemSlot
{
    public UILabel m_name;
    public UISprite bg;



    uint m_titleId;

    bool m_bHave;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        // An index of -1 skips even the base reset, leaving the cell as it was.
        if (nIndex == -1)
        {
            return;
        }

        base.OnReset();

        //chenghao ui process
        TitleItem currItem = GetItemData<TitleItem>();
        if (currItem == null)
        {
            // A cell without TitleItem data deactivates itself, and this method does not
            // reactivate it.
            gameObject.SetActive(false);
            return;
        }

        // Cached so OnSelected can report the id and flag without reading the data again.
        m_titleId = currItem.id;
        m_name.text = currItem.designationname;

        if (Hero.MyHero.HaveTitle(currItem))
        {
            bg.spriteName = "liebiao_di";
            m_bHave = true;
            m_name.color = Color.white;
        }
        else
        {
            bg.spriteName = "liebiao_di_hui";
            m_bHave = false;
            m_name.color = Color.gray;
        }

    }
    protected override void UnSelected()
    {
        base.UnSelected();
    }

    protected override void OnSelected()
    {
        base.OnSelected();
        TitleView.Instance.ShowTitleDetail(m_titleId, m_bHave);
    }

    protected void OnMPEventHandler(MPEventArgs args)
    {

    }


}
