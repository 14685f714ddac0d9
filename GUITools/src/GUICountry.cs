/*
 * Shows a single country picker on its own camera and layer, laid out in 1280×720 design units
 * through UIContext. It is a titled panel with MaxCount rows, and a check mark sits on the row
 * saved under the "country" PlayerPrefs key. Create builds everything and records each row's
 * clickable world-space rectangle in buttonPress, then attaches a GUICountry component. That
 * component's Update tests mouse releases against those rectangles. A hit saves the row index to
 * PlayerPrefs and tears the whole picker down through Destroy.
 */
using GUITools;
using UnityEngine;
using System.Collections.Generic;

public class GUICountry : MonoBehaviour {
    const string backIconName = "DownLoad/System_tipsTY_000";
    const string buttIcononName = "DownLoad/landing_cj_004";
    const string buttSel = "DownLoad/System_tipsS_017";
    static GameObject Root = null;
    static Camera m_camera = null;
    static UIContext uicontext_ = null;
    /// <summary>
    /// Keys are world-space rectangles packed as (x, y, width, height) and tested that way by
    /// Update; values are row indices.
    /// </summary>
    private static Dictionary<Vector4, int> buttonPress = new Dictionary<Vector4, int>();

    public static int MaxCount = 4;
    public static int ConnectCount = 0;
    public static void Create()
    {
        if (Root != null)
        {
            return; //这个本身函数也不可能会创建多个
        }
        
        Root = new GameObject("GUICountry");
        uicontext_ = UIContext.Create(LayerMask.NameToLayer("Load"));
        m_camera = uicontext_.CreateGUICamera("UICamera", Root.transform);
        m_camera.orthographic = true;

        
        // X = (1280 - 400) / 2 = 440 centres the 400-wide panel on the 1280-wide design screen.
        // The 140/100 border set below keeps those edge pixels from stretching.
        GUITextureParams backTexParams = new GUITextureParams
        {
            Name = "backIconName",
            Parent = Root.transform,
            ResourcePath = backIconName,
            DepthZ = 2,
            X = (float)(1280 - 400) / 2f,
            Y = 160,
            Width = 400,
            Height = 500,
        };
        GUITexture logoTex = uicontext_.CreateGUITexture(backTexParams);
        logoTex.border = new RectOffset(140, 140, 100, 100);


        LitJson.JsonData jd = StartGame.StrChinese;
        GUITextParams textParm = new GUITextParams
        {
            Name = "FullText",
            Parent = Root.transform,
            FontSize = 28,
            TextContent = jd["countryselect"].ToString(),
            DepthZ = 4,
            Anchor = TextAnchor.MiddleCenter,
            X = 1280 * 0.5f,
            Y = 550,
            
        };
        uicontext_.CreateGUIText(textParm);


        // Each row sits 80 design units below the previous one: row i's button is at Y = 440 -
        // 80i, its label at 475 - 80i and its check mark at 450 - 80i.
        for (int i = 0; i < MaxCount; i++)
        {
            // With no saved choice, no row gets the check mark.
            if (PlayerPrefs.HasKey("country") && PlayerPrefs.GetInt("country") == i)
            {
                
                GUITextureParams selTexParams = new GUITextureParams
                {
                    Name = "sel",
                    Parent = Root.transform,
                    ResourcePath = buttSel,
                    DepthZ = 4,
                    X = 754,
                    Y = 450-80*i,
                    Width = 45,
                    Height = 45,
                };
                uicontext_.CreateGUITexture(selTexParams);
            }
            GUITextureParams gameBackTexParams = new GUITextureParams
            {
                Name = "backIconName",
                Parent = Root.transform,
                ResourcePath = buttIcononName,
                DepthZ = 3,
                X = (float)(1280 - 360) / 2f,
                Y = 440 - 80 * i,
                Width = 360,
                Height = 70,
            };
            uicontext_.CreateGUITexture(gameBackTexParams);
            // Row labels come from the string table keys country0 up to country(MaxCount-1).
            textParm = new GUITextParams
            {
                Name = "FullText",
                Parent = Root.transform,
                FontSize = 23,
                TextContent = jd["country"+i].ToString(),
                DepthZ = 4,
                Anchor = TextAnchor.MiddleCenter,
                X = 1280 * 0.5f,
                Y = 475-80*i,
               
            };
            uicontext_.CreateGUIText(textParm);
            // The click area is given in world units of the orthographic camera as fixed numbers,
            // not derived from the design layout. For example, row 1 spans x from -2.39 to 3.39
            // and y from 0.09 to 0.91.
            buttonPress[new Vector4(-2.39f, 1.21f - 1.12f*i, 5.78f, 0.82f)] = i;
        }

        // The component is added last, so Update only starts polling once the rectangles exist.
        Root.AddComponent<GUICountry>();
    }
    void Update()
	{
		if (m_camera != null && Input.GetKeyUp (KeyCode.Mouse0))
		{
			Vector3 vp = m_camera.ScreenToWorldPoint (Input.mousePosition);
			
			Vector3 mousePosition = Input.mousePosition;
		
			foreach(Vector4 inRect in buttonPress.Keys)
			{
				if(vp.x >= inRect.x && vp.x <= inRect.x + inRect.z && vp.y >= inRect.y && vp.y <= inRect.y + inRect.w)
				{
                    PlayerPrefs.SetInt("country", buttonPress[inRect]);
                    Debug.Log("=========== country ================" + buttonPress[inRect]);
					Destroy();	
					// Destroy clears buttonPress, so the loop must stop here; continuing the
					// foreach over the changed dictionary would throw.
					break;
				}
			}
		}
    }
    public static void Destroy(object backArg = null)
    {
        // Setting Root to null lets Create build the picker again later, and lets Active report
        // that it is gone.
        if (Root != null) { GameObject.Destroy(Root); }
        Root = null;
        buttonPress.Clear();
    }
    public static bool Active()
    {
        return Root != null;
    }
    static void ChangeParent(GameObject obj, GameObject parent)
    {
        Transform tran = obj.transform;
        if (parent != null)
        {
            tran.parent = parent.transform;
            obj.layer = parent.layer;
        }

        tran.localPosition = Vector3.zero;
        tran.localRotation = Quaternion.identity;
        tran.localScale = Vector3.one;
    }
}
