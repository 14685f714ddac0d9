/*
 * Loads plugin assemblies from raw bytes read off disk, creates plugin objects from them and
 * starts them. LoadAndRunPlugin starts the _LoadAndRunPlugin coroutine on StartGame.Instance. The
 * coroutine reads and loads the dll through AssemblyLoad unless it is already cached, then finds
 * the type, creates it through CreateAndAddPlugin and calls Start(flag). The coroutine never
 * yields a value, so all of it runs in its first step. Both caches are static and last for the
 * whole process.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Utility;

public static class GamePluginManager
{

    /// <summary>
    /// Keyed by "dll:type", so later calls for the same pair restart the existing instance instead
    /// of creating a new one.
    /// </summary>
    private static Dictionary<string, IGamePlugin> _loaded_plugins = new Dictionary<string, IGamePlugin>();

    // 主动加载的dll存储在 _loaded_assemblys
    private static Dictionary<string, Assembly> _loaded_assemblys = new Dictionary<string, Assembly>();

    /// <summary>
    /// Needs a constructor that Activator.CreateInstance can call with no arguments; if creation or
    /// the cast fails, the exception message is logged and nothing is recorded.
    /// </summary>
    private static IGamePlugin CreateAndAddPlugin(string name, System.Type type)
    {
        IGamePlugin plugin = null;
        string err_msg = null;
        try
        {
            plugin = (IGamePlugin)System.Activator.CreateInstance(type);
        }
        catch (System.Exception e)
        {
            err_msg = e.Message;
        }

        if (plugin == null)
        {
            Debug.LogError("plugin is null!!" + name + "," + type.FullName + "," + err_msg);
            return null;
        }
        _loaded_plugins.Add(name, plugin);
        return plugin;
    }


    public static void LoadAndRunPlugin(string dll_name, string plugin_name, int flag = 0)
    {
        StartGame.Instance.StartCoroutine(_LoadAndRunPlugin(dll_name, plugin_name, true, flag));
    }

    public static IEnumerator _LoadAndRunPlugin(string dll_name, string plugin_name, bool isRun = false, int flag = 0)
    {
        string plugin_full_name = dll_name + ":" + plugin_name;
        Assembly asm = null;
        // Once a dll name is cached, its file is never read again.
        if (!_loaded_assemblys.TryGetValue(dll_name, out asm))
        {
            byte[] bytes = null;
            string dllPath = StartGame.Instance.dllPath + dll_name;
            Debug.Log("_LoadAndRunPlugin" + dllPath);
            bytes = File.ReadAllBytes(dllPath);
            asm = AssemblyLoad(dll_name, bytes);
        }
        // With isRun false the call only preloads the assembly.
        if (!isRun)
        {
            yield break;
        }
        IGamePlugin plugin = null;
        if (!_loaded_plugins.TryGetValue(plugin_full_name, out plugin))
        {
            System.Type type = asm.GetType(plugin_name);
            if (type == null)
            {
                Debug.LogError("dll " + dll_name + " cant find type " + plugin_name);
                yield break;
            }
            plugin = CreateAndAddPlugin(plugin_full_name, type);
            if (plugin == null)
            {
                yield break;
            }
        }
        Debug.Log("start plugin, full_name: " + plugin_full_name);
        // A cached plugin has Start called again with the new flag on every call.
        plugin.Start(flag);
    }

    public static Assembly AssemblyLoad(string dll_name, byte[] bytes)
    {
        Assembly asm = null;
        try
        {
            asm = Assembly.Load(bytes);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        // The result is cached under dll_name whether or not Assembly.Load succeeded.
        _loaded_assemblys.Add(dll_name, asm);

        return asm;
    }
}
