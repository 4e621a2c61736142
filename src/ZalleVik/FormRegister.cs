/*
 * Builds two static lookup tables between FormType values and form name strings, one in each
 * direction, so code can turn a type into its name and a name back into its type. Register fills
 * both tables once; later calls return at once because the type map is no longer empty. Every pair
 * goes through RegisterForm, which adds it to both maps together, so each map mirrors the other.
 * Dictionary.Add throws on an existing key, so each type and each name may appear only once in the
 * list.
 */
using System.Collections.Generic;
// 注册表格
namespace ZalleVik{
	/// <summary>
	/// Has no instance state: both maps are static, so every caller shares the same tables.
	/// </summary>
	public class FormRegister
	{
		//正算法键
		public static Dictionary<FormType, string> mapFormNameType = new Dictionary<FormType, string>();
		//反算法值
		public static Dictionary<string, FormType> mapFormNameStr = new Dictionary<string, FormType>();
		/// <summary>
		/// Must run before any lookup; until then both maps are empty and every lookup fails.
		/// </summary>
		public static void Register ()
		{
			// Only the type map is checked, since RegisterForm fills both maps in the same call.
			if (mapFormNameType.Count > 0) 
			{
				return;
			}
			
			// Call order does not affect lookups, because both maps are hash tables. Order only
			// decides which entries are already stored if a repeated key throws partway through.
			RegisterForm (FormType.FORM_TYPE_MAINNAV, "MainNaviView");
            RegisterForm(FormType.FORM_TYPE_EXP_DETAIL, "ExpDetailForm");
			
			RegisterForm (FormType.FORM_TYPE_SELECTCHARACTER, "RoleSelector");
			
			// FormManager.LoadSceneFinished pushes this type alone onto the main stack on maps of
			// type 7.
			RegisterForm (FormType.FORM_TYPE_NEWMAINVIEW, "NewPlayerMainView");

			
			#region	角色相关界面
			
			//		服务器页面
			RegisterForm (FormType.FORM_TYPE_CURRENT_SERVER, "ServerLoginForm" );
			
			
			// Main Header ( Hp Bar )
			RegisterForm( FormType.FORM_TYPE_MAINVIEW, "MainView" );
			//		角色行为栏页面
			RegisterForm (FormType.FORM_TYPE_CASTBARFORM, "CastbarForm");
			
			//		装备页面
			RegisterForm (FormType.FORM_TYPE_EQUIP_ITEM_STREGNTH, "EquipStrengthForm");
			
			// The equipment entries from here on each need their own type and their own name,
			// because mapFormNameStr is keyed by the name string.
			RegisterForm (FormType.FORM_TYPE_EQUIP_ITEM_WASH, "EquipWashForm");
			
			RegisterForm (FormType.FORM_TYPE_EQUIP_ITEM_SOUL, "EquipSoulForm");
			
			RegisterForm (FormType.FORM_TYPE_EQUIP_ITEM_GEM, "EquipGemForm");
			
			
			RegisterForm (FormType.FORM_TYPE_CHARACTER_STAR_FORM, "CharacterStarForm");
			
			RegisterForm (FormType.FORM_TYPE_EQUIP_STAR_ACTIVE, "EquipStarActiveForm");
			
			//		分解装备项目页面
			RegisterForm (FormType.FORM_TYPE_EQUIP_RESOLVE, "EquipmentResolve");
			
			
			RegisterForm (FormType.FORM_TYPE_TradeMain, "TradeMainView");
			
			RegisterForm (FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT, "SystemAchievementView");
			
			RegisterForm (FormType.FORM_TYPE_SYSTEM_EQUIPE, "SystemEquipView");
			
			// CharacterBagForm and NewInventoryView (further down) are separate keys in both maps,
			// so each type resolves to its own name.
			RegisterForm (FormType.FORM_TYPE_CHARACTER_BAG, "CharacterBagForm");
			
			RegisterForm (FormType.FORM_TYPE_SPELL_CONTAINER_FORM, "SpellContainerForm");
			
			
			RegisterForm (FormType.FORM_TYPE_CHANGE_CLASS, "ChangeClassForm");
			
			RegisterForm (FormType.FORM_TYPE_SYSTEM_BLOODLINE, "SystemBloodLineView");
			
			
			RegisterForm (FormType.FORM_TYPE_MOUNT, "MountView");
			
			//创建角色
			RegisterForm (FormType.FORM_TYPE_CREATECHARATER, "RoleCreator");
			
			
			RegisterForm (FormType.FORM_TYPE_DAILYTIPMOZHU, "DailyQuestTipsMoZhu");
			
			
			//博拉神族奖励
			RegisterForm (FormType.FORM_TYPE_GANGREWARD, "GangBuildBossRewardForm");
			
			RegisterForm (FormType.FORM_TYPE_NEWSECRET, "NewSecretForm");
			
			
			RegisterForm (FormType.FORM_TYPE_TEAMINFOVIEW, "TeamInfoForm");
			
			
			
			RegisterForm (FormType.FORM_TYPE_NEW_MY_TEAM, "MyTeamForm");
			
			
			RegisterForm (FormType.FORM_TYPE_TEAM_APPLY, "ApplyTeamForm");
			
			//命运星盘，用于观看
			RegisterForm (FormType.FORM_TYPE_SPELL_FORM, "SpellForm");
			
			
			RegisterForm (FormType.FORM_TYPE_SYSTEM_GANG, "SystemGangView");
			
			
			RegisterForm (FormType.FORM_TYPE_SOCIAL, "SocialForm");
			
			
			RegisterForm (FormType.FORM_TYPE_NEW_PAY, "NewPayForm");
			
			
			RegisterForm (FormType.FORM_TYPE_PVPVIEW, "SystemArenaView");

            // Two arena-related types map to different names, so a reverse lookup by name returns
            // exactly one of them.
            RegisterForm(FormType.FORM_TYPE_ARENA, "AsyncArenaForm");

            RegisterForm(FormType.FORM_TYPE_DUNGEONVIEW, "InstanceSecView");

		    RegisterForm (FormType.FORM_TYPE_DAILY_QUEST, "DailyActiveQuestView");
			
			RegisterForm (FormType.FORM_TYPE_CAME_CALENDAR, "GameCalendarView");
			
			RegisterForm (FormType.FORM_TYPE_CALL_NOTE, "CallNoteView");
			// Entries can share a line group or stand alone; the layout has no effect on the
			// tables.
			RegisterForm (FormType.FORM_TYPE_FIGHT_AREA, "FightAreaView");
			//切换摄影界面
			RegisterForm (FormType.FORM_TYPE_CAMERA_SELECT, "CameraViewSelect");
			RegisterForm (FormType.FORM_TYPE_NEW_TEAM_HALL, "TeamHallForm");
			RegisterForm (FormType.FORM_TYPE_BAG_FORM, "NewInventoryView");
			RegisterForm (FormType.FORM_TYPE_SPEAK_TIP,"SpeakTipView");
			RegisterForm (FormType.FORM_TYPE_NEWDESIGNATION,"NewDesignationView");
			RegisterForm (FormType.FORM_TYPE_NEWACHIEVEMENT,"NewAchievementView");
			//新添加Master界面
			RegisterForm (FormType.FORM_TYPE_MASTER, "MasterForm");
			RegisterForm (FormType.FORM_TYPE_VIP,"SystemVipForm");
			RegisterForm (FormType.FORM_TYPE_ITEM_EXCHANGE,"ItemExchangeForm");
			RegisterForm (FormType.FORM_TYPE_HELP_STRENGTH, "HelpStrengthForm");
			RegisterForm (FormType.FORM_TYPE_GANG_TERRITORY_FIGHT, "TerritoryFightForm");
			RegisterForm (FormType.FORM_TYPE_ALL_QUEST, "SystemQuestView");
			
			RegisterForm (FormType.FORM_TYPE_RANK, "RankingView");
			
			
			RegisterForm (FormType.FORM_TYPE_NEW_QUESTION_FORM, "NewQuestionForm");
			
			
			
			RegisterForm (FormType.FORM_TYPE_BENEFIT, "BenefitView");
			
			RegisterForm (FormType.FORM_TYPE_CHARGE_TIP, "ChargeTip");
			RegisterForm (FormType.FORM_TYPE_BIAOJU_REWARD, "BiaoJuReward");
			
			
			RegisterForm (FormType.FORM_TYPE_WEEKLY_QUEST, "WeeklyRewardQuest");
			
			RegisterForm (FormType.FORM_TYPE_BIAOJU, "BiaoJu");
			
			// The guild-building entries below all use distinct type values and names, as both Add
			// calls require.
			RegisterForm (FormType.FORM_TYPE_LEGINON_TECH, "GangBuildTechForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_BUILD_CHARIOT, "GangBuildChariotForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_BANK_ALL_SYS, "GangBuildBagForm");
			
			RegisterForm (FormType.FORM_TYPE_GANGUPDATE, "GangBuildMainForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_QUEST, "GangBuildQuestForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_SHOP, "GangBuildShopForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_INSTANCE, "GangBuildBossForm");
			
			RegisterForm (FormType.FORM_TYPE_GANG_CONTRIBUTE, "GangBuildDineForm");
			
			RegisterForm (FormType.FORM_TYPE_TERR_TAX, "TerritoryTaxForm");
			
			RegisterForm (FormType.FORM_TYPE_LEGIONLEAGUE, "SystemLegionLeagueView");
			
			RegisterForm (FormType.FORM_TYPE_NPCDAILG, "NpcView");
			
			RegisterForm (FormType.FORM_TYPE_NPCCHAT, "NpcChatForm");
			
			RegisterForm (FormType.FORM_TYPE_NPC_SEC_MAP, "NpcSecMapView");
			RegisterForm (FormType.FORM_TYPE_FREIGHT_VIEW, "FreightView");
			
			RegisterForm (FormType.FORM_TYPE_SMASH, "BigSmashView");
			
			RegisterForm (FormType.FORM_TYPE_SHOP, "ShopView");
			
			RegisterForm (FormType.FORM_TYPE_CHAT, "ChatForm");

			// Any name added here is a plain string key, so reverse lookup is case-sensitive and
			// must match exactly.
			RegisterForm (FormType.FORM_TYPE_LEVEL_INSTANCE,"LevelInstanceView");
            RegisterForm(FormType.FORM_TYPE_NEWEXP, "NewExpInsView");
            RegisterForm(FormType.FORM_TYPE_JIHAD, "JihadView");
			
			RegisterForm (FormType.FORM_TYPE_MINICHAT_SETTING, "MiniChatSetForm");
			
			//首冲的页面
			RegisterForm (FormType.FORM_TYPE_FIRSTCHARGEFORM, "FirstChargeForm");
			
			RegisterForm (FormType.FORM_TYPE_PAY_SHOP, "PayShopView");
			
			RegisterForm (FormType.FORM_TYPE_SHOP_PVP_VIEW, "ShopGemView");
			
			RegisterForm (FormType.FORM_TYPE_NEW_ACTIVITY, "NewActivityForm");
			
			RegisterForm (FormType.FORM_TYPE_COMMANDER, "GangCommanderView");
			
			RegisterForm (FormType.FORM_TYPE_BIAOJU_TIP, "BiaoJuTips");
			
			RegisterForm (FormType.FORM_TYPE_WORLDMAP, "WorldMap");
			
			RegisterForm (FormType.FORM_TYPE_BloodMemView, "BloodMemView");
			
			RegisterForm (FormType.FORM_TYPE_SIMPLE_BUY_VIEW, "SimpleBuyView");
			
			RegisterForm (FormType.FORM_TYPE_BUY, "BuyWnd");
			
			RegisterForm (FormType.FORM_TYPE_FINISH_QUEST_INS, "FinishQuestInsForm");
			
			RegisterForm (FormType.FORM_TYPE_SYSTEM_INVENTORY, "SystemInventoryView");
			
			//游戏设置界面
			RegisterForm (FormType.FORM_TYPE_GAME_SETTING, "CharacterSettingForm");
			
			
			//加载界面
			RegisterForm (FormType.FORM_TYPE_LOADING, "LoadingForm");
			
			//大喇叭滚动提示
			RegisterForm (FormType.FORM_TYPE_SCROLLTEXT, "ScrollingNewsForm");
			
			//答题界面
			RegisterForm (FormType.FORM_TYPE_ANSWER, "AnwserView");
			
			//拼图界面
			RegisterForm (FormType.FORM_TYPE_FillPICTURE, "FillPicView");
			
			RegisterForm (FormType.FORM_TYPE_Achieve, "AchievementTipView");
			
			RegisterForm (FormType.FORM_TYPE_FUNCTIONUNLOCKSHOW, "FunctionUnlockShowForm");
			
			// FormManager.Create loads this name from built-in resources as "Game/ResUpdateForm"
			// rather than through GetGui.
			RegisterForm (FormType.FORM_TYPE_RES_UPDATE, "ResUpdateForm");
			
			
			RegisterForm (FormType.FORM_TYPE_CreateFightView, "BloodResultView");
			
			RegisterForm (FormType.FORM_TYPE_LEVELUP_FORM, "LevelUpForm");
			
			RegisterForm (FormType.FORM_TYPE_LOGIN_PENDING, "LoginPendingForm");
			
			RegisterForm (FormType.FORM_TYPE_EVALUATE, "EvaluateForm");
			RegisterForm (FormType.FORM_TYPE_CHARACTER_VIDEO, "CharacterVideoForm");
			
			
			//加入领土战的界面
			RegisterForm (FormType.FORM_TYPE_TerritoryJoinView, "TerritoryJoinView");
			RegisterForm (FormType.FORM_TYPE_TerritoryFightInfoView, "TerritoryFightInfoView");
			
			RegisterForm (FormType.FORM_TYPE_NEWEQUIPVIEW, "NewEquipView");
			RegisterForm (FormType.FORM_TYPE_BatchUseForm,"BatchUseForm");
			RegisterForm (FormType.FORM_TYPE_ACTIVITY, "LevelBenifitView");
			RegisterForm (FormType.FORM_TYPE_ActivityUseForm, "ActivityUseForm");
			// SplashForm also goes through the built-in branch of FormManager.Create, as
			// "Game/SplashForm".
			RegisterForm (FormType.FORM_TYPE_SPLASH, "SplashForm");
			// AnimalViewForm and AnimalView are different strings mapped to different types, so
			// reverse lookup keeps them apart.
			RegisterForm (FormType.FORM_TYPE_ANIMALVIEW, "AnimalViewForm");
			RegisterForm (FormType.FORM_TYPE_ANIMAL, "AnimalView");
			RegisterForm (FormType.FORM_TYPE_PetHatchBagView, "PetHatchBagView");
			RegisterForm (FormType.FOEM_TYPE_UPGRADE_AWARD_FORM, "UpgradeAwardForm");
			RegisterForm (FormType.FOEM_TYPE_PAY_RANK_VIEW, "PayRankView");
            // Adding a form means adding a FormType member and one more RegisterForm call in this
            // method.
            RegisterForm(FormType.FORM_TYPE_CHANGE_NAME, "ChangeNameView");
		}
		
		/// <summary>
		/// The type is stored before the name, so a repeated name throws only after its type entry
		/// is already in mapFormNameType. Each name must therefore be new.
		/// </summary>
		public static void RegisterForm (FormType formType, string formName)
		{
			mapFormNameType.Add (formType, formName);
			mapFormNameStr.Add (formName, formType);
		}
		#endregion
	}
}
