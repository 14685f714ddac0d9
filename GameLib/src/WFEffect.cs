/*
 * Drives a fog mesh. On first access the MeshRenderer gets a new material built from the
 * "DrasaLia/Fog" shader, and a TexMove is attached to scroll it. SetProperties fills in the two
 * fog layers with their textures, tiling, emission, alpha, colour and scroll speeds. Every render
 * copies WFSystem.instance.texture0 into "_Mask".
 */
using UnityEngine;

public class WFEffect : MonoBehaviour
{
    WFSystem mFog;
    TexMove mTM;

    public TexMove TM
    {
        get {
            if (mTM == null)
                mTM = gameObject.AddComponent<TexMove>();
            return mTM;
        }
    }

    private MeshRenderer mMR;
    public MeshRenderer MR
    {
        get
        {
            // Each failure path disables the component. With no renderer the getter returns null;
            // with no shader it returns the renderer without the fog material.
            if (mMR == null)
            {
                mMR = GetComponent<MeshRenderer>();
                if (mMR == null)
                {
                    LUtil.LogWarning("world fog can not find meshRender", false);
                    enabled = false;
                }
                else
                {
                    var s = Shader.Find("DrasaLia/Fog");
                    if (s == null)
                    {
                        LUtil.LogWarning("can not find DrasaLia/Fog shader ", false);
                        this.enabled = false;
                    }
                    else
                    {
                        mMR.material=new Material(s);
                        TM.mat=mMR.material;
                    }
                }
            }
            return mMR;
        }
    }

    /// <summary>
    /// 设置材质
    /// </summary>
    /// <param name="fog0">雾层</param>
    /// <param name="fog1">雾层</param>
    /// <param name="emi">放射系数</param>
    /// <param name="alp">透明系数</param>
    /// <param name="cl">颜色</param>
    /// <param name="spd0">雾速度</param>
    /// <param name="spd1">雾速度</param>
    public void SetProperties(Texture fog0, Texture fog1, float emi, float alp, Color cl,Vector2 spd0,Vector2 spd1)
    {
        if (MR == null)
        {
            enabled = false;
        }
        else
        {
            MR.material.SetTexture("_Fog0", fog0);
            MR.material.SetTextureScale("_Fog0", new Vector2(15,15));
            MR.material.SetTexture("_Fog1", fog1);
            MR.material.SetTextureScale("_Fog1", new Vector2(10, 10));
            MR.material.SetFloat("_Emission", emi);
            MR.material.SetFloat("_Alpha", alp);
            MR.material.SetColor("_Color", cl);
            TM.TexSpeeds.Clear();
            // TexMove appends the index to this name, so the two speeds drive "_Fog0" and "_Fog1"
            // in the order they are added.
            TM.texStartName = "_Fog";
            TM.TexSpeeds.Add(spd0);
            TM.TexSpeeds.Add(spd1);
        }
    }

    void OnRenderObject()
    {
        // The fog system instance is looked up once and then kept.
        if (mFog == null)
            mFog = WFSystem.instance;
        MR.material.SetTexture("_Mask", mFog.texture0);
    }
}
