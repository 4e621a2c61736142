// Languages as DataManager.eLang holds them.
public static class Language
{
    public const DataManager.ELang ZH = DataManager.ELang.eLangZH;
}
