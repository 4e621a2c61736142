public enum FeatureID
{
    AdventureLog = 0,
    Title = 1,
    PetMake = 2,
    CharacterStar = 3,
    QuestIndex = 4,
}
