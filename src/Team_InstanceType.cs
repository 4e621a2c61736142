// Instance map types of the team hall; the team targets of TeamDef.TeamTargetType, with the two kinds that have no target after them.
public enum Team_InstanceType
{
    MajorEvent = 9,
    JehadTrial = 10,
    GreatRift = (int)TeamDef.TeamTargetType.TTT_GREAT_RIFT,
    RiftTrial = (int)TeamDef.TeamTargetType.TTT_RIFT_TRIAL,
    Blood = (int)TeamDef.TeamTargetType.TTT_BLOOD,
}
