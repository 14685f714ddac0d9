/*
 * Builds a number or label out of one sprite per character, laid out left to right in a child
 * container called "fontSprite". Setting Content rebuilds the whole row from mText, mType and
 * mFSprite, so style and front sprite must be set before Content is assigned. An optional icon, or
 * an icon plus sprite 2069, can come before the text. 3D instances hand their old sprites back to
 * a static pool shared by all instances and take sprites from it by icon id. 2D instances always
 * destroy the old row and create new sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

namespace CYDATO
{
    public enum EFrontSprite
    {
        None,
        Miss,
        Combo,
        Crit,
        hp,
        mp,
        sp,
        gd,

        // These are also icon ids, cast to int and drawn as sprites by the cut-boss windows.
        ComboWord = 2049,
        Coin3 = 2070,
        CutBossCoin = 2071,
        PowerBox = 2072,
    }
}

/// <summary>
/// 用作飘字血量数值
/// </summary>
public class UIFontSprite : FUIBase
{
    /// <summary>
    /// Shared by every instance and keyed by icon id. It holds inactive sprites returned by
    /// PushCache so that 3D instances can reuse them.
    /// </summary>
    static Dictionary<int, List<FUISprite>> spriteCache = new Dictionary<int, List<FUISprite>>();
    /// <summary>
    /// Sprites that currently spell out mText, in the order they were added.
    /// </summary>
    List<FUISprite> childSpriteList = new List<FUISprite>();        
    private int childIndex = 0;
    public GameObject fontSprites = null;
    string mText;
    float mXPadding;
    EFontSpriteStyle mType;
    EFrontSprite mFSprite;
    bool mIs3D;

    /// <summary>
    /// clear cache
    /// </summary>
    public static void Clear()
    {
        // Only drops the pooled references; the sprite objects themselves are not destroyed here.
        spriteCache.Clear();
    }

    public void PushCache()
    {
        // Walks backwards so RemoveAt(i) does not shift entries still to be visited. Afterwards
        // childSpriteList is empty and each sprite sits, deactivated, at the end of the pool list
        // for its icon id.
        for (int i=childSpriteList.Count-1;i>=0;--i)
        {
            FUISprite spr = childSpriteList[i];
            spr.Active = false;
            List<FUISprite> l = null;
            if(spriteCache.TryGetValue(spr.IconId,out l))
            {
                l.Add(spr);
            }
            else
            {
                l = new List<FUISprite>();
                l.Add(spr);
                spriteCache[spr.IconId] = l;
            }                
            childSpriteList.RemoveAt(i);
        }
    }

    public string Content
    {
        get {
            return mText;
        }
        set {
            mText = value;
            childIndex = 0;
            // 3D instances recycle their sprites into the pool. 2D instances destroy the whole
            // container with its children, after which Unity's null check below treats it as gone
            // and builds a fresh one.
            if (mIs3D)
            {
                PushCache();
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(fontSprites);
                childSpriteList.Clear();
            }
            if (fontSprites == null)
            {
                fontSprites = FUITool.AddEmptyObject(gameObj, "fontSprite");
            }
            fontSprites.transform.localPosition = Vector3.zero;
            FUISprite spr;

            int iSpriteId = 0;
            EFrontSprite eFSprite = mFSprite;
            // Miss, Combo and Crit draw one fixed icon and leave eFSprite unchanged, so the text
            // loop below is skipped. hp, mp, sp and gd pick a prefix icon and switch eFSprite to
            // None, so the text follows the prefix.
            switch (mFSprite)
            {
                case EFrontSprite.Miss:
                    this.AddSprite(2048, Vector3.zero);
                    break;
                case EFrontSprite.Combo:
                    this.AddSprite(2049, Vector3.zero);
                    break;
                case EFrontSprite.Crit:
                    this.AddSprite(2050, Vector3.zero);
                    break;
                case EFrontSprite.hp:
                    iSpriteId = 2067;
                    eFSprite = EFrontSprite.None;
                    break;
                case EFrontSprite.mp:
                    iSpriteId = 2066;
                    eFSprite = EFrontSprite.None;
                    break;

                case EFrontSprite.sp:
                    iSpriteId = 2065;
                    eFSprite = EFrontSprite.None;
                    break;


                case EFrontSprite.gd:
                    iSpriteId = 2068;
                    eFSprite = EFrontSprite.None;
                    break;

            }
           

            Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);

            // Icon goes at x 0 and sprite 2069 right after it, so v.x ends at the sum of both
            // widths (LocalScal.x), which is where the first character starts.
            if (iSpriteId != 0)
            {
                spr = this.AddSprite(iSpriteId, Vector3.zero);
                v.x = spr.LocalScal.x;

                spr = this.AddSprite(2069, new Vector3(v.x, v.y, 0.0f));
                v.x += spr.LocalScal.x;
            }

            if (eFSprite == EFrontSprite.None)
            {
                for (int i = 0, imax = mText.Length; i < imax; ++i)
                {
                    // A space draws nothing and only moves the pen 10 units to the right.
                    if (mText[i] == ' ')
                    {
                        v.x += 10.0f;
                        continue;
                    }

                    int ichar = Convert.ToInt32(mText[i]);

                    // Picks the icon id from the character code. '-' (45) and '+' (43) map to
                    // fixed ids. Vip maps digits from 1000 up, so '7' (55) gives 1000 + 55 - 48 =
                    // 1007. Any other style gives style value × 1000000 + code, so style 2 with
                    // '5' (53) gives 2000053.
                    var istylebegin = 0;
                    if (ichar == 45)
                        istylebegin = 7000000;
                    else if (ichar == 43)
                        istylebegin = 2069;
                    else if (mType == EFontSpriteStyle.Vip)
                        istylebegin = 1000 + ichar - 48;
                    else
                        istylebegin = (int)mType * 1000000 + ichar;


                    spr = this.AddSprite(istylebegin, new Vector3(v.x, v.y, 0.0f));

                    // When the next character is 'w' (code 119), an extra 5 units of gap is added
                    // before it.
                    if (i + 1 < imax && Convert.ToInt32(mText[i + 1]) == 119)
                        v.x += spr.LocalScal.x + 5.0f;
                    else
                        v.x += spr.LocalScal.x;
                }
            }

        }
    }

    static FUISprite GetCacheSprite(int iconId)
    {
        List<FUISprite> l = null;
        // Takes the oldest pooled sprite for this id, or returns null when none is pooled so the
        // caller creates one.
        if (spriteCache.TryGetValue(iconId, out l))
        {
            if (l.Count != 0)
            {
                FUISprite spr = l[0];
                l.RemoveAt(0);
                return spr;
            }
        }
        return null;
    }

    private FUISprite AddSprite(int iconId, Vector3 pos)
    {
        FUISprite spr=null;
        if (mIs3D)
        {
            spr = GetCacheSprite(iconId);
            if (spr != null)
            {
                // Reparenting can change localScale, so it is saved and restored. Rotation,
                // visibility and alpha are reset because the pooled sprite may have been faded or
                // rotated.
                Vector3 ls = spr.transform.localScale;
                spr.transform.parent = fontSprites.transform;
                spr.transform.localScale = ls;
                spr.transform.localRotation = Quaternion.identity;
                spr.Active = true;
                spr.Alpha = 1.0f;
            }
            else
            {
                spr = FUISprite.Create(fontSprites, iconId, null, 0);
            }
             childSpriteList.Add(spr);
            spr.transform.localPosition = pos;
        }
        else
        {
            spr = FUISprite.Create(fontSprites, iconId, null, 0);
            childSpriteList.Add(spr);
            spr.LocalPosition = pos;
        }
        return spr;
    }

    public EFontSpriteStyle FontStyle
    {
        set
        {
            mType = value;
        }
    }

    public EFrontSprite FrontSprite
    {
        set
        {
            mFSprite = value;
        }
    }

    public Color FontColor
    {
        set
        {

        }
    }

    #region constructors

    /// <summary>
    /// 2D form, which never uses the pool. The object is named after the initial text, and Content
    /// is assigned last because its setter reads the fields set above.
    /// </summary>
    public UIFontSprite(GameObject parentObj, string text, EFontSpriteStyle eType = EFontSpriteStyle.Common, EFrontSprite efs = EFrontSprite.None, float xPadding = 0.0f)
    {
        if (parentObj != null)
            base.gameObj = FUITool.AddEmptyObject(parentObj, text);
        else
            base.gameObj = new GameObject(text);
        mType = eType;
        mIs3D = false;
        mXPadding = xPadding;
        mFSprite = efs;
        this.Content = text;
    }

    /// <summary>
    /// 3D form, whose sprites are pooled and reused across instances through the static cache.
    /// </summary>
    public UIFontSprite(string text,GameObject goRoot=null, EFontSpriteStyle eType = EFontSpriteStyle.Common, EFrontSprite efs = EFrontSprite.None, float xPadding = 0.0f)
    {
        base.gameObj = new GameObject(text);
        if(goRoot!=null)
            base.gameObj.transform.parent = goRoot.transform;
        base.gameObj.transform.localPosition = Vector3.zero;
        mType = eType;
        mFSprite = efs;
        mIs3D = true;
        mXPadding = xPadding;
        this.Content = text;
    }

    #endregion
}
