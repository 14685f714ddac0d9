/*
 * Builds legacy GUITexture and GUIText elements placed in a fixed 1280×720 design space and scaled
 * to the real screen. Create snapshots the screen size, aspect and the two scale factors once, and
 * every later placement uses those stored values. The aspect decides the fit: a screen wider than
 * 16:9 scales by height and centres horizontally, while a narrower one scales by width and centres
 * vertically. All created objects, and the camera's culling mask, use the single layer passed to
 * Create.
 */
using System;
using UnityEngine;

namespace GUITools
{
  
    
	internal class UIContext
	{
        
		public float ScreenWidth;     // 屏幕分辨率的宽
        public float ScreenHeight;    // 屏幕分辨率的高
        public float ScreenAspect;    // 屏幕分辨率的宽高比

        public static readonly float StandardWidth = 1280.0f;   // 标准屏幕分辨率宽度
        public static readonly float StandardHeight = 720.0f;   // 标准屏幕分辨率高度
        public static readonly float StandardAspect = StandardWidth / StandardHeight;   // 标准屏幕分辨率宽高比

        public float WidthAspectToStandard;     // 宽度到标准分辨率宽度的缩放比
		public float HeightAspectToStandard;    // 高度到标准分辨率高度的缩放比

		public Font BasicFont; // 默认的GUIText的Font

        int layer_;
	
		
		public static UIContext Create(int layer)
		{
			UIContext context = new UIContext();

			context.ScreenWidth = Screen.width;
            context.ScreenHeight = Screen.height;
            if (Screen.height > 0) {
                // A zero height falls back to aspect 1, which takes the width-scaled branch
                // everywhere.
                context.ScreenAspect = (float)Screen.width / Screen.height;
            } else {
                context.ScreenAspect = 1.0f;
            }

            context.layer_ = layer;

            context.WidthAspectToStandard = Screen.width / StandardWidth;
            context.HeightAspectToStandard = Screen.height / StandardHeight;

			context.BasicFont = Resources.Load("MicrosoftYaHeiGB", typeof(Font)) as Font;
			// A missing font is only logged; texts then get a null BasicFont unless they pass
			// their own TextFont.
			if (context.BasicFont == null)
			{
				Debug.LogError("Create font error: MicrosoftYaHeiGB");
			}
			return context;
		}

        public Vector2 CalculateNewSize(float originWidth, float originHeight) {
            float newWidth, newHeight;
            // Both sides use the same factor, so the element keeps its proportions. Example on
            // 2560×1080: the aspect 2.37 exceeds 1.78 and the height factor is 1.5, so 400×500
            // becomes 600×750.
            if (ScreenAspect > StandardAspect) {
                newWidth = originWidth * HeightAspectToStandard;
                newHeight = originHeight * HeightAspectToStandard;
            } else {
                newWidth = originWidth * WidthAspectToStandard;
                newHeight = originHeight * WidthAspectToStandard;
            }

            return new Vector2(newWidth, newHeight);
        }

		public Camera CreateGUICamera(string name, Transform parent)
		{
			try {
				GameObject cameraObject = new GameObject("GUICamera");
				cameraObject.transform.parent = parent;

				Camera camera = cameraObject.AddComponent<Camera>();
				camera.clearFlags = CameraClearFlags.SolidColor;
				camera.backgroundColor = new Color(0, 0, 0, 1);
				camera.depth = 1.0f;
				
				// GUILayer is what makes this camera draw GUITexture and GUIText objects.
				cameraObject.AddComponent<GUILayer>();

                cameraObject.layer = layer_;
                // The mask shows only this context's layer, the same layer given to every element
                // it creates.
                camera.cullingMask = 1 << layer_;
				
				return camera;
			} catch(Exception e) {
				Debug.LogError(e.ToString());
			}
			return null;
		}

        public Vector2 CalculateNewPosition(float originX, float originY) {
            float newX, newY;
            if (ScreenAspect > StandardAspect) {
                // Offsets are measured from the design centre and then scaled, which keeps the
                // layout centred along the spare axis. Example on 2560×1080: X 440 gives 1280 -
                // (640 - 440) × 1.5 = 980, and Y is simply Y × 1.5.
                newX = ScreenWidth * 0.5f - (StandardWidth * 0.5f - originX) * HeightAspectToStandard;
                newY = originY * HeightAspectToStandard;
            } else {
                newX = originX * WidthAspectToStandard;
                newY = ScreenHeight * 0.5f - (StandardHeight * 0.5f - originY) * WidthAspectToStandard;
            }

            return new Vector2(newX, newY);
        }

		public GUITexture CreateGUITexture(GUITextureParams textureParams)
		{
			try {
				GameObject bgObject = new GameObject(textureParams.Name);
				bgObject.layer = layer_;
                bgObject.transform.parent = textureParams.Parent;

				GUITexture guiBackground = bgObject.AddComponent<GUITexture>();
                if (!string.IsNullOrEmpty(textureParams.ResourcePath)) {
                    guiBackground.texture = Resources.Load(textureParams.ResourcePath, typeof(Texture2D)) as Texture2D;
                } else {
                    guiBackground.texture = textureParams.ResourceTexture;
                }
                // Zero x and y scale makes the texture's on-screen size come only from pixelInset.
                bgObject.transform.localScale = new Vector3(0, 0, 1);

                Vector2 size = CalculateNewSize(textureParams.Width, textureParams.Height);
                Vector2 pos = CalculateNewPosition(textureParams.X, textureParams.Y);

                // Dividing by the screen size turns pixel positions into the 0–1 viewport
                // fractions these GUI elements use; z orders the drawing depth.
                bgObject.transform.localPosition = new Vector3(pos.x / ScreenWidth, pos.y / ScreenHeight, textureParams.DepthZ);
                guiBackground.pixelInset = new Rect(0, 0, size.x, size.y);

				return guiBackground;
            } catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return null;
		}


        public GUIText CreateGUIText(GUITextParams text) {
            try {
                GameObject go = new GameObject(text.Name);
                go.layer = layer_;
                go.transform.parent = text.Parent;
                
                GUIText guiText = go.AddComponent<GUIText>();
                if (text.TextFont != null) {
                    guiText.font = text.TextFont;
                } else {
                    guiText.font = BasicFont;
                }

                if (ScreenAspect > StandardAspect) {
                    // Font size uses the same factor as sizes and rounds down: 28 at a factor of
                    // 1.5 gives 42, and at 0.5 gives 14.
                    guiText.fontSize = Convert.ToInt32(Math.Floor(text.FontSize * HeightAspectToStandard));
                } else {
                    guiText.fontSize = Convert.ToInt32(Math.Floor(text.FontSize * WidthAspectToStandard));
                }

                Vector2 pos = CalculateNewPosition(text.X, text.Y);
                go.transform.localPosition = new Vector3(pos.x / ScreenWidth, pos.y / ScreenHeight, text.DepthZ);

                go.transform.localScale = new Vector3(1, 1, text.DepthZ);
                
                guiText.anchor = text.Anchor;

                guiText.text = text.TextContent;

                return guiText;
            } catch (Exception e) {
                Debug.LogError(e.ToString());
            }
            return null;
        }
	}
}
