/// <summary>
/// Trade result codes from 1600 to 1603, with Trade_Target_Trading implicitly taking 1601.
/// </summary>
public enum PlayerTradeError
{
    Trade_Target_Offline = 1600,
    
    Trade_Target_Trading,
    
    Trade_Successful = 1602,

    Trade_Failed
}
