// Requests the voice handler sends to the voice server.
public enum ServerOP
{
    CREATE_ROOM = 0,
    DELETE_ROOM = 1,
}
