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
        // Raising Version.version discards the cached instance once and adds a fresh T on Main's
        // camera object; without a cached instance, the lookup below finds or adds T there.
        if (version != Version.version)
        {
            version = Version.version;
            UnityEngine.Object.Destroy(instance_);
            if (instance_ != null) instance_ = Main.Instance.camera.gameObject.AddComponent<T>();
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
