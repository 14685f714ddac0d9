/*
 * Drives the left-hand panel of soul merging. It builds the widgets for one main soul, previews
 * how much experience a merge would add, and then animates the level, combat value and experience
 * bar rising to the merged values. Create builds the panel under a root object, Clear tears it
 * down, and SetSoul binds a soul and shows its settled values. A merge runs in order:
 * SaveOldSoulDataDisableButton snapshots level, exp and combat, SpawnMergeEffect redisplays that
 * snapshot and sets how far the bar must travel, and the button's update callback then steps the
 * display forward until SetShowSliderFxDone snaps it to the soul's current values.
 */
using CYDATO;
using System;
using System.Collections.Generic;
using UnityEngine;

// 合魂左侧单个魂animotor控制
// 1、修改数据，开始动画
// 2、逻辑: 显示粒子和进度条
// 3、由于动画是可能叠加播放， 每次都需要设定当前值和最终值

internal class UIHerosoulAddExp
{
    /// <summary>
    /// Inputs for Create: RootObject parents the panel, PanelPos places it, the two handlers go to
    /// the soul icon's click and the merge button, and Parent is kept as mParentWindow.
    /// </summary>
    public struct CreateParam
    {
        public GameObject RootObject;
        public FEventHandle OnMainSoulButtonLongAndClick;
        public FEventHandle OnSure;
        public FUIManage Parent;
        public string ButtonText;
        public Vector3 PanelPos;
    }

    /// <summary>
    /// Calls Clear first so a repeated Create destroys the previous panel instead of stacking a
    /// second one; any exception is logged and the panel may be left partly built.
    /// </summary>
    public void Create( CreateParam cp )
    {
        try
        {
            Clear();
            mParentWindow = cp.Parent;
            // 魂动画
            mMergeLeft = FUITool.AddEmptyObject( cp.RootObject, "left" );
            mMergeLeft.transform.localPosition = cp.PanelPos;
            FUI.SpriteWithId( mMergeLeft, 5004, UIWidget.Pivot.TopLeft, new FVector4( 560, 540, 0, 0 ) );
            // 合魂
            FUIButton button = FUI.OneSpriteButtonWidthId( mMergeLeft, 9050, new FVector4( 0, 0, -150, 176 ) );
            ( button.AddEvent( FEventType.OnLongAndClick, OnMainSoulButton ) as IFOnLongAndClick ).gap = 0.8f;
            mOnClickMainSoul = cp.OnMainSoulButtonLongAndClick;

            // 长按后需要提示信息， 因此修改此结构
            ( button.AddEvent( FEventType.OnUpdate, OnShowSliderFxUpdate ) as IFOnUpdate ).Times = 0.05f;

            mMainSoulName = FUI.Label( mMergeLeft, "", UIHerosoulSelection.FONTS[ 0 ], UIWidget.Pivot.Center, new FVector2( -68, 202 ) );
            FUI.SpriteWithId( mMergeLeft, 1052, UIWidget.Pivot.TopLeft, new FVector4( 0, 0, -38, 156 ) );
            mMainSoulCoumbat = new UIFontSprite( mMergeLeft, "", EFontSpriteStyle.Hurt, EFrontSprite.None, 0.0f );
            mMainSoulCoumbat.LocalPosition = new Vector3( 14, 156 );

            // 填充
            FUI.Label( mMergeLeft, LSingleton<MCsv>.Instance.Str( "exp_slider", null ) + LSingleton<MCsv>.Instance.Str( "colon_Chain", null ), 10101815, UIWidget.Pivot.TopLeft, new FVector2( -152, 76 ) );
            FUISprite sp = FUISprite.Create( mMergeLeft, 1013, new FVector2( -80, 73 ), UIWidget.Pivot.Center );

            // mAfterSlider and mCurrentSlider share one position and both start empty: the first
            // shows the preview target of a merge, the second the soul's current fill.
            mAfterSlider = FUISprite.Create( mMergeLeft, 1018, new FVector2( -76, 73 ), UIWidget.Pivot.Center );
            mAfterSlider.LocalScal = new Vector3( 218, 16 );
            mAfterSlider.Type = UISprite.Type.Filled;
            mAfterSlider.FillDirection = UISprite.FillDirection.Horizontal;
            mAfterSlider.FillAmount = 0f;

            mCurrentSlider = FUISprite.Create( mMergeLeft, 1014, new FVector2( -76, 73 ), UIWidget.Pivot.Center );
            mCurrentSlider.Type = UISprite.Type.Filled;
            mCurrentSlider.FillDirection = UISprite.FillDirection.Horizontal;
            mCurrentSlider.FillAmount = 0f;
            
            // 等级
            FUI.SpriteWithId( mMergeLeft, 9089, UIWidget.Pivot.TopLeft, new FVector4( 0, 0, -16, 30 ) );
            FUI.Label( mMergeLeft, LSingleton<MCsv>.Instance.Str( "herosoul_level", null ), 10101815, UIWidget.Pivot.Center, new FVector2( -196, 30 ) );
            FUI.Label( mMergeLeft, LSingleton<MCsv>.Instance.Str( "herosoul_level", null ), 10101815, UIWidget.Pivot.Center, new FVector2( 46, 30 ) );
            mMainSoulLevel = FUI.Label( mMergeLeft, "", 10102315, UIWidget.Pivot.Center, new FVector2( -130, 30 ) );
            mMainToSoulLevel = FUI.Label( mMergeLeft, "", 10102315, UIWidget.Pivot.Center, new FVector2( 112, 30 ) );
            mAddLevelArrow = FUI.SpriteWithId( mMergeLeft, 10069, UIWidget.Pivot.TopLeft, new FVector4( 0, 0, 200, 30 ) );
            mAddLevelArrow.Active = false;
            // 合魂按钮
            mMergeButton = new FUIButton( mMergeLeft, 3075, 3072, 0, cp.ButtonText, 11102315 );
            mMergeButton.LocalPosition = new Vector3( 0, -220 );
            mMergeButton.AddEvent( FEventType.OnClick, cp.OnSure );
            // Stays disabled until CalculateNewExp receives more than 1 added exp.
            mMergeButton.Enable = false;
        }
        catch ( Exception e )
        {
            LUtil.LogError(e.ToString());
        }
    }

