public class SpellSync
{
}
