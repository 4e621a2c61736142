// Indexes of the hero's own value array (Hero.selfValueMaskObject); the same field has the same index in every field set.
public enum eEntityAttr
{
    bless_num = 67,
    bless_num_1 = 68,
    bless_num_2 = 69,
    bless_num_3 = 70,
}
