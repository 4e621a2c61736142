// String-table ids of the download messages; each member names its id.
public enum STRING_1_TYPE
{
    STRING_990484 = 990484,
    STRING_990485 = 990485,
    STRING_990486 = 990486,
    STRING_990487 = 990487,
    STRING_990528 = 990528,
}
