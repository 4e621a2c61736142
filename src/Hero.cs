public partial class Hero : Player
{
    public static Hero MyHero;
}
