// Indexes of a creature's value array; the team (camp) is the same field as eUnit.CAMP.
public enum FieldCreature
{
    FIELD_I32_TEAM = 12,
}
