public enum eGangListFilter
{
    eTypeGauntAll = 0,
    eTypeNoInGauntletAndGauntleted = 1,
    eTypeNone = 2,
    eTypeApply = 3,
    eTypeGauntGange = 4,
}
