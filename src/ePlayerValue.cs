// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum ePlayerValue
{
    ePlayerValue_CurPKMode = 35,
}
