/*
 * Shows a spinning loading icon above the UI for a limited time, then hides it. Create builds the
 * panel on first use; later calls only re-show it and restart the timer. OnUpdate must be called
 * every frame, both to rotate the icon and to hide it once the deadline passes.
 */
using UnityEngine;

public class UIMomentLoad : LSingleton<UIMomentLoad>
{
    GameObject MomentLoadObj = null;
    Vector3 RotateFrom = new Vector3(0, 0, 1);
    /// <summary>
    /// Degrees per second about the z axis: 0.5 s of elapsed time turns the icon by -360 degrees.
    /// </summary>
    float RotateStep = -720f;
    float mDeleteTime = 5f;

    /// <summary>
    /// Absolute Time.time at which the icon hides, despite the name.
    /// </summary>
    float startTime = 0f;
    float lastDelatTime = 0;
	
    bool m_isShow = false;
    private CYDATO.FUISprite m_sp = null;
    private static string IconName = "Download/Loading_juhua_000";

    /// <summary>
    /// Hides the object rather than destroying it, so the next Create reuses the same object.
    /// </summary>
    public void DestoryUI()
    {
        if (MomentLoadObj != null)
        {
            MomentLoadObj.SetActive(false);
        }
        m_isShow = false;
    }
    public void Create(float deleteTime = 5f)
    {
        mDeleteTime = deleteTime;
        m_isShow = true;
        if (MomentLoadObj != null)
        {
            startTime = Time.time + mDeleteTime;
            lastDelatTime = Time.time;
            if (!MomentLoadObj.activeSelf)
                MomentLoadObj.SetActive(true);
        }
        else
        {
            MomentLoadObj = CYDATO.FUITool.GetAPanel(CYDATO.FUITool.PanelBase, "MomentLoadObj").gameObject;
            MomentLoadObj.transform.localPosition = new Vector3(0, 0, -2000);
            CYDATO.FUITool.AddCollider(MomentLoadObj).size = CYDATO.FUITool.GetScreenScal();
            m_sp = CYDATO.FUISprite.Create(MomentLoadObj, Main.AssetLoader.LoadLocalUI(IconName, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D, CYDATO.FUI.Pivot.Center, null);
            startTime = Time.time + mDeleteTime;
            lastDelatTime = Time.time;
           
        }
    }
   

    public void OnUpdate()
    {
        if(!m_isShow)
            return;
       if (startTime < Time.time)
       {
           DestoryUI();
           return;
       }
       else
       {
           if (m_sp != null && m_sp.transform != null)
           {
               m_sp.transform.Rotate(RotateFrom, RotateStep * (Time.time - lastDelatTime));
               lastDelatTime = Time.time;
           }
       }
    }
   
}