    public GameObject Root
    {
        get
        {
            return mMergeLeft;
        }
    }

    public void SetSoul( Soul soul )
    {
        // Does nothing before Create or after Clear, since every widget hangs under Root.
        if ( null == Root ) return;
        mMainSoul = soul;

        if ( soul != null )
        {
            // Reuses the icon sprite while it still exists, so switching souls only changes its
            // icon id.
            if ( null != mMainSoulSprite && null != mMainSoulSprite.transform )
            {
                mMainSoulSprite.IconId = soul.icon;
            }
            else
            {
                mMainSoulSprite = FUI.SpriteWithId( Root, soul.icon, UIWidget.Pivot.TopLeft, new FVector4( 0, 0, -150, 176 ) );
            }
            // FONTS is indexed by star minus one, so star must be at least 1 and within the FONTS
            // table.
            mMainSoulName.text = "[" + UIHerosoulSelection.FONTS[ soul.star - 1 ] + "]" + soul.name + "[-]";
            // Shows the soul's settled level, combat and fill, and ends any running animation.
            SetShowSliderFxDone();
        }
        else
        {
            onSetSoulNull();
        }
    }

    public FUIButton MainButton
    {
        get
        {
            return mMergeButton;
        }
    }

    public void Clear()
    {
        // Blanks the widgets and destroys the icon while the references are still set, before the
        // root holding them is destroyed.
        onSetSoulNull();

        if ( null != mMergeLeft )
        {
            UnityEngine.Object.Destroy( mMergeLeft );
            mMergeLeft = null;
        }

        mMainSoul = null;
        mMergeButton = null;
        mMainSoulSprite = null;
        mMainSoulName = null;
        mMainSoulCoumbat = null;
        mMainSoulLevel = null;
        mMainToSoulLevel = null;
        mAddLevelArrow = null;
        mAfterSlider = null;
        mCurrentSlider = null;
        isFxShowing = false;
        mParentWindow = null;
    }

    public Soul MainSoul
    {
        get
        {
            return mMainSoul;
        }
    }

