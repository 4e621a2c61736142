// Indexes of the hero's own value array (Hero.selfValueMaskObject); the same field has the same index in every field set.
public static class BABEL_FIELDS
{
    public const uint BABEL_FINISH_INDEX = 66;
}
