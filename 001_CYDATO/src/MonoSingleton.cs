using System;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>,new()
{
    public static T Instance
    {
        get
        {
            return GetInstance();
        }
    }

    public MonoSingleton()
    {        
    }

    private static int version = 0;
    public static T GetInstance()
    {
        // Raising Version.version discards the cached instance once, so a later lookup finds or
        // adds T on Main's camera object.
        if (version != Version.version)
        {
            version = Version.version;
            UnityEngine.Object.Destroy(instance_);
        }

        if (null == instance_)
        {
            instance_ = Main.Instance.camera.gameObject.GetComponent<T>();
            if (instance_ == null) instance_ = Main.Instance.camera.gameObject.AddComponent<T>();
        }
        return instance_;
    }

    private static T instance_ = null;
}