    // 飘黄色动画
    public void SpawnMergeEffect()
    {
        if ( null != mMergeLeft )
        {
            // Spawns effect 15 under the panel; OnMergeFxCreate tweens it, and FxTweenDone
            // replaces it with effect 16.
            AssetManager<FxManager>.Instance.ReqEasySpawn( 15, new Vector3( 586, -36, -20 ), Vector3.zero, mMergeLeft.transform, OnMergeFxCreate, null, null, null, false );
        }

        // 这种处理有不完美之处，如果在动画创建前就被释放了，就会导致数据没有正确的处理
        try
        {
            if ( mMainSoul != null )
            {
                // Puts the pre-merge snapshot back on screen so the update callback can animate
                // from it toward the soul's current values.
                mMainSoulLevel.text = "Lv." + mLastMainSoulLevel.ToString();
                mMainSoulCoumbat.Content = mLastMainSoulCombat.ToString();
                ECsvExpLvl ShengjiData = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>( (uint)mLastMainSoulLevel );
                string strPetExp = string.Format( "pet{0}_exp", mMainSoul.star.ToString() );
                float exp = ShengjiData[ strPetExp ].ToFloat();
                mCurrentSlider.FillAmount = mLastMainSoulExp / exp;

                ECsvExpLvl ShengjiData2 = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>( (uint)mMainSoul.level );
                string strPetExp2 = string.Format( "pet{0}_exp", mMainSoul.star.ToString() );
                float exp2 = ShengjiData2[ strPetExp2 ].ToFloat();
                float afterExpFillAmount = mMainSoul.exp / exp2;
                // Total bar travel in full-bar units: new fraction minus old fraction plus levels
                // gained. Going from level 3 at 0.4 to level 4 at 0.95 gives 0.95 - 0.4 + 1 =
                // 1.55, which is about fifteen 0.1 steps.
                mAddFillAmount = afterExpFillAmount - mCurrentSlider.FillAmount + mMainSoul.level - mLastMainSoulLevel;
                isFxShowing = true;
            }
        }
        catch ( Exception e )
        {
            LUtil.LogError(e.ToString());
        }
    }

    // 对象变更前保存数据（每次合魂）
    public void SaveOldSoulDataDisableButton()
    {
        // Must run before the soul's values change, because SpawnMergeEffect compares this
        // snapshot with mMainSoul afterwards; MainSoul must be non-null here.
        mLastMainSoulExp = MainSoul.exp;
        mLastMainSoulLevel = MainSoul.level;
        mLastMainSoulCombat = MainSoul.combat;
        mMergeButton.Enable = false;
    }

    // 原始等级进度
    // 变化值（经验） -> 三种情况，不变，变1个等级，变1个以上等级
    // 变化值设定进度条
    public void CalculateNewExp( int addedExp )
    {
        if ( mMainSoul != null )
        {
            try
            {
                // Resets the display to the soul's real values before the preview is drawn over
                // them.
                SetShowSliderFxDone();
                Dictionary<uint, ECsvBase> ShengjiDatas = LSingleton<MCsv>.Instance.GetDict<ECsvExpLvl>();
                ECsvRoleAttr PetRegisterData = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>( (uint)mMainSoul.id );
                string strPetExp = string.Format( "pet{0}_exp", mMainSoul.star.ToString() );
                // Starts as the soul's exp within its level; after addedExp is added it carries
                // the remaining exp through the level table.
                int levelExpMax = mMainSoul.exp;
                ECsvExpLvl ShengjiData = ( ECsvExpLvl )ShengjiDatas[ (uint)mMainSoul.level ];
                float exp = ShengjiData[ strPetExp ].ToFloat();
                // 动画开始前的值
                float beginValue = mMainSoul.exp / exp;

                levelExpMax += addedExp;
                int lastLevel = mMainSoul.level;
                int level = lastLevel;

                // 设置等级显示
                mMainSoulLevel.text = "Lv." + lastLevel.ToString();

                exp = 0;
                // Spends the remaining exp level by level while it strictly exceeds that level's
                // cap. Example: level 3 with 40 exp, caps of 100 at level 3 and 150 at level 4,
                // adding 200: 240 > 100 moves to level 4 with 140 left, and 140 is not above 150,
                // so the preview is level 4 at 140/150. Exp exactly equal to a cap stays at that
                // level with a full bar.
                while ( true )
                {
                    // Stops at the end of the level table, and exp keeps the last cap that was
                    // read.
                    if ( !ShengjiDatas.ContainsKey( ( uint )level ) )
                    {
                        break;
                    }

                    ECsvExpLvl ShengjiData1 = ( ECsvExpLvl )ShengjiDatas[ ( uint )level ];
                    exp = ShengjiData1[ strPetExp ].ToFloat();
                    if ( levelExpMax > exp )
                    {
                        ++level;
                        levelExpMax -= ( int )exp;
                    }
                    else
                    {
                        break;
                    }
                }

                bool iUpLevel = lastLevel != level;
                // No level change and unchanged exp means nothing was added, so the preview is
                // hidden.
                if ( lastLevel == level && mMainSoul.exp == levelExpMax )
                {
                    mCurrentSlider.FillAmount = beginValue;
                    mAfterSlider.Active = false;
                    mAddLevelArrow.Active = false;
                }
                else
                {
                    mAfterSlider.Active = true;
                    // On a level-up the current bar is emptied because it belongs to the old
                    // level, and the arrow marks the new one; in both branches the preview bar
                    // pulses its alpha between 0.2 and 1.
                    if ( iUpLevel )
                    {
                        mCurrentSlider.FillAmount = 0f;
                        mAfterSlider.FillAmount = levelExpMax / exp;
                        mAfterSlider.Alpha = 0.2f;
                        mAfterSlider.TweenAlpha( 1.0f, 0.5f, 0.0f, null, null, UITweener.Style.PingPong );
                        mAddLevelArrow.Active = true;
                    }
                    else
                    {
                        mCurrentSlider.FillAmount = beginValue;
                        mAfterSlider.FillAmount = levelExpMax / exp;
                        mAfterSlider.Alpha = 0.2f;
                        mAfterSlider.TweenAlpha( 1.0f, 0.5f, 0.0f, null, null, UITweener.Style.PingPong );
                        mAddLevelArrow.Active = false;
                    }
                }
                // With 0 or 1 added exp the button stays off and the preview is cleared, even
                // though the bars were set above.
                if ( addedExp > 1 )
                {
                    // 处理文字
                    mMergeButton.Enable = true;
                    mMainToSoulLevel.text = "Lv." + level.ToString();
                }
                else
                {
                    mMergeButton.Enable = false;
                    mMainToSoulLevel.text = "";
                    mAfterSlider.FillAmount = 0f;
                    mAddLevelArrow.Active = false;
                }
            }
            catch ( Exception e )
            {
                LUtil.LogError(e.ToString());
            }
        }
        else
        {
            onSetSoulNull();
        }
    }

