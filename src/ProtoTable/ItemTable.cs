namespace ProtoTable
{
    // Item type and sub type values of the item prototypes.
    public class ItemTable
    {
        public enum eType
        {
            OTHER = 11,
            ORNAMENT = 13,
            SKILLRUNE = 24,
            INCRUNE = 25,
        }

        public enum eSubType
        {
            GEM = 3,
            WING = (int)ItemPrototype._SUB_CLASS.SC_WING,
        }
    }
}
