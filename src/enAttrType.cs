// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum enAttrType
{
    eatGold = 72,
    eatMoney = 73,
    eatBindMoney = 74,
    eatCreateTime = 71,
    eatVipLevel = 75,
    eatShopAddId = 76,
    eATTR_TYPE_SCRIPT_MAP = 77,
    eATT_MEDICINE = 5,
    eATT_BLOOD = 6,
    eATT_PKVALUE = 79,
    eATT_VIT = 80,
    eATT_SPR = 81,
    eATT_AP_PROB = 82,
    eATT_AP_HURT = 83,
}
