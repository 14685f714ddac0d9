/*
 * A plain-class singleton that shows a waiting object and removes it after a timeout. Create
 * reactivates the held object and sets the expiry to the current time plus deleteTime. OnUpdate
 * destroys the object once that time has passed.
 */
using UnityEngine;

public class UIWaitting
{
    private GameObject MomentLoadObj;
    private static UIWaitting instance = null;
    public static UIWaitting Instance
    {
        get
        {
            if (instance == null)
                instance = new UIWaitting();
            return instance;
        }
    }

    const string IconName = "Download/Loading_juhua_000";
    Vector3 RotateFrom = new Vector3(0.0f, 0.0f, 1.0f);
    float RotateStep = -720;

    public void DestoryUI()
    {
        if (MomentLoadObj != null) {
            GameObject.DestroyImmediate(MomentLoadObj);
        }
    }
    float mDeleteTime = 5.0f;
    float startTime;
    float lastDelatTime;
    public void Create(float deleteTime = 5.0f)
    {        
        mDeleteTime = deleteTime;
        if (MomentLoadObj != null)
        {
            // startTime holds the expiry moment: at Time.time 12 with the default 5 it becomes 17.
            startTime = Time.time + mDeleteTime;
            lastDelatTime = Time.time;
            if (!MomentLoadObj.activeSelf)
            {
                MomentLoadObj.SetActive(true);
            }
        }
    }

    void OnUpdate(object obj, object arg, object n)
    {
        // Past the expiry, the object is destroyed immediately.
        if (startTime < Time.time)
        {
            DestoryUI();
            return;
        }
    }
}
