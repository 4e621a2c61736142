// Simple instance ids.
public enum SimpleInstanceData
{
    SIMPLE_INSTANCE_OUTCITY = 1,
}
