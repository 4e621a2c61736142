using System.Collections.Generic;
using UnityEngine;

using ZalleVik;

public class AttrData:UIItemData
{
	public uint index;
	public uint id;
	public uint current;
	public uint next;
	public uint max;
}

public class SpellAttr:UIItemData
{
	public string name = string.Empty;
	public string des=string.Empty;
	public int level;

	public string icon=string.Empty;
	public string icon1=string.Empty;

	public uint id;
	public uint nextId;
	public bool isMain;
}

public class LstData:UIItemData
{
	/// <summary>
	/// Rows grouped under this entry's icon and name; starts empty, never null.
	/// </summary>
	public List<UIItemData> Data = new List<UIItemData>();
	public string icon;
	public string name;
}
