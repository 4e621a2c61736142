/// <summary>
/// Payment platforms numbered from zero in declaration order, so reordering changes values.
/// </summary>
public enum PaymentServicePlatform
{
    MyGame,
    Diandian,
    NdStore,
    AppStore,
    TbStore,
    GooglePlay,
    MMBilling,
    CTEStore,
    KYStore,
    WpayStore,
    UniconStore,
    PPStore,
    MMSMSBilling,
    Wan37,
}
