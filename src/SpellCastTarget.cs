public class SpellCastTarget
{
}
