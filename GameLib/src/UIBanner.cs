/*
 * Queues scrolling text banners by priority level and plays them one at a time inside a
 * soft-clipped panel. Show cleans the text and files the cell under its level. It builds the panel
 * when that cell is the only one queued, and rebuilds it at once when a SUPER_HIGH banner arrives
 * over a lower one. When a label finishes its scroll, OnLabelMoveEnd drops that cell, destroys its
 * widgets and starts the highest-priority cell left, or destroys the panel when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// 播放文字banner的OB
/// </summary>
public class UIBanner :LSingleton<UIBanner> {

    /// <summary>
    /// Order matters: GetBanner scans from index 0 up, so lower values play first; SIZE is only the
    /// loop bound.
    /// </summary>
    public enum EN_LEVEL
    {
        /// <summary>
        /// 最高级，播出时立即切换, 并且过时不候
        /// </summary>
        SUPER_HIGH,
        /// <summary>
        /// 高级，除去SUPER HIGH播出时立即切换外。会优先于低级显示出来
        /// </summary>
        HIGH,
        /// <summary>
        /// 低级。除去SUEPR HIHG和HIGH的显示中断外,它可以一直滚动播出
        /// </summary>
        LOW,

        SIZE
    }

    /// <summary>
    /// Holds one queued banner's settings plus the label, icon sprite and effect it creates while
    /// shown; Destory releases those, so Makelabel can run again later for the same cell.
    /// </summary>
    public class UIBanner_cell
    {
        public EN_LEVEL Lv;
        public string Str;

        public int Icon = 0;
        public uint FxId = 0;

        public CYDATO.FUILabel lb;
        public GameObject sp;
        public AssetHandler fx;

        public UIBanner_cell(EN_LEVEL _lv, string _str , int beforeIcon = 0 , uint fxId = 0)
        {
            Lv = _lv;
            Str = _str;
            Icon = beforeIcon;
            FxId = fxId;
        }

        public void Makelabel(GameObject obj , UITweener.OnFinished cb )
        {
            if(Icon > 0){
                sp = CYDATO.FUITool.GetAPanel(obj.transform.parent.gameObject, "sp").gameObject;
                sp.transform.localPosition = obj.transform.localPosition + new Vector3(0 , 0 ,-10);
                CYDATO.FUI.SpriteWithId(sp , Icon , UIWidget.Pivot.TopLeft , new  CYDATO.FVector4( 0 , 0 , -220, 0 )  );
            }

            if(FxId != 0 ){
                // The effect starts at x 220, the same place the label starts.
                fx = AssetManager<FxManager>.Instance.ReqEasySpawn(FxId, new Vector3(220f, 0f, -100f), Vector3.zero, obj.transform, OnFxShow, null, null, null, true);
            }

            //这里使用的是960 X 540的屏幕进行测算
            lb = new FUILabel(obj, Str, 10102315, new FVector2(220, 0), UIWidget.Pivot.Center);
            // The label's local scale x serves as its width; zero falls back to 667.
            float labelWidth = lb.LocalScal.x;
            if (labelWidth == 0)
                labelWidth = 667f;
            // The label travels from x 220 to -(220 + width), a distance of width + 440, so
            // dividing by 88 gives a constant 88 units per second; width 200 gives 640 / 88 ≈ 7.3
            // s.
            float moveTime = (float)((labelWidth + 440)/88.0f);
            lb.TweenPosition(new Vector3(-(220f + labelWidth) , 0 , lb.LocalPosition.z) ,
                             moveTime,
                             0,
                             cb,
                             this,
                             UITweener.Style.Once);
        }

        private void OnFxShow(AssetHandler hanlder) {
            if (hanlder != null &&  hanlder.GO != null) {
                // Despawn of the stored handle is requested with 1f here, then again with 0f by
                // OnFxTween, which also clears the handle.
                AssetManager<FxManager>.Instance.ReqDespawn(fx, 1f);
                UITweener.BeginTweenPosition(hanlder.GO, new Vector3(220f, 0f, -100f), new Vector3(-220f, 0f, -100f), true, OnFxTween, null, 1.2f,
                    UITweener.Method.BounceIn, UITweener.Style.Once, 0f, false, 0);
            }
        }

        void OnFxTween(UITweener tween, object arg) {
            if (fx != null) {
                AssetManager<FxManager>.Instance.ReqDespawn(fx, 0f);
                fx = null;
            }
        }

        /// <summary>
        /// The null checks and resets let this run more than once, as Show and OnLabelMoveEnd may
        /// both call it on one cell.
        /// </summary>
        public void Destory()
        {
            if (lb != null)
            {
                lb.Destroy();
            }
            if (sp != null)
            {
                GameObject.Destroy(sp);
            }
            if (fx != null) {
                AssetManager<FxManager>.Instance.ReqDespawn(fx, 0f);
            }
            lb = null;
            sp = null;
            fx = null;
        }
    }

    /// <summary>
    /// 总面板
    /// </summary>
    private GameObject WindowParent = null;
    /// <summary>
    /// One FIFO list per level, created lazily; the head of the first nonempty list is the cell
    /// playing or next to play.
    /// </summary>
    public Dictionary<EN_LEVEL, List<UIBanner_cell> > mBanners = new Dictionary<EN_LEVEL,List<UIBanner_cell>>();

    /// <summary>
    /// 此时播出的banner
    /// </summary>
    private UIBanner_cell mCurBanner = null;

    /// <summary>
    /// 通过重要性显示出当前最应该显示出来的banner， 没有时返回null
    /// </summary>
    /// <returns></returns>
    private UIBanner_cell GetBanner()
    {
        // Returns the head without removing it, so repeated calls give the same cell until
        // OnLabelMoveEnd removes it; missing lists are created along the way.
        for (int i = 0; i < (int)EN_LEVEL.SIZE; i++)
        {
            if (!mBanners.ContainsKey((EN_LEVEL)i))
                mBanners[(EN_LEVEL)i] = new List<UIBanner_cell>();

            if (mBanners[(EN_LEVEL)i].Count > 0)
                return mBanners[(EN_LEVEL)i][0];
        }

        return null;
    }

    private int GetWholeCount()
    {
        int totalCount = 0;
        for (int i = 0; i < (int)EN_LEVEL.SIZE; i++)
        {
            // A level added here is empty, so it adds nothing to the total.
            if (!mBanners.ContainsKey((EN_LEVEL)i))
                mBanners[(EN_LEVEL)i] = new List<UIBanner_cell>();
            else
                totalCount += mBanners[(EN_LEVEL)i].Count;
        }

        return totalCount;
    }

    private void AddBanner(UIBanner_cell cell)
    {
        if (!mBanners.ContainsKey(cell.Lv))
            mBanners[cell.Lv] = new List<UIBanner_cell>();
        mBanners[cell.Lv].Add(cell);
    }



    private void CreateUI()
    {
        //新手援助的时候禁用一切banner
        if (MScene.Instance.CurScene.id == SCommon.OPEN_SCENE_ID)
            return;

        // A panel that already exists means a banner is playing, so Continue or a repeat call does
        // not restart it.
        if (WindowParent != null && WindowParent.transform != null)
            return;

        if (this.GetBanner() == null)
        {
            LUtil.LogWarning("banner error , create ui , but banner count is zero");
            return;
        }

        //创造面找的,创造出来显示用的面板,并设定此面板的深度
        UIPanel up = CYDATO.FUITool.GetAPanel(CYDATO.FUITool.PanelBase, "banner");
        WindowParent = up.gameObject;
        WindowParent.transform.localPosition = new Vector3(0f, 250f, -1600f );
        up.clipping = UIDrawCall.Clipping.SoftClip;
        // The clip spans x -210 to 210, so a label starting at x 220 begins just outside and fades
        // in through the 40-unit soft edge.
        up.clipRange = new Vector4(0, 0, 420, 54);
        up.clipSoftness = new Vector2(40, 1);


        //创造中间的白色底色
        CYDATO.FUI.SpriteWithId(WindowParent, 2064, UIWidget.Pivot.TopLeft ,null);


        mCurBanner = this.GetBanner();

        if (mCurBanner == null) {
            LUtil.LogError("create banner error, no msg");
            return;
        }
        mCurBanner.Makelabel(WindowParent, OnLabelMoveEnd);
    }

    private void DestoryUI()
    {
        //当label完成后需要销毁label和ui
        GameObject.DestroyImmediate(WindowParent);
        WindowParent = null;
    }

    public void Show(EN_LEVEL lv , string msg , int berforeIcon = 0, uint fxId = 0) {
        if (Main.Instance.IsAppPause)
            return;

        msg = this._FixText(msg);
        UIBanner_cell cell = new UIBanner_cell(lv, msg, berforeIcon, fxId);
        AddBanner(cell);
        // A count of 1 means the new cell is the only one queued, so nothing is playing yet; any
        // other new cell waits in its list.
        if (GetWholeCount() == 1) {
            CreateUI();
        } else {
            if (mCurBanner == null)
            {
                LUtil.LogError("show banner, count is not zero , but cur banner is null");
            } else {
                if (lv == EN_LEVEL.SUPER_HIGH && mCurBanner.Lv != EN_LEVEL.SUPER_HIGH)
                {
                    // The interrupted cell loses its widgets but stays at the head of its list, so
                    // it replays from the start once the higher levels drain.
                    mCurBanner.Destory();
                    DestoryUI();
                    CreateUI();
                } 
            }
        }
    }

    /// <summary>
    /// Rebuilds the panel for any queued banners, for example after CreateUI skipped them in the
    /// opening scene.
    /// </summary>
    public void Continue() {
        if (this.GetBanner() == null)
            return;
        CreateUI();
    }

    /// <summary>
    /// label移动结束，切换到下一个或者结束
    /// </summary>
    private void OnLabelMoveEnd(UITweener tween , object arg = null)
    {
        //获取一个banner, 如果banner为空,销毁UI。
        if (mCurBanner == null)
        { 
            // Without a current cell there is nothing to advance, so the panel is torn down.
            LUtil.LogError("banner label move end, but cell is null");
            DestoryUI();
            return;
        }

        // Removes by reference, so a duplicate message is a separate cell and is kept.
        mBanners[mCurBanner.Lv].Remove(mCurBanner);
        mCurBanner.Destory();

        mCurBanner = GetBanner();
        if (mCurBanner == null)
        {
            DestoryUI();
            return;
        }

        // The next label reuses the same panel instead of rebuilding it.
        mCurBanner.Makelabel(WindowParent, OnLabelMoveEnd);
    }

    //取消换行，取消\n前的所有空格,消除 \r
    private string _FixText(string txt) {
        if (string.IsNullOrEmpty(txt))
            return "";
        // Characters are removed with nothing put in their place, so "Line1\nLine2" becomes
        // "Line1Line2"; the second Replace removes the two-character backslash-n sequence found in
        // text data.
        txt = txt.Replace("\n", "");
        txt = txt.Replace("\\n", "");
        txt = txt.Replace("\r", "");
        
        return txt ;
    }






}
