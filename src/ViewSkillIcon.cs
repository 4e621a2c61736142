using ZalleVik;
using UnityEngine;


//技能图标
public class ViewSkillIcon : DirtyNode
{
}
