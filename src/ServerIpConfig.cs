/*
 * Static server address settings, defaulting to port 7000 on loopback.
 */
using UnityEngine;

public class ServerIpConfig
{
    public static bool useExternalServer= false;
    public static string ServerIp = "127.0.0.1";
    public static int ServerPort = 7000;
    public static string External_Server_IP = string.Empty;


}
