/// <summary>
/// Feature identifiers; each member carries its own explicit, non-sequential number.
/// </summary>
public enum FeatureID
{
    AdventureLog = 42,
    Title = 145,
    PetMake = 2,
    CharacterStar = 117,
    QuestIndex = 4,
}
