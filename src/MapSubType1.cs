// Map sub types of the buy-entry reply (CharacterHandler); the blood instance is 12, the number the reply handler tests.
public enum MapSubType1
{
    MapSubType1_Rift = 1,
    MapSubType1_Blood = 12,
}
