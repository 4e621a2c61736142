public class HeroCreateInfo
{
}
