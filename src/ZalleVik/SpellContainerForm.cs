/*
 * This spell container form has tabs for the normal and the potential spell tables. While open, it
 * listens for hero attribute changes and marks itself dirty when money, cultivate level, life
 * times, VIP level or level changes. OnReset refreshes the currency labels and the spell red dot.
 */
using UnityEngine;
using ZalleVik;

namespace ZalleVik
{
    public class SpellContainerForm : TableForm
    {

        public UILabel lblGold;
        public UILabel lblSilver;
        public UILabel lblEnerge;
        

        public GameObject redTipSpell;

        public override FormType GetFormType()
        {
            return FormType.FORM_TYPE_SPELL_CONTAINER_FORM;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // This removes the handler added in OnOpen, so each open needs a matching close;
            // otherwise the handler is subscribed twice and fires twice.
            Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
        }


        protected override void OnReset()
        {
            RefreshCurrencyNum();
            redTipSpell.SetActive(SpellView.HaveActiveSpell());
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
        }

        void OnDestroy()
        {
        }

        void OnClickClose()
        {
            Form.SafeClose(FormType.FORM_TYPE_SPELL_CONTAINER_FORM);
        }

        public void OnClickSpell()
        {
            SetNextTable("SpellForm", true);
        }

        public void OnClickPotentialSpell()
        {
            SetNextTable("PotentialSpellForm", true);
        }
        //ui监听事件
        void myOnAtrDataChanged(uint attrId)
        {
            // Changes that arrive while the form is inactive in the hierarchy are dropped, not
            // queued.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (attrId == (uint)ValueTypes.eI32Money || attrId == (uint)ValueTypes.eCurCultivateLevel ||
                attrId == (uint)ValueTypes.eCurLifeTimes || attrId == (uint)ValueTypes.eVipLevel || attrId == (uint)ValueTypes.eLevel)
            {
                Dirty(true);
            }
        }

        protected override void OnMPEventHandler(MPEventArgs args)
        {
            if (gameObject.activeSelf == false)
            {
                return;
            }
            // Skill upgrades update only the red dot and do not trigger a full dirty refresh.
            if (args.Type == MPETypes.SKILL_UPGRADE)
            {
                //跟新 技能小红点
                redTipSpell.SetActive(SpellView.HaveActiveSpell());
            }
        }

        public static bool HaveActiveRedTip()
        {
            // Returns false whenever UnityHelper.CheckCanEnter rejects id 41, before SpellView is
            // asked.
            if(!UnityHelper.CheckCanEnter(41,false))
            {
                return false;
            }
            return SpellView.HaveActiveSpell();
        }
    }
}
