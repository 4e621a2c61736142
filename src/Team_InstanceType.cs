// The instance map types of the team hall's goal list (map_instance_attr mapType), as TeamHallForm.ReadyData
// names them; the list also takes each one as the goal's team target.
public enum Team_InstanceType
{
    MajorEvent = 33,
    JehadTrial = 24,
    GreatRift = 37,
    RiftTrial = 39,
    Blood = 38,
}
