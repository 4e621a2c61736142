public class stInvestmentDef
{
}
