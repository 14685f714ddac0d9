/*
 * Scrolls a material's texture offsets each render. For each entry in TexSpeeds, the property
 * named texStartName plus its index gets an offset of speed × Time.time wrapped to 0–1 with the
 * sign kept, so speed -0.5 at time 3 gives -0.5.
 */
using UnityEngine;
using System.Collections.Generic;

//贴图 uv 移动
public class TexMove : MonoBehaviour
{
    public Material mat;
    public string texStartName="_MainTex";
    public List<Vector2> TexSpeeds=new List<Vector2>();

    void OnRenderObject()
    {
        if(mat==null)
            return ;
        Vector2 tv;
        tv = new Vector2();
        Vector2 v;
        for (int i = 0,imax=TexSpeeds.Count; i < imax; ++i)
        {
            v = TexSpeeds[i];
            tv = new Vector2();
            if (v.x != 0.0f)
                tv.x = v.x < 0.0f ? -Mathf.Repeat(-v.x * Time.time, 1.0f) : Mathf.Repeat(v.x * Time.time, 1.0f);
            if (v.y != 0.0f)
                tv.y = v.y < 0.0f ? -Mathf.Repeat(-v.y * Time.time, 1.0f) : Mathf.Repeat(v.y * Time.time, 1.0f);
            mat.SetTextureOffset(texStartName + i.ToString(), tv);
        }
    }

    void OnGUI()
    {
        // Each click lowers Time.timeScale by 0.1 and logs the new value.
        if (GUI.Button(new Rect(10, 10, 50, 50), ""))
        {
            Time.timeScale -= 0.1f;
            Debug.Log("timescale , " + Time.timeScale);
        }

    }
}
