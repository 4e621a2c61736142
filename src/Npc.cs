public class Npc : Creature
{
}
