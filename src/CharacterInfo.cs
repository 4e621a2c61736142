/*
 * Holds the client-side records filled from network packets for account login, registration,
 * character summaries, server list entries and movement. Each decoder reads its fields from a
 * NetPacket in a fixed order, so that order must match the order the sender wrote them; moving or
 * dropping one read shifts every field after it. Some decoders read an optional tail: the login
 * reply and the server entry stop early on a non-success code or a zero id, and the movement
 * record reads speed only when a path is present. Character_Info and ServerItem derive from
 * UIItemData.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

/// <summary>
/// The encoder and decoder mirror each other: respCode comes first, and the three account fields
/// follow only when it equals Success, so any failure reply carries the code alone.
/// </summary>
public class GL_AccountLogin_Resp
    {
        public enum ReturnCode
        {
            Success = 0,            //登陆成功
            User_Not_Exit = 1,      //用户不存在
            Password_Error = 2,     //错误的登录次数超过5次
            New_Account = 3,        //新账户
            Regist_Failed = 4,      //玩家注册失败
            Same_Account = 5,       //用户名重复
            Require_Active_Code = 6,   //需要激活码才能进入游戏
            Active_Code_Error = 7,  //激活码错误
            Account_Closured = 8,   //账户被封
        }

        public uint respCode;
        public uint accountID;
		/// <summary>
		/// Not set in the constructor, so it stays at the int default of 0 until decoded.
		/// </summary>
		public int momey; // 绑定鸿宝石数量
        public int characterNum;

		public GL_AccountLogin_Resp(){
			respCode = 0;
			accountID = 0;
			characterNum = 0;
		}
        //encode
        public void StructToPacket(NetPacket packet)
        {
            packet.Write(respCode);
            if (respCode == (uint)ReturnCode.Success)
            {
                packet.Write(accountID);
				packet.Write(momey);
                packet.Write(characterNum);
            }
        }
        //decode
        public void PacketToStruct(NetPacket packet)
        {
            packet.Read(out respCode);
            // For any code other than Success, accountID, momey and characterNum are not read and
            // keep whatever they held before, such as the constructor's zeros.
            if (respCode == (uint)ReturnCode.Success)
            {
                packet.Read(out accountID);
				packet.Read(out momey);
                packet.Read(out characterNum);
            }
        }

    }

/// <summary>
/// One character's summary: the full record comes from the create packet, and the shorter update
/// packet refreshes its changing stats later.
/// </summary>
public class Character_Info : UIItemData
{
    public ulong guid;   //角色guid
    public uint acct; //帐户id
    public string name; //名称
    public uint cls;  //职业
    public byte gender; //性别
    public uint lastOnlineTime;  //上次在线时间
    public bool isOnline;   //是否在线
    public bool isRobot;    //是否机器人
    public uint weaponId;    //武器id
    public uint weaponEffectId;     //武器特效id
    public uint wingId;     //翅膀id
    public uint wingEffectId;   //翅膀特效id

    public byte lastLevel;  //玩家等级
    public byte lastPercHP;  //玩家百分比血值
    public byte lastPercPower;  //玩家百分比灵力值
    public uint lastFighting;   //战力值
    public uint teamId;
    public PlayerMoveState moveState;

    /// <summary>
    /// The percentage fields start at 100 rather than 0, while guid, name, cls, gender, acct and
    /// moveState keep their language defaults.
    /// </summary>
    public Character_Info()
    {
        teamId = 0;
        lastPercHP = 100;
        lastPercPower = 100;
        isOnline = false;
        lastFighting = 0;
        lastOnlineTime = 0;
        lastLevel = 0;
        weaponId = 0;
        weaponEffectId = 0;
    }
    //读取创建角色时的角色信息
    public void LoadFromCreatePacket(NetPacket pack)
    {
        pack.Read(out guid);    //角色guid
        pack.Read(out name);    //角色名
        pack.Read(out cls); //角色职业
        pack.Read(out gender); //角色性别
        pack.Read(out teamId);   //战队ID
        pack.Read(out lastOnlineTime);//角色最后下线时间
        pack.Read(out lastLevel);   //角色等级
        pack.Read(out lastPercHP);  //角色百分比体力
        pack.Read(out lastPercPower);//角色百分比灵力
        pack.Read(out lastFighting);//角色战斗力
        pack.Read(out isOnline); //是否在线
        pack.Read(out isRobot); //是否机器人
        pack.Read(out weaponId);//角色武器ID
        pack.Read(out weaponEffectId);//角色武器特效ID
        pack.Read(out wingId);  //角色羽翼ID
        pack.Read(out wingEffectId);//角色羽翼特效ID
    }

    //从服务端处理角色信息变更的数据
    public void LoadFromUpdatePacket(NetPacket pack)
    {
        pack.Read(out lastLevel);   //角色等级
        pack.Read(out lastPercHP);  //角色百分比体力
        pack.Read(out lastPercPower);//角色百分比灵力
        pack.Read(out lastFighting);//角色战斗力
        pack.Read(out isOnline); //是否在线
        pack.Read(out weaponId);//角色武器ID
        pack.Read(out weaponEffectId);//角色武器特效ID
        pack.Read(out wingId);  //角色羽翼ID
        pack.Read(out wingEffectId);//角色羽翼特效ID
    }
}

public class ServerItem : UIItemData
{
	public uint gsLogicId;		//逻辑服务器ID
	public uint gsPhyId;		//物理服务器ID
    public string gsName;            //服务器名称
    public string gsIp;              //服务器IP地址
	public ushort gsListenPort;		 //服务器侦听端口
    public uint gsStatus;           //服务器状态    
	public uint gsOpenTime;			//服务器开启时间
	public uint gsMaxPlayer;		//服务器最大上限
	public uint gsMaintenanceStart;	//服务器维护开始时间
	public uint gsMaintenanceEnd;	//服务器维护结束时间
    public uint serverbuildversion;//服务器编译版本 
	public uint configType;			//服务器标记
    public uint characterNum;        //角色数量
    public bool isLastOnline;        //上次登录
	public bool gsRecommand;			//服务器推荐

    public ServerItem() { }

    /// <summary>
    /// Copies all 15 fields from info, which is only read despite being passed by ref. The strings
    /// are shared as references.
    /// </summary>
    public ServerItem(ref ServerItem info)
    {
        this.gsLogicId = info.gsLogicId;
        this.gsPhyId = info.gsPhyId;
        this.serverbuildversion = info.serverbuildversion;
        this.gsRecommand = info.gsRecommand;
        this.gsMaxPlayer = info.gsMaxPlayer;
        this.gsName = info.gsName;
        this.gsIp = info.gsIp;
        this.gsListenPort = info.gsListenPort;
        this.gsOpenTime = info.gsOpenTime;
        this.gsMaintenanceStart = info.gsMaintenanceStart;
        this.gsMaintenanceEnd = info.gsMaintenanceEnd;
        this.characterNum = info.characterNum;
        this.isLastOnline = info.isLastOnline;
        this.gsStatus = info.gsStatus;
        this.configType = info.configType;
    }

    /// <summary>
    /// Empties the name and address and zeroes the status and time fields. gsLogicId, gsMaxPlayer,
    /// serverbuildversion and gsRecommand are left as they are.
    /// </summary>
    public void Clear()
    {
        gsName = string.Empty;
        gsIp = string.Empty;
        gsListenPort = 0;
		gsPhyId = 0;
        gsOpenTime = 0;
        gsMaintenanceStart = 0;
        gsMaintenanceEnd = 0;
        characterNum = 0;
        isLastOnline = false;
        gsStatus = 0;
        configType = 0;
    }

    public void PacketToStruct(NetPacket packet)
    {
		packet.Read(out gsLogicId);
        // A logic id of 0 ends the entry after one field: nothing more is consumed from the
        // packet, and the other fields keep their prior values.
        if(gsLogicId == 0)return;
		packet.Read(out gsPhyId);
        packet.Read(out gsName);            //服务器名称
        packet.Read(out gsIp);              //服务器IP地址
		packet.Read(out gsListenPort);		//服务器侦听端口
		packet.Read(out gsOpenTime);		//服务器开启时间
		packet.Read(out gsMaintenanceStart);//服务器维护开始时间
		packet.Read(out gsMaintenanceEnd);	//服务器维护结束时间
        packet.Read(out characterNum);      //角色数量
        packet.Read(out isLastOnline);      //上次登录
        packet.Read(out gsStatus);          //服务器状态
		packet.Read(out configType);		//服务器标记
		packet.Read(out serverbuildversion);//服务器编译版本
		packet.Read(out gsRecommand);		//服务器推荐
    }
}

/// <summary>
/// A value type whose _movePath holds a reference, so copies of one MoveInfo share the same list,
/// and clearing it through any copy empties it for all.
/// </summary>
public struct MoveInfo
{
	public ulong playerGuid;
	public Vector3 position;
	public float o;
	public float speed;
	
	public List<Vector3> _movePath;
	
	public void PacketToStruct(NetPacket pck)
	{
		// An existing list is cleared and refilled rather than replaced, so every holder of the
		// reference sees the new path.
		if(_movePath == null)
		{
			_movePath = new List<Vector3>();
		}
		else
		{
			_movePath.Clear();
		}
		
		pck.Read(out playerGuid);
		pck.Read(out position);
		pck.Read(out o);
		
		byte count;
		// The point count is one byte, so a path has at most 255 points; the byte loop counter
		// ends because it only has to reach count.
		pck.Read(out count);
		
		for(byte i = 0; i < count; i ++)
		{
			Vector3 item = default(Vector3);
			// Path points are read as three separate floats, while position above is read as a
			// Vector3 in one call.
			pck.Read(out item.x);
			pck.Read(out item.y);
			pck.Read(out item.z);
			_movePath.Add(item);
		}
		
		// Speed follows only a non-empty path; with a count of 0, speed keeps its previous value.
		if(count != 0)
		{
			pck.Read(out speed);			
		}
	}
}

public class AccountRegisterResp
    {
        public enum ReturnCode
        {
            Success = 0,                        //注册成功
            Account_Exit = 1,                    //账号存在
            eAccValidErr_AccEmpty = 2,          //账户不能为空
            eAccValidErr_AccLenLess = 3,        //账户名长度不够
            eAccValidErr_AccLenMore = 4,        //账户名长度过长
            eAccValidErr_AccChar = 5,           //账户名有非法字符
            eAccValidErr_PwdEmpty = 6,          //密码不能为空
            eAccValidErr_PwdLenLess = 7,        //密码输入长度不够
            eAccValidErr_PwdLenMore = 8,        //密码输入过长
            eAccValidErr_PwdChar = 9,           //密码有非法字符
            Account_Register_Failed = 10,       //注册失败
            DataBase_Error = 11,                //数据库错误
        }

        public ReturnCode RespCode;
        public uint AccountID;      //账户ID
        public AccountRegisterResp() { }

        public void PacketToStruct(NetPacket pck)
        {
            int code;
            // The code arrives as an int and is cast without checking, so a number outside the
            // enum gives an unnamed ReturnCode value. AccountID is read whatever the code, unlike
            // the login reply.
            pck.Read(out code);
            RespCode = (ReturnCode)code;
            pck.Read(out AccountID);
        }

    }