    // 魂进度动画
    private void OnShowSliderFxUpdate( object obj, object args, object n )
    {
        // Called on every update tick, but acts only between SpawnMergeEffect and
        // SetShowSliderFxDone.
        if ( !isFxShowing || null == mMainSoul ) return;
        bool bAbnormal = false;
        try
        {
            // [左]减少动画 [右]填充动画
            bool done = true;
            // The preview bar is hidden while the real bar animates.
            mAfterSlider.FillAmount = 0f;
            // Combat counts up by 6 per tick until it reaches the soul's combat.
            mLastMainSoulCombat += 6;
            if ( mLastMainSoulCombat < mMainSoul.combat )
            {
                done = false;
                mMainSoulCoumbat.Content = mLastMainSoulCombat.ToString();
            }

            // Each tick uses 0.1 of the remaining travel and adds 0.1 to the bar. Passing 1 wraps
            // the bar by the overflow and raises the shown level, so 0.95 becomes the next level
            // at 0.05.
            mAddFillAmount -= 0.1f;
            if ( mAddFillAmount > 0f )
            {
                done = false;
                float filling = mCurrentSlider.FillAmount + 0.1f;
                if ( filling >= 1f )
                {
                    ++mLastMainSoulLevel;
                    if ( mLastMainSoulLevel <= mMainSoul.level )
                    {
                        mMainSoulLevel.text = "Lv." + mLastMainSoulLevel.ToString();
                    }
                    else // 根据以上代码，此处应该一直不会执行
                    {
                        mAddFillAmount -= Mathf.RoundToInt( mAddFillAmount );
                    }
                    mCurrentSlider.FillAmount = filling - 1.0f;
                }
                else
                {
                    mCurrentSlider.FillAmount = filling;
                }
            }

            // Finishes only after both combat and the bar have caught up, then snaps everything to
            // the final values.
            if ( done )
            {
                // 出现动画完成
                SetShowSliderFxDone();
            }
        }
        catch ( Exception e )
        {
            LUtil.LogError(e.ToString());
            bAbnormal = true;
        }

        // An error also ends the animation, so it does not fail again on every tick.
        if ( bAbnormal ) SetShowSliderFxDone();
    }

