/*
 * Debug overlay that samples memory figures once per second and draws them on screen. Start
 * schedules show after one second and then every second. Show converts process private memory, GC
 * heap and Profiler totals into strings, and OnGUI draws these strings every frame. The native
 * free/used memory queries are exposed as doubles for callers.
 */
using System;
using System.Runtime.InteropServices;
using CYDATO;
using UnityEngine;

public class DetectLeaks : MonoBehaviour
{
    FUILabel t;

    GUIStyle style = new GUIStyle();
    string strMemory = "0";
    string strgc = "";
    string strUsedHeapSize;
    string strTotalReservedMemory;
    string strTotalAllocatedMemory;
    string strgraphicsMemorySize;


    /// <summary>
    /// "__Internal" binds to natively linked code, so these calls only resolve where that native
    /// code is present in the build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern Int64 GetFreeMemory();

    [DllImport("__Internal")]
    private static extern Int64 GetUsedMemory();

    void Start()
    {
        // Scheduled by method name, so renaming show silently stops the sampling.
        InvokeRepeating("show", 1, 1);
        style.fontSize = 25;
        style.normal.textColor = Color.white;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 200, 500, 100), "PrivateMemory: " + strMemory + "kb", style);
        GUI.Label(new Rect(0, 220, 500, 100), "gcmemory: " + strgc + "kb", style);
        GUI.Label(new Rect(0, 280, 500, 100), "usedHeapSize: " + strUsedHeapSize, style);
        GUI.Label(new Rect(0, 300, 500, 100), "TotalReservedMemory: " + strTotalReservedMemory, style);
        GUI.Label(new Rect(0, 320, 500, 100), "TotalAllocatedMemory: " + strTotalAllocatedMemory, style);
        // Graphics memory is read on every frame rather than from strgraphicsMemorySize, and has
        // no unit suffix.
        GUI.Label(new Rect(0, 340, 500, 100), "graphicsMemorySize: " + SystemInfo.graphicsMemorySize.ToString(), style);

    }

    public void show()
    {
        System.Diagnostics.Process myproc = System.Diagnostics.Process.GetCurrentProcess();
        long nowMemory = myproc.PrivateMemorySize64;
        strMemory = Memory2Str(nowMemory);
        long gcMemory = GC.GetTotalMemory(false);
        strgc = Memory2Str(gcMemory);

        strUsedHeapSize = Memory2Str(Profiler.usedHeapSize);
        strTotalReservedMemory = Memory2Str(Profiler.GetTotalReservedMemory());
        strTotalAllocatedMemory = Memory2Str(Profiler.GetTotalAllocatedMemory());

        strgraphicsMemorySize = SystemInfo.graphicsMemorySize.ToString();

    }

    /// <summary>
    /// Splits a byte count into MB, KB and bytes by repeated division by 1024, giving "MB,KB.B"
    /// with higher zero parts omitted. The remainder is not zero-padded. For example, 1049600 bytes
    /// gives remainder 0, quot 1 and integer 1, so "1,1.0".
    /// </summary>
    string Memory2Str(long memory)
    {
        string strMemory;
        int remainder = (int)(memory % 1024);
        memory /= 1024;
        int quot = (int)(memory % 1024);
        int integer = (int)(memory / 1024);
        if (integer != 0)
        {
            strMemory = integer.ToString() + "," + quot + "." + remainder;
        }
        else if (quot != 0)
        {
            strMemory = quot.ToString() + "." + remainder;
        }
        else
        {
            strMemory = "0." + remainder;
        }
        return strMemory;
    }

    public double PluginGetFreeMemory()
    {
        return GetFreeMemory();
    }

    public double PluginGetUsedMemory()
    {
        return GetUsedMemory();
    }
}
