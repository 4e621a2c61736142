// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum EPropId
{
    ClassId = 108,
    ClassCoinLv = 109,
    ClassBooksLv = 110,
}