    private void OnMergeFxCreate( AssetHandler hanlder )
    {
        if ( hanlder.IsSucc() )
        {
            // Moves the spawned effect over 0.6 seconds to the point where FxTweenDone spawns
            // effect 16, and passes the handler so that effect can be despawned.
            UITweener.BeginTweenPosition( hanlder.GO, Vector3.zero, new Vector3( -153, 144, -20 ), true, FxTweenDone, hanlder, 0.6f, UITweener.Method.EaseIn, UITweener.Style.Once, 0f, false, 0 );
        }
    }

    private void FxTweenDone( UITweener tween, object arg )
    {
        if ( null != arg )
        {
            AssetManager<FxManager>.Instance.ReqDespawn( ( AssetHandler )arg, 0 );
        }

        if ( null != mMergeLeft )
        {
            AssetManager<FxManager>.Instance.ReqEasySpawn( 16, new Vector3( -153, 144, -20 ), Vector3.zero, mMergeLeft.transform, null, null, null, null, true );
        }
    }

    // 动画结束，相关物体取消活动状态
    private void SetShowSliderFxDone()
    {
        try
        {
            if ( mMainSoul != null )
            {
                // The flag is cleared only when a soul is bound; with no soul the update callback
                // already returns early.
                isFxShowing = false;
                mMainSoulLevel.text = "Lv." + mMainSoul.level.ToString();
                mMainSoulCoumbat.Content = mMainSoul.combat.ToString();
                ECsvExpLvl ShengjiData = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>( ( uint )mMainSoul.level );
                string strPetExp = string.Format( "pet{0}_exp", mMainSoul.star.ToString() );
                float exp = ShengjiData[ strPetExp ].ToFloat();
                mCurrentSlider.FillAmount = mMainSoul.exp / exp;
            }
        }
        catch ( Exception e )
        {
            LUtil.LogError(e.ToString());
        }
    }

    // 主魂长按显示提示，点击回调
    private void OnMainSoulButton( object ReceiveObj, object Arguments, object backArg )
    {
        if ( mMainSoul == null ) return;
        // A long press (TimeOut) opens the soul's tips. A release closes open tips, or else
        // forwards the click to the handler from CreateParam.
        switch ( ( LongAndClickType )backArg )
        {
            case LongAndClickType.TimeOut:
                TipsSingleton<UIHerosoulTips>.Instance.ShowWithIndex( mMainSoul.pos, -1 );
                break;
            case LongAndClickType.Up:
                if ( TipsSingleton<UIHerosoulTips>.Instance.IsActive )
                {
                    TipsSingleton<UIHerosoulTips>.Instance.DestoryUI();
                }
                else if ( null != mOnClickMainSoul )
                {
                    mOnClickMainSoul( ReceiveObj, Arguments, backArg );
                }
                break;
        }
    }

    // 没魂的处理
    private void onSetSoulNull()
    {
        // Each widget is checked for null, so this also works before Create and during Clear.
        if ( mMainSoulSprite != null )
        {
            mMainSoulSprite.Destroy();
            mMainSoulSprite = null;
        }
        if ( null != mMainSoulName )  mMainSoulName.text = string.Empty;
        if ( null != mMainSoulCoumbat ) mMainSoulCoumbat.Content = "";
        if ( null != mMainSoulLevel ) mMainSoulLevel.text = "";
        if ( null != mMainToSoulLevel ) mMainToSoulLevel.text = "";
        if ( null != mAddLevelArrow ) mAddLevelArrow.Active = false;
        if ( null != mAfterSlider ) mAfterSlider.FillAmount = 0f;
        if ( null != mCurrentSlider ) mCurrentSlider.FillAmount = 0f;
        if ( null != mMergeButton ) mMergeButton.Enable = false;
    }

    private Soul mMainSoul = null;

    private GameObject mMergeLeft = null;
    private FUIButton mMergeButton = null;
    private FEventHandle mOnClickMainSoul = null;
    private FUISprite mMainSoulSprite = null;
    private FUILabel mMainSoulName = null;
    private UIFontSprite mMainSoulCoumbat = null;
    private FUILabel mMainSoulLevel = null;
    private FUILabel mMainToSoulLevel = null;
    private FUISprite mAddLevelArrow = null;
    private FUISprite mAfterSlider = null;
    private FUISprite mCurrentSlider = null;
    private bool isFxShowing = false;

    private int mLastMainSoulExp = 0;
    private int mLastMainSoulLevel = 0;
    private int mLastMainSoulCombat = 0;
    //左侧的战力

    private float mAddFillAmount = 0f;

    private FUIManage mParentWindow = null;
}
