/*
 * Fills one team-member slot in a grid of item slots. OnReset reads the slot's TeamMember and
 * shows an empty placeholder when its guid is zero. Otherwise it shows the name, level, online
 * dimming and leader mark, and renders a 3D avatar into a texture. The avatar is rebuilt only when
 * the member's class differs from oldClass: DrawPlayerModel creates and dresses it through a
 * FashionComponet, and RemoveModel destroys it. While enabled, the slot listens for the local
 * hero's attribute changes and re-dresses the model.
 */
using System;
using GameUITeamInfo;
using ZalleVik;
using UnityEngine;

public class NewMyTeamMemSlot : UIItemSlot
{
    public UISprite sp_leader;

    public UILabel lbl_name;

    public UILabel lbl_level;



    public GameUITeamInfo.TeamMember teamMember;

    public GameObject noPlayer;

    public GameObject hasPlayer;

    private HeroCreateInfo heroCreateInfo;



    public UITexture m_tex_model;

    public GameObject modelEffect;

    public GameObject go;

    /// <summary>
    /// Stays null until DrawPlayerModel builds a model; DrawPlayerModel and myOnAtrDataChanged both
    /// skip dressing while it is null.
    /// </summary>
    private FashionComponet m_FashionComponet;
    public GameObject check;

    /// <summary>
    /// Class of the model currently drawn, with 0 meaning none; OnDisable sets it back to 0 so the
    /// next OnReset draws again.
    /// </summary>
    public uint oldClass;

    public GameObject goMatchingFlag;

    private void Awake()
	{
        this.check.SetActive(false);
	}

    protected override void OnReset()
    {
        base.OnReset();
        this.teamMember = this.GetItemData<GameUITeamInfo.TeamMember>();
        // A zero guid marks an empty seat: the collider is turned off so the empty slot takes no
        // clicks, and the rest of the reset is skipped.
        if (this.teamMember.guid == 0uL)
        {
            this.noPlayer.SetActive(true);
            this.hasPlayer.SetActive(false);
            base.gameObject.GetComponent<BoxCollider>().enabled = false;
            if (goMatchingFlag != null)
            {
                goMatchingFlag.SetActive(TeamHandler.m_isMathing);//结队匹配从队伍内开始
            }
            return;
        }
        base.gameObject.GetComponent<BoxCollider>().enabled = true;
        this.noPlayer.SetActive(false);
        this.hasPlayer.SetActive(true);
        this.lbl_name.text = this.teamMember.Name;
        // The level text is a localized format string from DataManager with the level passed as
        // its first argument.
        this.lbl_level.text = string.Format(DataManager.GetStringLangById(510000086u), this.teamMember.level);
        if (this.teamMember.IsOnline)
        {
            this.lbl_name.alpha = 1f;
            this.lbl_level.alpha = 1f;
        }
        else
        {
            // Offline members are shown at half opacity.
            this.lbl_name.alpha = 0.5f;
            this.lbl_level.alpha = 0.5f;
        }
        // The leader mark is hidden through alpha rather than deactivated.
        this.sp_leader.alpha = (this.teamMember.IsLeader ? 1f : 0f);
        // Example: a member of class 3 replaced by one of class 5 removes the old model and draws
        // a new one, while a reset with the same class only refreshes the labels. A class missing
        // from mTemplateList leaves the model removed and oldClass unchanged, so the next reset
        // tries again.
        if (this.oldClass != this.teamMember.cls)
        {
            this.RemoveModel();
            if (HeroCreateInfo.mTemplateList.TryGetValue(this.teamMember.cls, out this.heroCreateInfo))
            {
                this.DrawPlayerModel();
                this.oldClass = this.teamMember.cls;
              
            }
        }
    }

    public void DrawPlayerModel()
    {
        // A model is created only when none exists; because RemoveModel runs before every class
        // change, a new class gets a fresh model, and a repeat call only re-dresses the existing
        // one.
        if (null == this.go)
        {
            var path = DataManager.GetPlayerAvatarPath((PlayerClass)this.teamMember.cls);
            this.go = FormManager.DrawModel(this, m_tex_model, path, null, -1);            
            // Each slot index gets its own offscreen position: nIndex 0 gives (1000, -1000, 0) and
            // nIndex 2 gives (1000, -3000, 0).
            this.go.transform.localPosition = new Vector3(1000, -1000*(nIndex + 1), 0.0f);
            GameObject model = this.go.transform.GetChild(0).gameObject;
            m_FashionComponet = model.AddComponent<FashionComponet>();
            //add model effect
            if (modelEffect != null)
            {
                GameObject goEffect = GameObject.Instantiate(modelEffect) as GameObject;
                goEffect.transform.parent = this.go.transform;
                goEffect.transform.localPosition = new Vector3(0, -0.1f, -0.25f);
            }
        }
        this.m_tex_model.gameObject.SetActive(true);
        if (m_FashionComponet == null) return;
        m_FashionComponet.SetBody(this.heroCreateInfo.body, this.LoadFinishedBody, false);
        m_FashionComponet.SetHair(this.heroCreateInfo.hair, this.LoadFinished);
        // A member weapon of 0 falls back to the class template's weapon.
        m_FashionComponet.SetWeapon(this.teamMember.weapon == 0 ? this.heroCreateInfo.weapon : this.teamMember.weapon, FashionComponet.weaponpoint, this.LoadFinished);        
        m_FashionComponet.SetWeaponEffect(this.teamMember.weaponEffectId);
    }

