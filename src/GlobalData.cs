/*
 * Holds process-wide public static switches for frame rate, battery mode, quality, resource
 * loading, platform and editor mode, and any code may change them at run time.
 */
using UnityEngine;

public class GlobalData
{
    static public bool FORCE_FRAME_30 = false;
    static public bool FORCE_FRAME_60 = false;
    static public bool FORCE_LOWBAT_MODE = false;
    static public bool AUTO_QUALITY_MODE = true;
    static public bool ENABLE_RESOURCES_ONLY = false;
    
    static public bool FBXLOAD = false; 

    static public bool IOS_OR_ANDROID = false;

    static public bool EDITOR_MODE = true;

    static public bool ISPC_DLL = false;
}
