public class ActivationCodeHandler
{
}
