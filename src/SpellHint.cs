/*
 * Shows the targeting hint for a spell. ShowHint parses the prototype's hintsfx and hintbgsfx
 * strings and replaces the last hint effects through EffectManager. It also records the hint type,
 * range, offset, rotation and angle. Both effect handles persist between calls so that each call
 * can remove what the previous one started.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SpellHint
{
    // 技能HINT提示类型
    public enum SPELL_HINT_TYPE
    {
        SHT_DIRECTION = 0,      //设置方向
        SHT_POSITION = 1        //设置位置
    }
    public bool m_bNowInHint = false;
    public SPELL_HINT_TYPE m_HintType;
    public float m_HintRange;               // 范围，除以100为实际米数
    public Vector3 m_HintOffset = Vector3.zero;
    public Quaternion m_HintQuaternion = Quaternion.identity;
    public long m_HintBGHandle = -1;
    public long m_HintHandle = -1;
    /// <summary>
    /// Set from the optional fifth part of hintsfx, and 90 when that part is absent.
    /// </summary>
    public uint m_HintAngel = 90;

    public void ShowHint(SpellPrototype spellProto, PlayerController playerController, Vector3 offset, Quaternion q)
    {
        // hintsfx is '|'-separated: prefab name, then x, y and z scale, then an optional angle.
        // With fewer than four parts nothing changes; for example, "ring|1|1|1" plays at scale
        // (1,1,1) with angle 90.
        if (spellProto.hintsfx.Length > 0)
        {
            string[] hintSfxPrefab = spellProto.hintsfx.Split('|');
            if (hintSfxPrefab.Length >= 4)
            {
                uint angel = 90;
                // uint.Parse and the float.Parse calls below throw FormatException on non-numeric
                // text, unlike the TryParse calls used by the table loaders.
                if (hintSfxPrefab.Length >= 5)
                    angel = uint.Parse(hintSfxPrefab[4]);
                // 播放特效
                EffectManager.Instance.RemoveEffect(m_HintHandle);

                // 获取特效缩放比例
                Vector3 scale = new Vector3(float.Parse(hintSfxPrefab[1], CultureInfo.InvariantCulture), float.Parse(hintSfxPrefab[2], CultureInfo.InvariantCulture), float.Parse(hintSfxPrefab[3], CultureInfo.InvariantCulture));

                m_HintHandle = EffectManager.Instance.PlayEffect(playerController, hintSfxPrefab[0], playerController.gameObject, false,
                                                                 playerController.gameObject.transform.position, Quaternion.identity, scale,
                                                                 false, playerController.LoadHintSFXComplete);

                m_HintType = (SPELL_HINT_TYPE)spellProto.hinttype;
                // Converts table units to metres; for example, 350 becomes 3.5.
                m_HintRange = (float)(spellProto.hintrange) / 100.0f;
                m_HintOffset = Vector3.zero;
                // Only position hints keep the caller's offset; direction hints reset it to zero.
                if (m_HintType == SPELL_HINT_TYPE.SHT_POSITION)
                    m_HintOffset = offset;
                m_HintQuaternion = q;
                m_HintAngel = angel;

                // The background effect is replaced only when hintbgsfx has at least four parts.
                // Otherwise m_HintBGHandle keeps its handle from an earlier call.
                if (spellProto.hintbgsfx.Length > 0)
                {
                    string[] hintBgSfxPrefab = spellProto.hintbgsfx.Split('|');
                    if (hintBgSfxPrefab.Length >= 4)
                    {
                        // 获取特效缩放比例
                        Vector3 bgScale = new Vector3(float.Parse(hintBgSfxPrefab[1], CultureInfo.InvariantCulture), float.Parse(hintBgSfxPrefab[2], CultureInfo.InvariantCulture), float.Parse(hintBgSfxPrefab[3], CultureInfo.InvariantCulture));

                        EffectManager.Instance.RemoveEffect(m_HintBGHandle);
                        m_HintBGHandle = EffectManager.Instance.PlayEffect(playerController, hintBgSfxPrefab[0], playerController.gameObject, false, 
                            playerController.gameObject.transform.position, Quaternion.identity, bgScale, false);
                    }
                }
            }
        }
    }
}
