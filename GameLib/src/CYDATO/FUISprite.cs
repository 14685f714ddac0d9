/*
 * Builds and updates one NGUI picture widget: either a UISprite cut from an atlas, or a UITexture
 * holding a whole texture, chosen by looking up an icon id in the icon table. The static Create
 * overloads make an instance through the private constructor and return it only if init or doInit
 * succeeded. Those methods instance the widget object under a parent, give it a depth above the
 * parent's existing widgets, size the transform to the image's pixel size and place it at a Z from
 * GetWidgetZ. Reset and the IconId setter later swap the image on the same widget. The sprite
 * field is set last in doInit, and while it is null every wrapper property does nothing or returns
 * a default.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;



namespace CYDATO
{
	public class FUISprite : FUIBase
	{
		public enum WidgetType{UITexture, UISprite, UILable};
		/// <summary>
		/// Upper bound of the Z band that GetWidgetZ searches, and its starting minimum, so a panel
		/// with no widgets in the band yields -3.01.
		/// </summary>
		private const float initZ = -3;
		/// <summary>
		/// Fixed Z returned for labels; FontZ + 3 = -17 is the lower bound of the search band,
		/// which keeps sprites away from label Z.
		/// </summary>
		private const float FontZ = -20;
		private int mIconId = 0;
		/// <summary>
		/// Holds either a UISprite or a UITexture; the checks use an exact GetType comparison, so a
		/// subclass of either type matches neither branch.
		/// </summary>
		private UIWidget sprite;
		/// <summary>
		/// Shared by every texture widget and looked up once, on the first texture doInit.
		/// </summary>
		static private Shader textureShader = null;

		/// <summary>
		/// 获取UI检视器下的Z坐标，手动指定Z坐标，会出现全屏特效无法覆盖的问题，因此手动去监视剩余的Z坐标！
		/// </summary>
		public static float GetWidgetZ(Transform tran, WidgetType type, string atlas = "")
		{
			if(type == WidgetType.UILable)
			{
				return FontZ;
			}
			// A positive value from the atlas Z lookup means the Z is computed from the panel;
			// zero or a negative value is used directly as the Z.
			float z = FUITool.cydaToBase.GetAtlasZ(atlas);
			if(z > 0)
			{
				UIPanel panel = UIPanel.Find(tran);
				float MidZ = initZ;
				// When tran has no panel above it, the result is 0.
				if(panel == null)	return 0;
				foreach(UIWidget widget in panel.widgets)
				{
					if(widget == null || widget.transform == null || widget.GetType() == typeof(UILabel))	continue;
					float widgetz = widget.transform.localPosition.z;
					// A UISprite request reuses the Z of the first sprite already drawn from the
					// same atlas; this check runs before the band filter, so that Z is returned
					// even when it lies outside the band.
					if(type == WidgetType.UISprite && widget.GetType() == typeof(UISprite))
					{
						UISprite sprite = (UISprite) widget;
						if(sprite.atlas.name == atlas)
						{
							return widgetz;
						}
					}
					// Only a Z strictly between -17 and -3 counts; for example, widgets at -3, -5
					// and -10 leave -10 as the minimum, and the method returns -10.01.
					if(widgetz >= initZ || widgetz <= FontZ + 3)	continue;
					MidZ = Mathf.Min(MidZ, widgetz);
				}
				// Stepping 0.01 below the lowest Z found gives a value below every widget counted
				// in the band.
				MidZ -= 0.01f;
				return MidZ;
			}
			else
			{
				return z;
			}
		}

		public int IconId
		{
			get
			{
				return mIconId;
			}
			set
			{
				// Ignores zero or negative ids, the current id, and calls made before a widget
				// exists; an id missing from the icon table is logged, and both the id and the
				// image stay unchanged. Only the sprite name or texture is swapped, so size, depth
				// and atlas stay as they were.
				if (value > 0 && mIconId != value && sprite != null)
				{
					AtlasIcon icon = FUITool.cydaToBase.GetAtlasIcon(value);
					if (icon == null)
					{
						Debug.LogError("icon id error !!!" + value);
						return;
					}
					mIconId = value;
					spriteName = icon.icon;
				}
			}
		}
		
		private string spriteName
		{
			set
			{
				if(sprite == null)	return;
				// For a UISprite only the name changes, within the current atlas; for a UITexture
				// the name is loaded as a UI resource and replaces mainTexture, and a failed load
				// keeps the old texture.
				if (sprite.GetType() == typeof(UISprite))
				{
					((UISprite)sprite).spriteName = value;
				}
				else if(sprite.GetType() == typeof(UITexture))
				{
					Object tex = FUITool.cydaToBase.LoadUI(value, false);
					if (tex != null)
					{
						UITexture TextureSprite = ((UITexture)sprite);
						TextureSprite.mainTexture = ((Texture)tex);
					}
				}
			}
			get
			{
				// Returns "" when there is no widget or when it is neither exact type.
				if(sprite != null && sprite.GetType() == typeof(UISprite))
				{
					return ((UISprite)sprite).spriteName;
				}
				else if(sprite != null && sprite.GetType() == typeof(UITexture))
				{
					return ((UITexture)sprite).mainTexture.name;
				}
				return "";
			}
		}

		private GameObject GameObj {
			get {
				return null;
			}
		}
		/// <summary>
		/// 上面两个是蛋疼平替组件，后面开始正规军
		/// </summary>
		public UIWidget Sprite {
			get {
				return sprite;
			}
		}
		public int Depth {
			get {
				if(sprite != null)	return sprite.depth;
				return 0;
			}
			set {
				if(sprite != null)	sprite.depth = value;
			}
		}
		public Color Color {
			get {
				if(sprite != null)	return sprite.color;
				return Color.white;
			}
			set {
				if(sprite != null)	sprite.color = value;
			}
		}
		public float Alpha {
			get {
				if(sprite != null)	return sprite.alpha;
				return 1;
			}
			set {
				if(sprite != null)	sprite.alpha = value;
			}
		}
		public UISprite.Type Type {
			set {
				if(sprite != null && sprite.GetType() == typeof(UISprite))
				{
					((UISprite)sprite).type = (value);
				}
			}
		}
		public UISprite.FillDirection FillDirection {
			set {
				if(sprite != null && sprite.GetType() == typeof(UISprite))
				{
					((UISprite)sprite).fillDirection = value;
				}
			}
		}
		public float FillAmount {
			get {
				if(sprite != null && sprite.GetType() == typeof(UISprite)) return ((UISprite)sprite).fillAmount;
				return 1;
			}
			set {
				if(sprite != null && sprite.GetType() == typeof(UISprite)) ((UISprite)sprite).fillAmount = value;
			}
		}
		public override Vector3 LocalScal {
			get {
				return localScal;
			}
			set {
				if(transform != null)
				{
					// Stored only when a transform exists; the Z scale is forced to 1, so (120,
					// 40, 7) becomes (120, 40, 1).
					localScal = new Vector3(value.x, value.y, 1);
					transform.localScale = localScal;
				}
			}
		}
		public override UIWidget.Pivot Pivot {
			get {
				return sprite.pivot;
			}
			set {
				if(transform != null)
				{
					sprite.pivot = value;
					// Changing the pivot also moves the object back to x = 0, y = 0, keeping its
					// Z.
					transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
				}
			}
		}

		private GameObject GetAnchor(UIWidget.Pivot p)
		{
			Debug.LogError("该类型中不包含此方法!");
			return null;
		}
		private bool init(GameObject parent, int id, FVector2 pos, UIWidget.Pivot mPivot)
		{
			try
			{
				// A set icon.atlas means an atlas sprite, so the atlas prefab is loaded and its
				// UIAtlas component used; a null or empty atlas means icon.icon names a texture
				// resource. If the lookup yields null, reading icon.atlas throws, and the catch
				// logs it and returns false.
				mIconId = id;
				AtlasIcon icon = FUITool.cydaToBase.GetAtlasIcon(id);
				if (icon.atlas != null && icon.atlas != "")
				{
					// A failed prefab or texture load falls through to return false.
					GameObject PrefabObj = FUITool.cydaToBase.LoadUI(icon.atlas, false) as GameObject;
					if (PrefabObj != null)
					{
						UIAtlas atlas = PrefabObj.GetComponent<UIAtlas>();
						return doInit(parent, icon.icon, atlas, mPivot, pos, id.ToString());
					}
				}
				else
				{
					Object tex = FUITool.cydaToBase.LoadUI(icon.icon, false);
					if (tex != null)
					{
						return doInit(parent, ((Texture)tex), mPivot, pos, id.ToString());
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Error loading FUISprite: " + id + e.ToString());
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the picture in place for a new id. It assumes the existing widget type matches
		/// the new icon's kind, because the casts in doReset throw otherwise. An id unknown to the
		/// icon table, or a sprite name its atlas lacks, is logged and leaves the picture as it is.
		/// </summary>
		public void Reset(int id,FVector2 pos=null,UIWidget.Pivot mPivot=UIWidget.Pivot.TopLeft)
		{
			// The id is stored before the lookup, so it changes even when the lookup fails and the
			// picture stays as it is.
			mIconId = id;
			AtlasIcon icon = FUITool.cydaToBase.GetAtlasIcon(id);
			if (icon == null)
			{
				Debug.LogError("icon id error !!!" + id);
				return;
			}
			if (icon.atlas != null && icon.atlas != "")
			{
				Object PrefabObj = FUITool.cydaToBase.LoadUI(icon.atlas, false);
				if (PrefabObj != null)
				{
					UIAtlas atlas = ((GameObject)PrefabObj).GetComponent<UIAtlas>();
					doReset(icon.icon, atlas, mPivot, pos, id.ToString());
				}
			}
			else
			{
				Object tex = FUITool.cydaToBase.LoadUI(icon.icon, false);
				if (tex != null)
				{
					doReset(((Texture)tex), mPivot, pos, id.ToString());
				}
			}
		}


		private void doReset(string spriteName, UIAtlas atlas, UIWidget.Pivot mPivot, FVector2 pos, string objName)
		{
			Transform trans = gameObj.transform.parent;
			if(trans == null)
			{
				trans = gameObj.transform;
			}
			// Depth and Z are measured from the widget's parent, or from the widget itself when it
			// has no parent; NGUI's next-depth count includes this widget, so the new depth sits
			// above every widget under that parent, itself included.
			int depth = NGUITools.CalculateNextDepth(trans.gameObject);
			float MidZ = GetWidgetZ(trans, WidgetType.UISprite, atlas.name);
			UIAtlas.Sprite spri = atlas.GetSprite(spriteName);
			// A missing sprite name is logged and leaves the picture as it is.
			if(spri == null)
			{
				Debug.LogError("There is no sprite in " + atlas.name + " atlas!!!!!!!" + spriteName);
				return;
			}
			// Reuses the existing widget instead of instancing a new one; the atlas is replaced
			// only when its name differs.
			UISprite UISprite = (UISprite)sprite;
			if(UISprite.atlas.name != atlas.name)
			{
				UISprite.atlas = atlas;
			}
			UISprite.spriteName = spriteName;
			// The transform scale carries the pixel size; for example, an outer rect of 120 x 40
			// gives a local scale of (120, 40, 1).
			localScal = new Vector3(spri.outer.width, spri.outer.height, 1);
			transform.localScale = localScal;
			UISprite.depth = depth;
			UISprite.pivot = mPivot;
			// Equal inner and outer rects mean the sprite has no border, giving Simple; a smaller
			// inner rect marks a nine-slice border, giving Sliced.
			UISprite.type = spri.inner == spri.outer ? UISprite.Type.Simple : UISprite.Type.Sliced;
			if(pos != null)
				transform.localPosition = new Vector3(pos.X, pos.Y, MidZ);
			else
				transform.localPosition = new Vector3(0, 0, MidZ);
		}

		private void doReset(Texture tex, UIWidget.Pivot mPivot, FVector2 pos, string objName)
		{
			Transform trans = gameObj.transform.parent;
			if(trans == null)
			{
				trans = gameObj.transform;
			}
			int depth = NGUITools.CalculateNextDepth(trans.gameObject);
			// For textures, the texture name fills the atlas-name argument of GetWidgetZ.
			float MidZ = GetWidgetZ(trans, WidgetType.UITexture, tex.name);
			UITexture SimpleTexture = (UITexture)sprite;
			SimpleTexture.mainTexture = tex;
			// The size comes from TextureOriginSizeDictionary, keyed by texture name and given the
			// loaded width and height, rather than straight from the texture.
			TextureOriginSize texs = TextureOriginSizeDictionary.GetSize(tex.name, tex.width, tex.height);
			localScal = new Vector3(texs.Width, texs.Height, 1);
			transform.localScale = localScal;
			SimpleTexture.depth = depth;
			SimpleTexture.pivot = mPivot;
			if(pos != null)
				transform.localPosition = new Vector3(pos.X, pos.Y, MidZ);
			else
				transform.localPosition = new Vector3(0, 0, MidZ);
		}

		private bool doInit(GameObject parent, string spriteName, UIAtlas atlas, UIWidget.Pivot mPivot, FVector2 pos, string objName)
		{
			try
			{
				// Depth and Z are read before the new object is parented, so the new widget is not
				// among the widgets measured.
				int depth = NGUITools.CalculateNextDepth(parent);
				float MidZ = GetWidgetZ(parent.transform, WidgetType.UISprite, atlas.name);
				gameObj = FUITool.ChangeParent(FUITool.InstanceSprite(), parent);
				gameObj.name = objName;
				UISprite UISprite = gameObj.GetComponent<UISprite>();
				UIAtlas.Sprite spri = atlas.GetSprite(spriteName);
				// A missing sprite is only logged; reading spri.outer below then throws, and the
				// catch returns false.
				if(spri == null)	Debug.LogError("There is no sprite in " + atlas.name + " atlas!!!!!!!" + spriteName);
				UISprite.atlas = atlas;
				UISprite.spriteName = spriteName;
				localScal = new Vector3(spri.outer.width, spri.outer.height, 1);
				transform.localScale = localScal;
				UISprite.depth = depth;
				UISprite.pivot = mPivot;
				UISprite.type = spri.inner == spri.outer ? UISprite.Type.Simple : UISprite.Type.Sliced;
				if(pos != null)
					transform.localPosition = new Vector3(pos.X, pos.Y, MidZ);
				else
					transform.localPosition = new Vector3(0, 0, MidZ);
				// Assigned only after every step succeeded, so a failed init leaves the wrapper
				// properties inert.
				sprite = UISprite;
				return true;
			}
			catch(System.Exception e)
			{	
				string str = e.ToString(); 
				Debug.LogError(str);
			}
			return false;
		}

		private bool doInit(GameObject parent, Texture tex, UIWidget.Pivot mPivot, FVector2 pos, string objName)
		{
			try
			{
				// A missing shader stops the call before any object is instanced.
				if(textureShader == null)
				{
					textureShader = FUITool.FindShader("Unlit/Transparent Colored");
					if(textureShader == null)	return false;
				}
				int depth = NGUITools.CalculateNextDepth(parent);
				float MidZ = GetWidgetZ(parent.transform, WidgetType.UITexture, tex.name);
				gameObj = FUITool.ChangeParent(FUITool.InstanceTexture(), parent);
				gameObj.name = objName;
				UITexture SimpleTexture = gameObj.GetComponent<UITexture>();
				// Each texture widget gets its own Material built from the shared shader.
				SimpleTexture.material = new Material(textureShader);
				SimpleTexture.mainTexture = tex;
				TextureOriginSize texs = TextureOriginSizeDictionary.GetSize(tex.name, tex.width, tex.height);
				localScal = new Vector3(texs.Width, texs.Height, 1);
				transform.localScale = localScal;
				SimpleTexture.depth = depth;
				SimpleTexture.pivot = mPivot;
				if(pos != null)
					transform.localPosition = new Vector3(pos.X, pos.Y, MidZ);
				else
					transform.localPosition = new Vector3(0, 0, MidZ);
				sprite = SimpleTexture;
				return true;
			}
			catch(System.Exception e)
			{	
				string str = e.ToString(); 
				Debug.LogError(str);
			}
			return false;
		}
		/// <summary>
		/// Private, so instances come only from Create, which returns null on any failure.
		/// </summary>
		private FUISprite()
		{

		}
		/// <summary>
		/// The first two overloads do the same work and differ only in the order of pos and pivot;
		/// the object is named after the id.
		/// </summary>
		public static FUISprite Create(GameObject parent, int id, FVector2 pos=null, UIWidget.Pivot mPivot=UIWidget.Pivot.TopLeft)
		{
			FUISprite uisprite = new FUISprite();
			if(uisprite.init(parent, id, pos, mPivot))	return uisprite;
			Debug.LogError("Create sprite failed: " + id);
			return null;
		}

		public static FUISprite Create(GameObject parent, int id, UIWidget.Pivot mPivot, FVector2 pos=null)
		{
			FUISprite uisprite = new FUISprite();
			if(uisprite.init(parent, id, pos, mPivot))	return uisprite;
			Debug.LogError("Create sprite failed: " + id);
			return null;
		}

		public static FUISprite Create(GameObject parent, string spriteName, UIAtlas atlas, UIWidget.Pivot mPivot = UIWidget.Pivot.TopLeft, FVector2 pos = null)
		{
			FUISprite sprite = new FUISprite();
			// atlas must be non-null, because atlas.name is read here, outside doInit's catch; the
			// object is named sprite name, a dash, then atlas name.
			if(sprite.doInit(parent, spriteName, atlas, mPivot, pos, spriteName + "-" + atlas.name))	return sprite;
			Debug.LogError("Create sprite failed: " + spriteName);
			return null;
		}

		public static FUISprite Create(GameObject parent, Texture tex, UIWidget.Pivot mPivot = UIWidget.Pivot.TopLeft, FVector2 pos = null)
		{
			// A null texture is rejected before any instance is made; the object takes the
			// texture's name.
			if(tex == null)	
			{
				Debug.LogError("Error tex");
				return null;
			}
			FUISprite sprite = new FUISprite();
			if(sprite.doInit(parent, tex, mPivot, pos, tex.name))	return sprite;
			Debug.LogError("Create sprite failed: " + tex.name);
			return null;
		}

	}
}
