// Teleport states as PlayerController.TeleportState holds them; ready is the state with no teleport under way.
public static class TeleportStateType
{
    public const PlayerController.ETeleportState TST_Ready = PlayerController.ETeleportState.Teleport_None;
}
