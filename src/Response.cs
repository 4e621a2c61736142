/// <summary>
/// Callback signature that receives a MessageBox and returns nothing.
/// </summary>
public delegate void Response(MessageBox messgaeBox);
