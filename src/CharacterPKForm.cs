/*
 * A PK mode panel. On open it selects the toggle that matches the hero's current PK mode and shows
 * the hero's name, level and class head icon. Clicking a toggle maps the clicked object's name to
 * a mode. Only when that mode differs from the current one is it sent to the server, stored
 * locally and broadcast as an attribute change.
 */
using UnityEngine;
using ZalleVik;

public class CharacterPKForm : TableForm 
{
    public UIToggle[] togglePKMode;
    public UILabel playerName;
    public UILabel playerLevel;
    public UISprite playerIcon;
    public UISprite playerRace;



    protected override void OnOpen()
    {
        base.OnOpen();
        int m = Hero.MyHero.GetI32Value((uint)ePlayerValue.ePlayerValue_CurPKMode);
        // The stored mode is used directly as the toggle index, so modes 0, 1 and 2 select
        // togglePKMode entries 0, 1 and 2.
        togglePKMode[m].value = true;

        playerName.text = Hero.MyHero.Name;
        playerLevel.text =string.Format( DataManager.GetStringLangById(510001206),Hero.MyHero.Level);
        IconSet.Instance.SetPlayerHeadIconClass(playerIcon, Hero.MyHero.Class);
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();

    }

    void OnClickChangePKMode(object value)
    {
        GameObject obj = (GameObject)value;
        int pkMode = -1;

        // The object name, not the toggle's index, decides the mode: Toggle0 maps to 0, Toggle4 to
        // 1 and Toggle5 to 2.
        switch (obj.name)
        {
            case "Toggle0":
                pkMode = 0;
                break;

            case "Toggle4":
                pkMode = 1;
                break;

            case "Toggle5":
                pkMode = 2;
                break;
        }


        if (Hero.MyHero.GetI32Value((uint)ePlayerValue.ePlayerValue_CurPKMode) != pkMode)
        {
            // The local value is set right after the request is sent, without waiting for a reply,
            // and the broadcast then tells listeners about the new mode.
            Hero.MyHero.GameServerSession.SendChangePKMode(pkMode);
            Hero.MyHero.SetI32Value((uint)ePlayerValue.ePlayerValue_CurPKMode, pkMode);
            Hero.MyHero.BoardCastAttrDataChanged((uint)ePlayerValue.ePlayerValue_CurPKMode, false);
        }

    }

}
