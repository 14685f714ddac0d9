/*
 * Supplies the game's implementations of the UI library's base hooks, and adds helpers for item
 * buttons and UI effects. The overrides play click sounds, look up icons, fonts, label styles and
 * tween settings from game tables, and hide or restore the main and battle UI as panels open and
 * close. Item buttons can open an item tip through OnClickItem, which receives an
 * ItemPressCallArg. Centered effects go through a static queue, so only one is spawned at a time:
 * each starts when it reaches the head and is removed when its instance is destroyed. A scene
 * change clears the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// Click payload for item buttons: the item to show, plus the UI and argument handed to the tip
/// window.
/// </summary>
public class ItemPressCallArg
{
	public uint itemId;
	public FUIManage backUI;
	public object backUiArg;

	public ItemPressCallArg(uint id, CYDATO.FUIManage ui, object arg)
	{
		this.itemId = id;
		this.backUI = ui;
		this.backUiArg = arg;
	}
}
public class CYDATOEx : CYDATOBase
{
	/// <summary>
	/// UIAnimation returns one of these values to name the channel that finishes last; 0 means no
	/// channel ran.
	/// </summary>
	private const int TweenPos = 1;
	private const int TweenRot = 2;
	private const int TweenScal = 3;
	private const int TweenAlpha = 4;

	public override void FEventCallBack(FEventType evenType, object backArg) {
		switch (evenType) {
			case FEventType.None:
				break;
			case FEventType.OnHover:
				break;
			case FEventType.OnPress:
				// The argument is the press state, so the click sound plays on release (false),
				// not on press.
				bool isPress = (bool) backArg;
				if (!System.Convert.ToBoolean(isPress))
					LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.CLICK);
				break;
			case FEventType.OnSelect:
				break;
			case FEventType.OnClick:
				LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.CLICK);
				break;
			case FEventType.OnDoubleClick:
				break;
			case FEventType.OnDrag:
				break;
			case FEventType.OnDrop:
				break;
			case FEventType.OnInput:
				break;
			case FEventType.OnTooltip:
				break;
			case FEventType.OnScroll:
				break;
			case FEventType.OnKey:
				break;
			case FEventType.OnUpdate:
				break;
			case FEventType.OnEnable:
				break;
			case FEventType.OnDisable:
				break;
			case FEventType.OnDestroy:
				break;
			case FEventType.OnUnActive:
				break;
			case FEventType.OnBeforeDestory:
				break;
			case FEventType.OnLongPress:
				break;
			case FEventType.OnLongClick:
				break;
			case FEventType.OnStart:
				break;
			case FEventType.OnGUI:
				break;
			case FEventType.OnCoroutine:
				break;
			case FEventType.OnLongAndClick:
				break;
		}
	}

	/// <summary>
	/// Returns null when the item id has no table row; otherwise builds the button from that row.
	/// </summary>
	public static CYDATO.FUIButton ButtonItem(uint itemID, GameObject go, Vector2 pos, float scale = 1, int cnt = -1, bool isMakeTip = false, int labelId = 10102315, FUIManage backUI = null, object backUiArg = null) {
		ECsvItem csvItem = null;
		if (!LSingleton<MCsv>.Instance.TryGetValue(itemID, out csvItem))
			return null;

		return ButtonItem(csvItem, go, new Vector2(pos.x, pos.y), scale, cnt, isMakeTip, labelId, backUI, backUiArg);
	}

	public static CYDATO.FUIButton ButtonItem(ECsvItem csvItem, GameObject go, Vector2 pos, float scale = 1, int cnt = -1, bool isMakeTip = false, int labelId = 10102315, FUIManage backUI = null, object backUiArg = null) {
		if (csvItem == null)
			return null;
		
		// The background comes from EQUIPMENT_BOTTOM at index color - 1, so item colors start at
		// 1: color 1 uses index 0.
		CYDATO.FUIButton button = CYDATO.FUI.TwoSpriteButtonWidthId(go, SCommon.EQUIPMENT_BOTTOM[csvItem.color - 1], csvItem.icon);
		button.LocalPosition = pos;
		// A cnt of -1 means no count label. Otherwise the number is drawn bottom-right, 13 left of
		// and 6 above the centre anchor.
		if (cnt != -1) {
			Vector3 vec3 = CYDATO.FUITool.GetAnchorPos(UIAnchor.Side.Center, button.LocalScal);
			CYDATO.FUI.Label(button.GameObj, cnt.ToString(), labelId, UIWidget.Pivot.BottomRight, new CYDATO.FVector2(vec3.x - 13, vec3.y + 6));
		}

		//按钮打开tip界面
		if (isMakeTip) { 
			// The button keeps this payload and passes it to OnClickItem as Arguments.
			button.AddEvent(CYDATO.FEventType.OnClick, OnClickItem, new ItemPressCallArg(csvItem.id, backUI, backUiArg));
		}
			

		// Only x and y are scaled; z stays at 1.
		button.transform.localScale = new Vector3(scale, scale, 1); 
		return button;
	}

	public static void OnClickItem(object ReceiveObj, object Arguments, object n) {
		// Arguments must be an ItemPressCallArg. The item id is set on the tip singleton before
		// CreateUI builds the tip.
		ItemPressCallArg callArg = (ItemPressCallArg)Arguments;

		TipsSingleton<UIItemTips>.Instance.mItemid = callArg.itemId;
		TipsSingleton<UIItemTips>.Instance.CreateUI(callArg.backUI, callArg.backUiArg);
	}

	public static CYDATO.FUIButton ButtonRes(SCommon.Money resType, GameObject go, Vector2 pos, float scale = 1, int cnt = -1) {
		// Uses the same layout as ButtonItem, with a fixed background id and the icon for the
		// money type; it never adds a tip handler.
		CYDATO.FUIButton button = CYDATO.FUI.TwoSpriteButtonWidthId(go, 6031, SCommon.MoneyIcon(resType));
		button.LocalPosition = pos;
		if (cnt != -1) {
			Vector3 vec3 = CYDATO.FUITool.GetAnchorPos(UIAnchor.Side.Center, button.LocalScal);
			CYDATO.FUI.Label(button.GameObj, cnt.ToString(), 10102315, UIWidget.Pivot.BottomRight, new CYDATO.FVector2(vec3.x - 13, vec3.y + 6));
		}
		button.transform.localScale = new Vector3(scale, scale, 1); 
		return button;
	}

    /// <summary>
    /// CreateCallBack receives the spawned effect's transform and the caller's parameter;
    /// DestroyCallBack receives the destroyed instance's id.
    /// </summary>
    public delegate void CreateCallBack(Transform inst, object param);
    public delegate void DestroyCallBack(int instanceID);

    private class ShowFxAtUiArg
    {
        public uint id;
        public CreateCallBack createCall = null;
        public object arg = null;
        public DestroyCallBack destoryCall = null;
    }

    private class ShowFxAtUiPosArg
    {
        public uint id;
        public CYDATO.FUITool.PanelType panelType;
        public CYDATO.FVector2 pos;
        public CreateCallBack createCall = null;
        public object arg = null;
        public AssetHandler.AssetHandlerCallBack destoryCall = null;
    }

    /// <summary>
    /// The head entry is the effect that is currently loading or alive. It stays queued until
    /// OnFxDestory dequeues it.
    /// </summary>
    private static Queue<ShowFxAtUiArg> fx_list = new Queue<ShowFxAtUiArg>();

    public static void ShowFxAtUiCenter(uint fxId, CYDATOEx.CreateCallBack createCallBack = null, object cParam = null, CYDATOEx.DestroyCallBack destoryCall = null)
    {
        ShowFxAtUiArg arg = new ShowFxAtUiArg();
        arg.id = fxId;
        arg.createCall = createCallBack;
        arg.arg = cParam;
        arg.destoryCall = destoryCall;

        //把要创建得特效存起来(因为同样特效不能loading多次通知)
        fx_list.Enqueue(arg);
        // A count above one means the head is still in progress, so this request waits. For
        // example, with calls A, B and C, A spawns at once while B and C wait; when A is
        // destroyed, B starts.
        if (fx_list.Count > 1)//处理中
            return;
        DoFx();
    }

    public static AssetHandler ShowFxAtUiPos(uint fxId, GameObject parent, FUITool.PanelType panelType, CYDATO.FVector2 pos, CYDATOEx.CreateCallBack createCallBack = null, object cParam = null, AssetHandler.AssetHandlerCallBack destoryCall = null)
    {
        // Spawns directly under parent, bypassing the queue. Any exception, including one from a
        // null parent, is logged and null is returned.
        try
        {
            ShowFxAtUiPosArg arg = new ShowFxAtUiPosArg();
            arg.id = fxId;
            arg.createCall = createCallBack;
            arg.arg = cParam;
            arg.destoryCall = destoryCall;
            arg.panelType = panelType;
            arg.pos = pos;
            // destoryCall goes straight to the spawner; OnFxCreateUIPos does not read the copy
            // stored in arg.
            return AssetManager<FxManager>.Instance.ReqEasySpawn(arg.id, parent.transform, OnFxCreateUIPos, arg, destoryCall);
        }
        catch(System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
        return null;
    }

    private static void DoFx()
    {
        // Peek, not Dequeue: the entry must stay at the head so that OnFxDestory can take it and
        // ShowFxAtUiCenter's count check sees work in progress.
        ShowFxAtUiArg arg = fx_list.Peek();
        AssetManager<FxManager>.Instance.ReqEasySpawn(arg.id, FUITool.CacheBase.transform, OnFxCreate, arg, OnFxDestory);
    }

    private static void OnFxDestory(AssetHandler hanlder)
    {
        // Returns without action when the queue was cleared, for example by OnChangeScene, while
        // an effect was still alive.
        if (fx_list == null || fx_list.Count < 1)
            return;
        ShowFxAtUiArg atui_arg = fx_list.Dequeue();
        if (atui_arg.destoryCall != null)
        {
            atui_arg.destoryCall(hanlder.InstanceID);
        }
        //处理以后的管理
        if (fx_list.Count > 0)
        {
            // Starts the next waiting effect, so queued effects are spawned one after another.
            DoFx();
        }
    }

    //创建特效
    private static void OnFxCreate(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            // Only a successful load is placed, at local z -1600 with unit scale. The create
            // callback below runs either way.
            hanlder.Xform.localPosition = new Vector3(0, 0, -1600);
            hanlder.Xform.localScale = Vector3.one;
        }

        ShowFxAtUiArg createParam = hanlder.CreateParam as ShowFxAtUiArg;
        if (createParam != null && createParam.createCall != null)
        {
            createParam.createCall(hanlder.Xform, createParam.arg);
        }
    }

    private static void OnFxCreateUIPos(AssetHandler handler)
    {
        var createParam = handler.CreateParam as ShowFxAtUiPosArg;
        // Without its argument there is no position, so placement and the callback are both
        // skipped.
        if (!LUtil.Verify(createParam != null, string.Empty))
            return;

        if (handler.IsSucc())
        {
            // Depth comes from the panel type: z is its integer value minus 10, so a value of 200
            // gives 190.
            handler.Xform.localPosition = new Vector3(createParam.pos.X, createParam.pos.Y, (int)createParam.panelType - 10);
            handler.Xform.localScale = Vector3.one;
        }

        if (createParam.createCall != null)
        {
            createParam.createCall(handler.Xform, createParam.arg);
        }
    }

    public override AtlasIcon GetAtlasIcon(int id) {
		ECsvAtlas_Icon iconAtlas = LSingleton<MIcon>.Instance.GetIconAtlas(id);
		// Returns null when the icon id has no atlas entry.
		if (iconAtlas == null)
			return null;

		return new AtlasIcon(iconAtlas.atlas, iconAtlas.icon);
	}

    public override UnityEngine.Object LoadUI(string name, bool isLoadBack = false)
    {
        return Main.AssetLoader.LoadUI(name, isLoadBack);
    }

	public override void OnChangeScene()
	{
		// Tears down the main, battle and purgatory UI, drops pending centered effects and clears
		// expend tips before the library's own scene-change handling.
		MainSingleton<UIMain>.Instance.DestoryUI();
		MainSingleton<UIBattle>.Instance.DestoryUI();
		MainSingleton<UIPurgatory>.Instance.DestoryUI();
        fx_list.Clear();
		LSingleton<UIExpendTips>.Instance.Clear();
		FUIManage.OnChangeScene();
        
    }

    public override float GetAtlasZ(string name)
    {
        return LSingleton<MIcon>.Instance.GetAtlasZ(name);
    }

    public override Font GetFont()
    {
        return Main.Instance.Font;
    }

    public override int UIAnimation( Transform tran, uint animaId, UITweener.OnFinished onFinish, object arg )
	{
		ECsvUiAnimation csv_atla = LSingleton<MCsv>.Instance.Get<ECsvUiAnimation>(animaId);

		bool bPos = false;
		bool bScal = false;
		bool bRot = false;
		bool bAlpha = false;
		float lifeTime = 0;
		int lifeTimeType = 0;
		// Returns 0 without starting any tween when the transform or the table row is missing.
		if (tran == null ||
			csv_atla == null) {
			return lifeTimeType;;
		} 

		// A channel runs only when its duration is positive and its target and curve exist; alpha
		// instead needs different from and to values. A channel's length is its duration plus its
		// delay.
		if (csv_atla.pos_time > 0 && 
			csv_atla.to_pos != null && 
			csv_atla.pos_animation != null) {
			bPos = true;
			lifeTime = csv_atla.pos_time + csv_atla.pos_delay;
			lifeTimeType = TweenPos;
		}

		if (csv_atla.scal_time > 0 && 
			csv_atla.to_scal != null &&
			csv_atla.scal_animation != null) {
			bScal = true; 
			float curScal = csv_atla.scal_time + csv_atla.scal_delay;
			// The comparison is strict, so on a tie the earlier channel keeps the finish callback,
			// in the order position, scale, rotation, alpha. For example, with position at 0.5+0
			// and scale at 0.3+0.4, scale ends last at 0.7, so 3 is returned.
			if (lifeTime < curScal) {
				lifeTime = curScal;
				lifeTimeType = TweenScal;
			}
		}

		if (csv_atla.rot_time > 0 && 
			csv_atla.to_rot != null &&
			csv_atla.rot_animation != null) {
			bRot = true; 
			float curRot = csv_atla.rot_time + csv_atla.rot_delay;
			if (lifeTime < curRot) {
				lifeTime = curRot;
				lifeTimeType = TweenRot;
			}
		}

		if (csv_atla.alpha_time > 0 && 
			csv_atla.from_alpha != csv_atla.to_alpha) {
			bAlpha = true; 
			float curAlpha = csv_atla.alpha_time + csv_atla.alpha_delay;
			if (lifeTime < curAlpha) {
				lifeTime = curAlpha;
				lifeTimeType = TweenAlpha;
			}
		}

		if (bPos) {
			CYDATO.FVector2 fromPos = csv_atla._from_pos;
			// With add_from set, both ends are offsets from the current local x and y. z is always
			// kept from the current position.
			if (csv_atla.add_from)
				fromPos = new CYDATO.FVector2(tran.gameObject.transform.localPosition.x + fromPos.X, tran.gameObject.transform.localPosition.y + fromPos.Y);
			CYDATO.FVector2 toPos = csv_atla._to_pos;
			if (csv_atla.add_from)
				toPos = new CYDATO.FVector2(tran.gameObject.transform.localPosition.x + toPos.X, tran.gameObject.transform.localPosition.y + toPos.Y);
			// Only the channel that ends last receives onFinish, so the callback fires once, when
			// the whole animation is done.
			UITweener top = UITweener.BeginTweenPosition(tran.gameObject,
				new Vector3(fromPos.X, fromPos.Y, tran.localPosition.z), 
				new Vector3(toPos.X, toPos.Y, tran.localPosition.z), 
				csv_atla.useCenter,
				(lifeTimeType == TweenPos) ? onFinish : null, 
				arg,
				csv_atla.pos_time,
				csv_atla.method,
				csv_atla.style,
				csv_atla.pos_delay);
			top.animationCurve = new AnimationCurve(csv_atla._pos_animation);
		}
			
		if (bScal) {
			UITweener tos = UITweener.BeginTweenScale(tran.gameObject, 
				new Vector3(csv_atla._from_scal.X, csv_atla._from_scal.Y, 1), 
				new Vector3(csv_atla._to_scal.X, csv_atla._to_scal.Y, 1), 
				csv_atla.useCenter,
				(lifeTimeType == TweenScal) ? onFinish : null, 
				arg,
				csv_atla.scal_time,
				csv_atla.method,
				csv_atla.style,
                true,
				csv_atla.scal_delay);
			tos.animationCurve = new AnimationCurve(csv_atla._scal_animation);
		} 
			
		if (bRot) {
			UITweener tor = UITweener.BeginTweenRotation(tran.gameObject, 
				new Vector3(csv_atla._from_rot.X, csv_atla._from_rot.Y,csv_atla._from_rot.Z), 
				new Vector3(csv_atla._to_rot.X, csv_atla._to_rot.Y, csv_atla._to_rot.Z), 
				csv_atla.useCenter,
				(lifeTimeType == TweenRot) ? onFinish : null, 
				arg,
				csv_atla.rot_time,
				csv_atla.method,
				csv_atla.style,
				csv_atla.rot_delay);
			tor.animationCurve = new AnimationCurve(csv_atla._rot_animation);
		} 

		if (bAlpha) {
			UITweener.BeginTweenAlpha(tran.gameObject,
				csv_atla.from_alpha, 
				csv_atla.to_alpha, 
				csv_atla.useCenter,
				(lifeTimeType == TweenAlpha) ? onFinish : null, 
				arg,
				csv_atla.alpha_time,
				csv_atla.method,
				csv_atla.style,
				csv_atla.alpha_delay,
				csv_atla._alpha_animation);
		} 
		return lifeTimeType;
	} 
	public override void SetLabel( ref UILabel label, Transform transform, int style )
	{
		EFont eFont = LSingleton<MFont>.Instance.GetFont(style);
		// style is a font table id; its entry sets the font, spacing, scale, colour and effect
		// settings.
		label.font = FUITool.GetFont(eFont.style, eFont.spacing);
        transform.localScale = eFont.scal;
		label.color = eFont.color;
		label.effectStyle = eFont.effect;
		label.effectColor = eFont.effectColor;
		label.effectDistance = eFont.effectDistance;
	}
	public override void UIPanelDestory()
	{
		// Reverses UIPanelCreate by showing the main and battle UI again; the item tip is not
		// shown while a scene is loading.
		MainSingleton<UIMain>.Instance.Active = true;
		MainSingleton<UIBattle>.Instance.Active = true;

        if (Main.Instance != null
            && Main.Instance.SceneLoader != null
            && !Main.Instance.SceneLoader.IsSceneLoading)//场景切换过程不主动显示Tips
        {
            LSingleton<CItemTips>.Instance.Show();
        }
    }

	public override void PlayVoice(int voice_type)
    {
        // Sounds are skipped until the download flag is set.
        if (GlobalStates.IsDownloaded)
            LSingleton<CAudio>.Instance.PlayVoice((VOICE_T)voice_type);
    }

	public override void UIPanelCreate()
	{
        // Opening a panel cancels the role's pending move callback and clears path data, then
        // hides the main and battle UI until UIPanelDestory runs.
        if (LSingleton<MRole>.Instance.eRole != null
		    && LSingleton<MRole>.Instance.eRole.ctrl != null)
        {
            LSingleton<MRole>.Instance.eRole.ctrl.ClearMoveCall();
        }
		LSingleton<CFindPath>.Instance.ClearData();

		MainSingleton<UIMain>.Instance.Active = false;
		MainSingleton<UIBattle>.Instance.Active = false;
	}

    public override CYDATO.FVector2 UiAnimationFromPos(uint id)
    {
        // Assumes a table row exists for id, and returns only its start position.
        var csv = LSingleton<MCsv>.Instance.Get<ECsvUiAnimation>(id);
        return csv._from_pos;
    }

    public override void OnCloseAnyUi()
    {
        LSingleton<UINewbieGuide>.Instance.OnCloseAnyUi();
    }

    public override int GetVersion()
    {
        return Version.version;
    }
    
} //End Class
