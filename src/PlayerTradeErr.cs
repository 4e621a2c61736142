/// <summary>
/// Trade failure statuses with explicit values 0 to 3.
/// </summary>
public enum PlayerTradeErr
{
    Status_OppoBusy = 0,
    Status_OppoOffline = 1,
    Status_OppoRefuse = 2,
    Status_OppoCancel = 3,
}
