// Message-box button layouts; Exchange is DataManager.ButtonPos.CancelRight, the cancel button moved to the right.
public enum MessageButtonPosType
{
    Exchange = (int)DataManager.ButtonPos.CancelRight,
}