    private void LoadFinishedBody(GameObject obj)
    {       
        if (obj != null)
        {
            // The body is moved to EffectLayer, then its idle clip starts, preferring ui_idle over
            // idle.
            UnityHelper.SetGameObjectLayer(obj, LayerMask.NameToLayer("EffectLayer"), false);
            var animator = obj.gameObject.GetComponentInChildren<Animation>();
            if (animator != null && animator.GetClip("ui_idle") != null)
            {
                animator.Play("ui_idle", PlayMode.StopAll);
            }
            else if (animator != null && animator.GetClip("idle") != null)
            {
                animator.Play("idle", PlayMode.StopAll);
            }
        }
    }


    /// <summary>
    /// Ignores obj and walks the whole model under go, so every part attached so far is put on
    /// EffectLayer and restarted on its idle clip.
    /// </summary>
    void LoadFinished(GameObject obj)
    {
        if (this.go != null)
        {
            UnityHelper.SetGameObjectLayer(this.go, LayerMask.NameToLayer("EffectLayer"), false);
            var animators = this.go.GetComponentsInChildren<Animation>();
            for (int i = 0; i < animators.Length; i++)
            {
                if (animators[i].GetClip("ui_idle") != null)
                {
                    animators[i].Play("ui_idle", PlayMode.StopAll);
                }
                else if (animators[i].GetClip("idle") != null)
                {
                    animators[i].Play("idle", PlayMode.StopAll);
                }
            }
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled slot no longer reacts to hero
        // changes.
        Hero.MyHero.onAttrDataChanged += this.myOnAtrDataChanged;
    }

    private void OnDisable()
    {
        // The model is destroyed on disable and oldClass cleared, so re-enabling forces a fresh
        // draw on the next reset.
        RemoveModel();
        oldClass = 0;
        Hero.MyHero.onAttrDataChanged -= this.myOnAtrDataChanged;
    }

    void RemoveModel()
    {
        if (go != null)
        {
            UnityEngine.Object.DestroyImmediate(go);
            go = null;
        }
        NGUITools.SetActive(this.m_tex_model.gameObject, false);
    }

    private void OnClickInvite()
    {
        // Under the student-quest target, the quest is shared with the player's master when one is
        // set (nonzero guid); any other target opens the invite form.
        if (MyTeamForm.Instance.m_teamTarget == TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
        {
            if (GameSession.Instance.m_masterHandler.m_selfInfo.masterguid != 0)
            {
                GameSession.Instance.m_QuestHandler.SendQuestShareTeam(GameSession.Instance.m_masterHandler.m_selfInfo.masterguid);
            }
        }
        else
        {
            InviteTeamForm form = (InviteTeamForm)MainUILayer.Instance.PushForm("InviteTeamForm");
        }
    }

    private void myOnAtrDataChanged(uint attrId)
    {
        if (this.heroCreateInfo == null)
        {
            return;
        }
        if (this.m_FashionComponet == null)
            return;
        // EQUIPMENT reapplies the template weapon and HAIR the template hair, while BODY reapplies
        // body, hair, weapon and effect in the same order as DrawPlayerModel.
        if ((PropertyDefine)attrId == PropertyDefine.EQUIPMENT)
        {
            this.m_FashionComponet.SetWeapon(this.heroCreateInfo.weapon, FashionComponet.weaponpoint, new FashionComponet.LoadFinishedCallback(this.LoadFinished));
        }
        else if ((PropertyDefine)attrId == PropertyDefine.HAIR)
        {
            this.m_FashionComponet.SetHair(this.heroCreateInfo.hair,this.LoadFinished);
        }
        else if ((PropertyDefine)attrId == PropertyDefine.BODY)
        {
            this.m_FashionComponet.SetBody(this.heroCreateInfo.body, this.LoadFinishedBody, false);
            this.m_FashionComponet.SetHair(this.heroCreateInfo.hair,this.LoadFinished);
            this.m_FashionComponet.SetWeapon(this.teamMember.weapon == 0 ? this.heroCreateInfo.weapon : this.teamMember.weapon, FashionComponet.weaponpoint, new FashionComponet.LoadFinishedCallback(this.LoadFinished));
            this.m_FashionComponet.SetWeaponEffect(this.teamMember.weaponEffectId);
        }
    }
}
