// Sign-up state of the smash arena.
public enum SmashSign
{
    eNone = 0,
    eWait = 1,
    eCanIn = 2,
}
