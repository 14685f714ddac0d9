/*
 * Builds a single modal tip box with a message, one button and its own orthographic camera, and
 * runs a callback when the button area is clicked. All state is static, so only one tip exists at
 * a time. Create tears down any previous root, rebuilds the hierarchy and attaches a HighTipsGUI
 * component to the button object. That component's Update hit-tests mouse releases. Destroy
 * removes the root and clears the callback.
 */
using UnityEngine;

/// <summary>
/// 高提示UI
/// </summary>
public class HighTipsGUI : MonoBehaviour
{
	public delegate void ButtonPressCall (object backArg);
	private const string backIconName = "DownLoad/System_tipsTY_000";//背景图片
	private const string buttIcononName = "DownLoad/System_TYicon_000";//按钮图片

	/// <summary>
	/// Overwritten by every Create and cleared by Destroy.
	/// </summary>
	private static ButtonPressCall mCallBack;
	private static object mBackArg;
	private static Camera m_camera;

	private static GameObject Root = null;

	/// <summary>
	/// 创建对象
	/// </summary>
	/// <param name="tips">显示的文字</param>
	/// <param name="buttonStr">按钮按钮的文字</param>
	/// <param name="callback">按钮点击回调</param>
	/// <param name="backArg">回调参数</param>
	public static void Create (string tips, string buttonStr, ButtonPressCall callback, object backArg = null)
	{
		mCallBack = callback;
		mBackArg = backArg;
		
		// DestroyImmediate makes sure the old root and its camera are gone before the new ones are
		// built in the same frame.
		if(Root!=null)
			DestroyImmediate(Root);
		
        Root = new GameObject ("HightTipsRoot");
		Root.transform.localScale = Vector3.one;
		Root.layer = (int)Layer.SystemTip;
		Root.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		// Only the highest bit is set, so the camera's culling mask contains layer 31 alone.
		int mask = int.MinValue;
		GameObject cameraObj = new GameObject ("UICamera");
		ChangeParent (cameraObj, Root);
		m_camera = cameraObj.AddComponent<Camera>();
		m_camera.orthographicSize = 1.0f;
		m_camera.depth = 2.0f;
		m_camera.nearClipPlane = -10f;
		m_camera.cullingMask = mask;
		m_camera.orthographic = true;
		m_camera.clearFlags = CameraClearFlags.Color;
		// GUILayer is what makes this camera draw the GUITexture and GUIText elements below.
		cameraObj.AddComponent<GUILayer>();
		Font myFont = Resources.Load<Font>("MicrosoftYaHeiGB");
		
		GameObject panelObj = new GameObject("PanelObj");
		ChangeParent (panelObj, cameraObj);
		
		GameObject backObj = new GameObject("Back");
		ChangeParent (backObj, panelObj);
		GUITexture backTexture = backObj.AddComponent<GUITexture>();
		backTexture.texture = Resources.Load<Texture>(backIconName);
		backTexture.border = new RectOffset(140,140,100,100);
		backObj.transform.localScale = new Vector3(0.46f, 0.46f, 1f);
		
		GameObject tipsLabelObj = new GameObject("tipsLabel");
		ChangeParent (tipsLabelObj, panelObj);
		GUIText tipsLabel = tipsLabelObj.AddComponent<GUIText>();
		tipsLabel.font = myFont;
		tipsLabel.fontSize = 24;
		tipsLabel.alignment = TextAlignment.Center;
		tipsLabel.anchor = TextAnchor.MiddleCenter;
		tipsLabel.text = tips;//设置显示的文本
		tipsLabel.color = Color.red;//设置文本的颜色
		// The z values 1, 2 and 3 on the label, button and button text set their draw order among
		// these GUI elements.
		tipsLabelObj.transform.localPosition = new Vector3(0,0.06f,1);
		
		GameObject buttobj = new GameObject("__button__");
		ChangeParent (buttobj, panelObj);
		GUITexture buttonTexture = buttobj.AddComponent<GUITexture>();
		buttonTexture.texture = Resources.Load<Texture>(buttIcononName);
		buttobj.transform.localScale = new Vector3(0.16f, 0.12f, 1);
		buttobj.transform.localPosition = new Vector3(0, -0.1f, 2);
		
		GameObject buttonLabelObj = new GameObject("buttonLabel");
		ChangeParent (buttonLabelObj, panelObj);
		GUIText buttonLabel = buttonLabelObj.AddComponent<GUIText>();
		buttonLabel.font = myFont;
		buttonLabel.fontSize = 26;
		buttonLabel.alignment = TextAlignment.Center;
		buttonLabel.anchor = TextAnchor.MiddleCenter;
		buttonLabel.text = buttonStr;
		buttonLabelObj.transform.localPosition = new Vector3(0,-0.1f,3);
		
		// The component sits on the button so Update runs only while the tip exists; destroying
		// Root removes it too.
		buttobj.AddComponent<HighTipsGUI>();
	}
	
	void Update ()
	{
		if (m_camera != null && Input.GetKeyUp (KeyCode.Mouse0))
		{
			// The camera is centred at (0.5, 0.5) when Root has no parent. A click at the screen
			// centre therefore maps to (0.5, 0.5), which is above the 0.4 limit and does not fire.
			Vector3 pos = m_camera.ScreenToWorldPoint (Input.mousePosition);
			if (pos.x >= 0.2f && pos.x <= 0.8f && pos.y >= 0.2f && pos.y <= 0.4f && mCallBack != null)
			{
				mCallBack (mBackArg);
			}
		}
	}
	
	/// <summary>
	/// 销毁对象
	/// </summary>
	/// <param name="backArg">回传的参数</param>
	public static void Destroy(object backArg = null)
	{
		// The static Destroy hides Object.Destroy, hence the GameObject qualifier; unlike Create,
		// removal here is deferred to the end of the frame.
		if(Root!=null)
			GameObject.Destroy (Root);
		mCallBack = null;
		mBackArg = null;
	}

	/// <summary>
	/// Copies the parent's layer and resets the local transform, so every child starts at its
	/// parent's origin with unit scale; callers set position and scale afterwards.
	/// </summary>
	private static void ChangeParent(GameObject obj, GameObject parent)
	{
		Transform prefab = obj.transform;
		if (parent != null)
		{
			prefab.parent = parent.transform;
			obj.layer = parent.layer;
		}
		prefab.localPosition = Vector3.zero;
		prefab.localRotation = Quaternion.identity;
		prefab.localScale = Vector3.one;
	}
}
