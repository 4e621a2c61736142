// Ghost-map kinds read from GhostGUID.GHOSTTYPE; the numbers of GhostGUID.GHOST_TYPE.
public enum GhostMapType
{
    GHOST_1V1 = (int)GhostGUID.GHOST_TYPE.GHOST_TYPE_PLAYER,
    GHOST_NORMAL = (int)GhostGUID.GHOST_TYPE.GHOST_TYPE_MAP,
    GHOST_SOLDIER = (int)GhostGUID.GHOST_TYPE.GHOST_TYPE_TEAM,
}
