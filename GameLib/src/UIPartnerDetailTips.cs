using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UIPartnerDetailTips : TipsSingleton<UIPartnerDetailTips>
{
    /// <summary>
    /// The partner model shown on the stage. A drag rotates it, and it is despawned before the
    /// window is destroyed or when the UI is built again.
    /// </summary>
    private EActor mActor;
    /// <summary>
    /// Chooses which tips window is reopened when a press on the background closes this one. With
    /// none, nothing is reopened.
    /// </summary>
    public enum Next      //下一个界面的接口
    {
        none, 
        role, 
        partner, 
        item
    }
    /// <summary>
    /// Built once per equipment button and boxed as that button's click argument. OnClickItem
    /// unpacks it and passes the weapon and the return context to the equipment tips.
    /// </summary>
    public struct Args
    {
        public CreateArgs mCreateArgs;      //创建接口
        public EItem mWeapon;               //装备
    }

    /// <summary>
    /// The return context. DoJumpUi copies it back into the public fields below and rebuilds, which
    /// restores the same player and the same next jump.
    /// </summary>
    public struct CreateArgs
    {
        public Next mNext;              //返回之后的跳转
        public object mNextArgs;          //下一个参数
        public EItem mNextItem;        //如果装备有装备查看的要求
        public EPlayer mPlayer;         //显示的人
    }

    private FUIPanel mBasePanel = null;                     //最外面面板
    private FUISprite mBaseCover = null;       //整体覆盖面

    public EPlayer mPlayer = null;                          //显示的人
    public Next mNext = Next.none;                          //下一个界面各类

    public object mNextArgs = null;                         //下一个参数
    public EItem mNextItem = null;                          //如果装备有装备查看的要求

    /// <summary>
    /// One handle per effect spawned on a high-quality equipment button. BeforeDestoryUI releases
    /// them all and empties the list.
    /// </summary>
    public List<AssetHandler> mEquipmentFx = new List<AssetHandler>();

    protected override void OnCreateUI() 
    {
        // Every press on the window parent reaches OnPressDestory. Its boolean backargs decides
        // whether the stored next window is opened.
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory);      //底板监听关闭事件
        Vector3 v = FUITool.GetScreenScal();            //获取整体比例
        // The cover is sized by the screen scale so it fills the whole view.
        mBaseCover = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(v.x, v.y, 0, 0));        //用精灵当底板  可以整体加透明度 淡出整体
        mBaseCover.Alpha = 0.7f;                                 //添加透明度
        mBasePanel = new FUIPanel(Center, "tipsPanel", 3070);        //创建主面板
        mBasePanel.LocalScal = new Vector3(628, 640);
        mBasePanel.LocalPosition = new Vector3(-32, 0, 0);
        mBasePanel.AddCollider();

        // mPlayer must be set before CreateUI, because it is dereferenced here. The partner level
        // is the key into the level table, and aide_name is shown after the "partner" text.
        ECsvExpLvl exp = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(mPlayer.partner.level);
        string str = LSingleton<MCsv>.Instance.Str("partner");
        new FUILabel(new FUIPanel(mBasePanel.GameObj, "name", 3059) { LocalPosition = new Vector3(0, 230)}.GameObj, str + " " + exp.aide_name, 11102315, new FVector2(0, 0), UIWidget.Pivot.TopLeft);

        FUIPanel stagePanel = new FUIPanel(mBasePanel.GameObj, "stagePanel", 9053);
        stagePanel.LocalPosition = new Vector3(0, -35);
        stagePanel.AddCollider();
        // Drag deltas on the stage panel reach OnDarg, which spins the actor.
        stagePanel.AddEvent(FEventType.OnDrag, OnDarg);
        //加角色
        if (mActor != null)
        {
            // A model left over from an earlier build is despawned first, so repeated CreateUI
            // calls do not stack models.
            AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            mActor = null; 
        }

        mActor = new EActor(mPlayer.partner.actorId);

        AssetManager<ActorManager>.Instance.UISpawn(mActor, mBasePanel.transform, new Vector2(0, -150));


        FUIPanel combat = new FUIPanel(mBasePanel.GameObj, "combat", 2064);
        combat.LocalScal = new Vector3(275, 40);
        combat.LocalPosition = new Vector3(53, -165);
        FUISprite com_bj = FUISprite.Create(combat.GameObj, 1052, new FVector2(-80, 0), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(com_bj);
        UIFontSprite fonts = new UIFontSprite(combat.GameObj, mPlayer.partner.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        fonts.transform.localPosition = new Vector3(-28, 0, 0);
		
        Vector3 position = new Vector3(-207, 80);
        //显示装备
        for (int i = 0; i < 4; i++)
        {
            // Slots 0 to 3 are read in order. The first null slot ends the loop, so any slots
            // after it are not shown.
            var weapon = mPlayer.partner.weapons[i];
            FUIButton btn = null;
            if (weapon == null) break;
            var tem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)weapon.typeId);
            int icon_id = tem.icon;
            int color_id = tem.color;
			
            Args args = new Args();
            args.mCreateArgs.mNext = mNext;  
            args.mCreateArgs.mNextArgs = mNextArgs; 
            args.mCreateArgs.mNextItem = mNextItem;
            args.mCreateArgs.mPlayer = mPlayer;
            args.mWeapon = weapon;

            // The background is indexed by color_id - 1, so color 1 uses entry 0 and color_id must
            // be at least 1.
            btn = new FUIButton(mBasePanel.GameObj, UIBaseSystem.EQUIPMENT_BOTTOM[color_id - 1], icon_id, "", -1);
            btn.AddEvent(FEventType.OnClick, OnClickItem, args);

            // Only color 3 and above can get an effect. EQUIPMENT_FX is indexed from color 3, so
            // color 3 uses entry 0.
            if (color_id >= 3)
            {
                if (weapon.IsShowFx())
                {
                    AssetHandler fxhandler = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)UIBaseSystem.EQUIPMENT_FX[color_id - 3], new Vector3(0, 0, -20), Vector3.zero, btn.GameObj.transform);
                    mEquipmentFx.Add(fxhandler);
                }
            }


            // The buttons form a 2x2 grid. Slot 0 sits at (-207,80) and slot 1 at (207,80) after
            // the +414 step. At i=1 (i+1)%2 is 0, so the position resets to (-207,-100) for slot
            // 2, and slot 3 lands at (207,-100).
            btn.LocalPosition = position;
            if((i+1)%2==0) position = new Vector3(-207, -100);
            else position += new Vector3(414, 0);
        }
        //显示声灵
        string[] zy_name = new string[] { LSingleton<MCsv>.Instance.Str("PartnerHerosoul9"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10") };
        Vector3 position2 = new Vector3(-150, -227);
        // Four soul slots. Slot 0's label uses one text key and slots 1 to 3 share another.
        for (int i = 0; i < 4; i++)
        {
            FUIButton btn = null;
            // pos picks one of three looks: -1, 0, or any other value, which shows the soul's own
            // icon. Only that last case gets a click handler.
            int pos = mPlayer.partner.mSouls[i].pos;
            if (pos == -1)
            {
                btn = new FUIButton(mBasePanel.GameObj, 9050, 9081);
                btn.LocalScal = new Vector3(70, 70);
                btn.BackSprite.Active = false;
                btn.BackSprite.LocalScal = new Vector3(75, 95);
            }
            else if (pos == 0)
            {
                btn = new FUIButton(mBasePanel.GameObj, 9050, 9085, 9052);
                btn.LocalScal = new Vector3(70, 70);
                btn.BackSprite.Active = false;
                btn.FrontSprite.Active = false;
                btn.BackSprite.LocalScal = new Vector3(75, 95);
                btn.MiddleSprite.LocalScal = new Vector3(70, 70);
            }
            else
            {
                btn = new FUIButton(mBasePanel.GameObj, 9050, mPlayer.partner.mSouls[i].icon, 9052);
                btn.LocalScal = new Vector3(70, 70);
                btn.BackSprite.Active = false;
                btn.FrontSprite.Active = false;
                btn.BackSprite.LocalScal = new Vector3(75, 95);
            }
            
            new FUILabel(btn.GameObj,zy_name[i], 10102315, new FVector2(0, -56), UIWidget.Pivot.TopLeft);
            btn.LocalPosition = position2;
            // Only the first slot shows its back sprite.
            if (i == 0)
                btn.BackSprite.Active = true;
            if (pos != -1 && pos != 0)
                btn.AddEvent(FEventType.OnClick, OnHerosoulTip, i);
            // Slots are 106 apart, starting at x=-150: -150, -44, 62, 168.
            position2 += new Vector3(106, 0);
        }
    }

    public void OnHerosoulTip(object obj, object args, object backargs)
    {
        // args is the slot index boxed when the handler was added. The return context is copied
        // first, so the soul tips can navigate back the same way this window does.
        int i = (int)args;
        TipsSingleton<UIHerosoulTips>.Instance.mNext = mNext;
        TipsSingleton<UIHerosoulTips>.Instance.mPlayer = mPlayer;
        TipsSingleton<UIHerosoulTips>.Instance.mNextArgs = mNextArgs; 
        TipsSingleton<UIHerosoulTips>.Instance.ShowWithSoul(mPlayer.partner.mSouls[i]);
    }

    /// <summary>
    /// 点击道具
    /// </summary>
    /// <param name="ReceiveObj"></param>
    /// <param name="Arguments"></param>
    /// <param name="n"></param>
    public void OnClickItem(object ReceiveObj, object Arguments, object n)
    {
        // The click argument is the Args struct boxed for this button. It is cast back by value.
        Args obj = (Args)Arguments;

        TipsSingleton<UIEquipmentTips>.Instance.mItem = obj.mWeapon;
        // Hands this window and the stored return context to the equipment tips along with the
        // chosen weapon.
        TipsSingleton<UIEquipmentTips>.Instance.CreateUI(this, obj.mCreateArgs);
    }

    private void OnItemSelect(object obj, object args, object backargs)
    {
    }


    protected override void BeforeDestoryUI()
    {
        // The actor and effects are released here, before teardown. Clearing the list stops a
        // later build from releasing stale handles.
        AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
        AssetManager<FxManager>.Instance.ReqDespawnArray(mEquipmentFx.ToArray());
        mEquipmentFx.Clear();
    }

    protected override void OnDestoryUI() 
    {
        LUtil.Log("------------UIPartnerDetailTips - OnDestoryUI-----");
        // mPlayer is nulled, so it must be assigned again before the next CreateUI. mNext and
        // mNextArgs are left as they are.
        mActor = null;
        mBasePanel = null;
        mBaseCover = null;
        mPlayer = null;
    }

    public override void DoJumpUi(object arg)
    {
        // arg must be a boxed CreateArgs, or the cast throws. Its fields replace the current
        // state, and then the window is rebuilt.
        CreateArgs mag = (CreateArgs)arg;
        mNext = mag.mNext;
        mNextArgs = mag.mNextArgs;
        mNextItem = mag.mNextItem;
        mPlayer = mag.mPlayer;

        CreateUI();
    }

    private void OnPressDestory(object obj, object args, object backargs)
    {
        // backargs must be a boxed bool, or this cast throws.
        LUtil.Log("------------UIPartnerDetailTips - onPressDestroy----------backargs" + (bool)backargs);
        if ((bool)backargs)
        {
            // The role and partner cases expect mNextArgs to hold an EPlayer, and the item case
            // expects an EItem. A mismatch throws at the cast.
            switch (mNext)
            {
                case Next.role:
					EPlayer role =(EPlayer) mNextArgs;
					TipsSingleton<UIRoleDetailTips>.Instance.mPlayer = role;
                    TipsSingleton<UIRoleDetailTips>.Instance.CreateUI();
                    break;
                case Next.partner:
					EPlayer parter =(EPlayer)mNextArgs;
					// The partner case reopens this same singleton with the other player.
					TipsSingleton<UIPartnerDetailTips>.Instance.mPlayer = parter;
                    TipsSingleton<UIPartnerDetailTips>.Instance.CreateUI();
                    break;
                case Next.item:
					EItem item = (EItem)mNextArgs;
                    // The equipment tips are set to come back to a partner view of the current
                    // mPlayer.
                    TipsSingleton<UIEquipmentTips>.Instance.mNext = UIEquipmentTips.Next.partner;
                    TipsSingleton<UIEquipmentTips>.Instance.mNextArgs = mPlayer;
                    TipsSingleton<UIEquipmentTips>.Instance.mItem = item;
                    TipsSingleton<UIEquipmentTips>.Instance.mFlag  = false;

                    TipsSingleton<UIEquipmentTips>.Instance.CreateUI();
                    break;
            }
            // The jump target is cleared so a later press does not open it again.
            mNext = Next.none;
            mNextArgs = null;
        }
        
        
    }

    private void OnDarg(object obj, object arg, object d) 
	{
        // d is the drag delta. The model spins about its vertical axis by the negated x movement,
        // so a drag of +10 on x turns it by -10 degrees.
        Vector2 drage = (Vector2)d;
        // A drag can arrive after the actor was cleared, or before its transform exists.
        if (
            mActor != null && 
            mActor.xform != null 
		)
		{
            mActor.xform.Rotate(Vector3.up, -drage.x); 
		}
    }
}
