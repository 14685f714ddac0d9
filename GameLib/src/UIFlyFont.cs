/*
 * Shows floating numbers in world space, drawing UIFontSprite objects from a shared static pool.
 * initFont fills the pool ahead of time, and PlayFlyFontOneShot builds a FlyFont only for
 * positions near the player's role. Each FlyFont takes sprites from the front of the list, or
 * creates new ones under a lazily created root panel. When a sprite's animation ends, it is pushed
 * back to the cache and appended to the list. Clear empties the list, clears the sprite cache and
 * destroys the root.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UIFlyFont:FUIBase
{
    const float FLYFONT_DURATION = 1f;
    const float FLYFONT_LENGTH = 3f;

    private static List<UIFontSprite> flyFontList = new List<UIFontSprite>();
    static GameObject mGoRoot;
    /// <summary>
    /// The root is created on first access, and again after Clear sets it to null.
    /// </summary>
    public static GameObject GoRoot
    {
        get
        {
            if (mGoRoot == null)
            {
                mGoRoot = FUITool.GetAPanel(null, "FlyFontRoot").gameObject;
            }
            return mGoRoot;
        }
    }

    public static void initFont(int fontNum, string Content, EFontSpriteStyle style, EFrontSprite efs = EFrontSprite.None)
    {
        for (int i = 0; i < fontNum; ++i)
        {
            UIFontSprite flyFont = new UIFontSprite(Content, GoRoot, style, efs, 0);
            flyFontList.Add(flyFont);
        }

        // Every listed sprite is pushed to the cache, including sprites added by earlier calls.
        foreach (UIFontSprite flyFont in flyFontList)
        {
            flyFont.PushCache();
        }
    }

	public static void PlayFlyFontOneShot(Vector3 pos, string content, EFontSpriteStyle style = EFontSpriteStyle.Common, EFrontSprite efs = EFrontSprite.None
		, float heightOffset = 2.0f, float fontGap = -1, string atla="BattleAtlas") {
		
		EActor eRole =LSingleton<MRole>.Instance.eRole;

		if (eRole == null
            || eRole.xform == null){
			return;
        }

        // Text more than 18 units from the role is dropped. The new FlyFont is not stored, because
        // its constructor starts the animation at once.
        if (Vector3.Distance(pos, eRole.xform.position) < 18f)
        {
            FlyFont ff = new FlyFont(pos, content, style, efs, heightOffset, fontGap, atla);
        }
	}

    public static void Clear()
    {
        flyFontList.Clear();
        UIFontSprite.Clear();
        GameObject.DestroyImmediate(mGoRoot);
        mGoRoot = null;
    }

	class FlyFont
	{
		public UIFontSprite FS;
		public string Content;
		public float FontGap;
		public Vector3 Pos;
		public float heightOffset;
		public EFontSpriteStyle style;
		public EFrontSprite efs;
		private string atlas;
		
		public FlyFont(Vector3 _pos, string _content, EFontSpriteStyle _style, EFrontSprite pEfs, float _heightOffset, float _fontGap, string _atla)
		{
			init(_pos, _content, _style, pEfs, _heightOffset, _fontGap, _atla);
		}
		
		public void init(Vector3 _pos, string _content, EFontSpriteStyle _style, EFrontSprite pEfs, float _heightOffset, float _fontGap, string _atla)
        {
            Pos = _pos;
            Content = _content;
            FontGap = _fontGap;
            style = _style;
            heightOffset = _heightOffset;
            atlas = _atla;
            efs = pEfs;
            LoadFinish();
        }
		
		public void LoadFinish()
		{
			// This is the animation id passed to FUITool.UIAnimation: 37 by default, 38 for Crit,
			// and 39 for hp, mp, sp and gd.
			uint animation_id = 37;
			if (efs == EFrontSprite.Crit){
				// A crit uses two sprites: this one shows the text with no front sprite, and a
				// second one shows the crit front sprite with empty text.
				if (flyFontList.Count > 0){
					FS = flyFontList[0];
					flyFontList.RemoveAt(0);
					FS.Active = true;
					FS.FontStyle = style;
					FS.FrontSprite = EFrontSprite.None;
					FS.Content = Content;
                }
				else{
					FS = new UIFontSprite(Content, GoRoot, style);
				}

                animation_id = 38;

                //在向上中添加随机偏移, 以便同时伤害时出现在屏幕的不同位置以方便查看战斗数值
                Vector3 randomPos = new Vector3(Random.Range(-0.1f, 0.5f), -0.35f);
                // Rotating the offset by the camera turns it into a screen-aligned shift; x is
                // drawn from [-0.1, 0.5] and y is fixed at -0.35.
                randomPos = INGUI.MainCamera.transform.rotation * randomPos; 

                UIFontSprite bg = null;
				if (flyFontList.Count > 0){
					bg = flyFontList[0];
					bg.Active = true;
					flyFontList.RemoveAt(0);
					bg.FontStyle = style;
					bg.FrontSprite = efs;
					bg.Content = "";
                }
				else{
					bg = new UIFontSprite("", GoRoot, style, efs);
				}
                if (INGUI.MainCamera != null)
                {
                    bg.transform.rotation = INGUI.MainCamera.transform.rotation;
                }
                bg.transform.localPosition = Pos + randomPos;
				bg.transform.localScale = Vector3.one * 0.01f;

				//飘字炸裂效果
				FUITool.UIAnimation(bg.transform, animation_id, OnFlyFontTweenFinished, bg);
            }
			else{
                if (efs == EFrontSprite.hp || efs == EFrontSprite.mp || efs == EFrontSprite.sp || efs == EFrontSprite.gd)
                    animation_id = 39;
				if (flyFontList.Count > 0){
					FS = flyFontList[0];
					FS.Active = true;
					flyFontList.RemoveAt(0);
					FS.FontStyle = style;
					FS.FrontSprite = efs;
					FS.Content = Content;
                }	
				else{
					FS = new UIFontSprite(Content, GoRoot, style, efs);
				}
			}
            if (INGUI.MainCamera != null)
            {
                FS.transform.rotation = INGUI.MainCamera.transform.rotation;
            }
            FS.transform.localPosition = Pos;
            FUITool.UIAnimation(FS.transform, animation_id, OnFlyFontTweenFinished, FS);
            FS.transform.localScale = new Vector3(0.001f, 0.001f, 1);
        }
		
		public void OnFlyFontTweenFinished(UITweener tween, object arg)
		{
			// Only UIFontSprite arguments go back to the pool; any other argument is ignored.
			UIFontSprite fontSprite = arg as UIFontSprite;
			if (fontSprite != null)
            {
                fontSprite.PushCache();
                flyFontList.Add(fontSprite);
            }
		}
	}
}
