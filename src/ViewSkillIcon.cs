using ZalleVik;
using ZalleVik.GamePlay;
using UnityEngine;


//技能图标
public class ViewSkillIcon : DirtyNode
{
}
