// Result codes of cultivation.
public enum CultivateResult
{
    CULTIVATE_RESULT_SUCCESS = 0,
    CULTIVATE_RESULT_FAILED = 1,
}
