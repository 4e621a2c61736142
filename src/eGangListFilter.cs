// Which guilds a list request asks for. The reply carries the value back, and its callers test it
// as bits: 4 and 8 are the war declaration lists, 1 the guilds open to a declaration, 16 a search.
public enum eGangListFilter
{
    eTypeNoInGauntletAndGauntleted = 1,
    eTypeApply = 2,
    eTypeGauntAll = 4,
    eTypeGauntGange = 8,
    eTypeNone = 16,
}
