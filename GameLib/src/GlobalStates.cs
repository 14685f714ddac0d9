/*
 * Holds one static flag, IsDownloaded, shared by the whole process and starting as false.
 */
using UnityEngine;

public class GlobalStates
{

    public static bool IsDownloaded = false;
}
