/*
 * Team member slot whose fields are only declared; OnReset does nothing beyond the base reset.
 */
using ZalleVik;
using UnityEngine;

public class PVPTeamItemSlot : UIItemSlot
{
    public UISprite HeadIcon;
    public UILabel Name;
    public UILabel lblScore;
    public UISprite leader;
    public GameObject GBPlayerInfo;
    public UIButton BtnAddPlayer;
    public UILabel lblState;

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
}
