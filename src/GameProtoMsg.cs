// Character-creation results; the codes the server also sends as CharacterError, the rest follow that range (300 to 323).
public static class GameProtoMsg
{
    public const int CREATE_RESULT_SUCCESS = (int)CharacterError.CharCreateSuccess;
    public const int CREATE_RESULT_FAIL_EIXST = (int)CharacterError.CharNameAlreadyExist;
    public const int MAX_PLAYER_CHARACTER = (int)CharacterError.CharNumFull;
    public const int CREATE_RESULT_FAIL_INVALID = 324;
    public const int CREATE_RESULT_FAIL_SEX = 325;
    public const int CREATE_RESULT_FAIL_CONFIG = 326;
    public const int CREATE_RESULT_FAIL_FORBIDDEN_NAME = (int)CharacterError.CharNameIllegality;
    public const int CREATE_RESULT_FAIL_LENGTH = (int)CharacterError.CharNameTooLong;
}
