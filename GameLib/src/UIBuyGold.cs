/*
 * Builds and runs the window for buying gold with diamonds. Open asks the shop for the current buy
 * data and builds the layout. RefreshItem then fills in the cost, the gold and the remaining
 * counts, and it is the only code here that can enable the confirm button. Confirming sends the
 * buy request at once when the cost is zero; otherwise a hint window sends it on accept. Both
 * paths disable the button again. A running gold-buy dynamic activity, read from its JSON info,
 * can replace the free-way text and add a discount badge to the confirm button.
 */
using UnityEngine;
using System.Text;
using System;
using LitJson;

public class UIBuyGold : CYDATO.UISingleton<UIBuyGold>
{
    private CYDATO.FUISprite Sprite_BG;
    private CYDATO.FUILabel Label_TopTitle;
    private CYDATO.FUIPanel Panel_Main;
    private CYDATO.FUISprite Sprite_Desc;
    private CYDATO.FUISprite Sprite_CostBG;
    private CYDATO.FUISprite Sprite_Cost;
    private CYDATO.FUILabel Label_Cost;
    private CYDATO.FUISprite Sprite_Gold;
    private CYDATO.FUILabel Label_Gold;
    private CYDATO.FUILabel Label_Desc;
    private CYDATO.FUILabel Label_Times;
    private CYDATO.FUILabel Label_Times_Extra;
    private CYDATO.FUIButton Button_Confirm;
    private CYDATO.FUIButton Button_Close;

    /// <summary>
    /// Last cost and gold passed to RefreshItem; OnConfirm reads them, so both stay 0 until the
    /// first refresh.
    /// </summary>
    private int m_Cost = 0;
    private int m_Gold = 0;

    public int Gold
    {
        // Returns the gold from the latest RefreshItem, or 0 before any refresh.
        get { return m_Gold; }
    }

    public void Open(CYDATO.FUIManage backUi = null, object backArg = null)
    {
        LSingleton<CShop>.Instance.ReqGetBuyGold(null, null);
        CreateUI(backUi, backArg);
    }

    protected override void OnCreateUI()
    {
        Sprite_BG = CYDATO.FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(606, 606, 0, 0));
        Sprite_BG.LocalPosition = new Vector3(-16, -16, Sprite_BG.LocalPosition.z);
        Sprite_BG.Name = "Sprite_BG";
        LUtil.UseVariable(Sprite_BG);

        // 标题
        Label_TopTitle = new CYDATO.FUILabel(Top, LSingleton<MCsv>.Instance.Str("BuyGold"), 12102315, new CYDATO.FVector2(-16, -92.5f), UIWidget.Pivot.TopRight);
        LUtil.UseVariable(Label_TopTitle);

        // 关闭按钮
        Button_Close = CYDATO.FUI.OneSpriteButtonWidthId(Top, 3222, null);
        Button_Close.LocalPosition = new Vector3(255, -114.0f, Button_Close.LocalPosition.z);
        Button_Close.AddEvent(CYDATO.FEventType.OnPress, OnClose);
        LUtil.UseVariable(Button_Close);

        Panel_Main = new CYDATO.FUIPanel(Center, "Panel_Main", 5004);
        Panel_Main.LocalScal = new Vector3(530, 490, 0);
        Panel_Main.LocalPosition = new Vector3(-16, -42, Panel_Main.LocalPosition.z);
        LUtil.UseVariable(Panel_Main);

        Sprite_Desc = CYDATO.FUISprite.Create(Panel_Main.GameObj, 3226, new CYDATO.FVector2(-180, 160), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(Sprite_Desc);
        Label_Desc = new CYDATO.FUILabel(Panel_Main.GameObj, LSingleton<MCsv>.Instance.Str("BuyGold_Desc"), 10102315, new CYDATO.FVector2(59, 161), UIWidget.Pivot.TopLeft);
        // For English, the description width is limited to 350.
        if (SConfig.IsEN())
        {
            Label_Desc.MaxWidth = 350;
        }

        Sprite_CostBG = CYDATO.FUISprite.Create(Panel_Main.GameObj, 3059, null, UIWidget.Pivot.TopLeft);
        Sprite_CostBG.LocalScal = new Vector3(500, 66);
        Sprite_CostBG.LocalPosition = new Vector3(0, 27, Sprite_CostBG.LocalPosition.z);
        LUtil.UseVariable(Sprite_CostBG);

        Sprite_Cost = CYDATO.FUISprite.Create(Panel_Main.GameObj, 3023, null, UIWidget.Pivot.TopLeft);
        Sprite_Cost.LocalPosition = new Vector3(-184, 27, Sprite_Cost.LocalPosition.z);
        // The initial "20" and "10000" text stays only until RefreshItem overwrites the cost and
        // gold labels.
        Label_Cost = new CYDATO.FUILabel(Panel_Main.GameObj, "20", 12102315, new CYDATO.FVector2(-131, 27), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(Sprite_Cost);
        LUtil.UseVariable(Label_Cost);

        CYDATO.FUISprite sign = CYDATO.FUISprite.Create(Panel_Main.GameObj, 9089, null, UIWidget.Pivot.TopLeft);

        sign.LocalPosition = new Vector3(-42.3f, 27, Sprite_Cost.LocalPosition.z);

        Sprite_Gold = CYDATO.FUISprite.Create(Panel_Main.GameObj, 3022, null, UIWidget.Pivot.TopLeft);
        Sprite_Gold.LocalPosition = new Vector3(32, 27, Sprite_Gold.LocalPosition.z);
        Label_Gold = new CYDATO.FUILabel(Panel_Main.GameObj, "10000", 12102315, new CYDATO.FVector2(103, 27), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(Sprite_Gold);
        LUtil.UseVariable(Label_Gold);

        // Both count labels start at 0 of 10 in the grey color that RefreshItem also uses for a
        // used-up count.
        string color = "10101315";
        string str = LSingleton<MCsv>.Instance.Str("BuyGold_Times", color, "0", "10");

        Label_Times = new CYDATO.FUILabel(Panel_Main.GameObj, str, 
            10102015, new CYDATO.FVector2(-106, -70), UIWidget.Pivot.Center);
        LUtil.UseVariable(Label_Times);
        str = LSingleton<MCsv>.Instance.Str("BuyGold_Times_Extra", color, "0", "10");

        Label_Times_Extra = new CYDATO.FUILabel(Panel_Main.GameObj, str,
            10102015, new CYDATO.FVector2(-106, -40), UIWidget.Pivot.Center);

        Button_Confirm = new CYDATO.FUIButton(Panel_Main.GameObj, 3074, LSingleton<MCsv>.Instance.Str("BuyGold_Confirm"), 11102315);
        Button_Confirm.LocalPosition = new Vector3(0, -130, Button_Confirm.LocalScal.z);
        Button_Confirm.AddEvent(CYDATO.FEventType.OnPress, OnConfirm);
        // Starts disabled; only RefreshItem enables it, and only when it finds purchases left.
        Button_Confirm.Enable = false;
        LUtil.UseVariable(Button_Confirm);

        var act = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Gold_Buy);

        bool isActProgress = false;
        string content = "";
        // The activity counts as running only when it is in Progress and its info JSON has a
        // "content" key; that text then replaces the free-way label.
        if(act != null && act.state == EDynamicActState.Progress && act.info != null)
        {
            JsonData json = JsonMapper.ToObject(act.info);
            if (json.Contains("content"))
            {
                content = json["content"].ToString();
                isActProgress = true;
            }
        }

        
        var button = new CYDATO.FUIButton(Panel_Main.GameObj, 3060, "", -1);
        button.LocalPosition = new Vector3(0, -211, Button_Confirm.LocalScal.z);

        button.BackSprite.LocalPosition = new Vector3(-220, 0, button.BackSprite.LocalPosition.z);
        // While the activity runs, the bottom button gets no press handler and no enlarged
        // collider, so it only shows the activity text.
        if (!isActProgress)
        {
            CYDATO.FUI.Label(Panel_Main.GameObj, LSingleton<MCsv>.Instance.Str("BuyGold_Free"), 10102315,
                UIWidget.Pivot.Center, new CYDATO.FVector2(-189, -211));

            button.BoxCollider.size = new Vector3(490, 56);
            button.AddEvent(CYDATO.FEventType.OnPress, OnFreeWay);
        }
        else
        {
            CYDATO.FUI.Label(Panel_Main.GameObj, content, 10102315,
                UIWidget.Pivot.Center, new CYDATO.FVector2(-189, -211));
        }



        // add corner act
        if(isActProgress && Button_Confirm != null)
        {
            JsonData json = JsonMapper.ToObject(act.info);
            if (json.Contains("show_corner") && json.Contains("show_time"))
            {
                bool show = json["show_corner"].ToBool();
                // show_time is in days and is turned into seconds to add to the activity start,
                // e.g. 3 days becomes 3*86400 = 259200.
                uint last_time = (uint)(json["show_time"].ToUInt32() * 24 * 60 * 60);
                // The badge appears only if corner_time finds at least one minute left before the
                // activity end.
                if (show && corner_time(act.start_time, last_time))
                {
                    var cornerPanel = new CYDATO.FUIPanel(Button_Confirm.GameObj, "corner", 2089);
                    cornerPanel.LocalPosition = new Vector3(-66, 4);
                    cornerPanel.LocalScal = new Vector3(50, 50);
                    if (json.Contains("discount"))
                    {
                        float discount = json["discount"].ToFloat();
                        StringBuilder builder = new StringBuilder();
                        // The discount fraction is scaled by 10 and truncated, e.g. 0.85 gives 8;
                        // the localized discount word follows it.
                        builder.Append((int)(discount * 10));
                        builder.Append(LSingleton<MCsv>.Instance.Str("Shop_Discount"));

                        var label = new CYDATO.FUILabel(cornerPanel.GameObj, builder.ToString(),
                        11102315, new CYDATO.FVector2(0, 0), UIWidget.Pivot.TopLeft);
                        label.transform.Rotate(Vector3.forward, 40);
                        label.LocalScal = new Vector3(20, 20);
                        label.LocalPosition = new Vector3(-5, 6);
                    }
                }
            }
        }


    }


    /// <summary>
    /// Adds the duration to the Unix start time, converts the result, and returns true only if it
    /// lies at least one minute past the local clock. With 30 seconds left, days, hours and minutes
    /// are all zero, so it returns false. An end already past gives negative parts and also false.
    /// </summary>
    private bool corner_time(uint startTime, uint lastTime)
    {
        var endTime = startTime + lastTime;
        var t = LUtil.UnixTime2DateTime(endTime);
        var s = t - DateTime.Now;
        if (s.Days > 0 || s.Hours > 0 || s.Minutes > 0)
        {
            return true;
        }

        return false;
    }

    protected override void OnDestoryUI()
    {
        // Nulling Panel_Main here makes later RefreshItem calls return without touching destroyed
        // widgets.
        Sprite_BG = null;
        Label_TopTitle = null;
        Panel_Main = null;
        Sprite_Desc = null;
        Sprite_Cost = null;
        Label_Cost = null;
        Sprite_Gold = null;
        Label_Gold = null;
        Label_Desc = null;

        Label_Times = null;
        Label_Times_Extra = null;
        Button_Confirm = null;
        Button_Close = null;
    }

    /// <summary>
    /// 刷新当前购买数据
    /// </summary>
    public void RefreshItem(int cost, int times, int gold)
    {
        // Does nothing while the window is not built.
        if (Panel_Main == null)
            return;

        bool flag = true;
        Label_Cost.color = Color.white;

        // A zero cost shows a localized text instead of the number, and in OnConfirm it skips the
        // confirmation window.
        if (cost == 0)
        {
            Label_Cost.text = LSingleton<MCsv>.Instance.Str("VIPTaste17");
        }
        else
        {
            Label_Cost.text = cost.ToString();
        }
        Label_Gold.text = gold.ToString();
        m_Cost = cost;
        m_Gold = gold;

        // The normal allowance comes from the VIP level mLv, the extra allowance from mRealLv.
        ECsvVip csvVip = LSingleton<MCsv>.Instance.Get<ECsvVip>(LSingleton<MVip>.Instance.mLv, true);
        ECsvVip csvRealVip = LSingleton<MCsv>.Instance.Get<ECsvVip>(LSingleton<MVip>.Instance.mRealLv, true);

        // 额外购买修改
        string color = "10102315";
        // times is taken first from the extra allowance privilege19, and any excess (negative
        // extra) comes out of the normal allowance privilege16. Example: privilege19 2,
        // privilege16 10, times 5 gives extra -3; the extra label shows 0 of 2 in grey, the normal
        // label shows 7 of 10, and the button is enabled. With times 12, extra is -10, the normal
        // label shows 0 of 10, and buying is blocked.
        int extra = (int)csvRealVip.privilege19 - times;
        int num = extra;
        if (num <= 0)
        {
            num = 0;
            color = "10101315";
        }
        string str = LSingleton<MCsv>.Instance.Str("BuyGold_Times_Extra", color, num.ToString(), csvRealVip.privilege19.ToString());
        Label_Times_Extra.text = str;


        // 正常购买数量修改
        color = "10102315";
        uint maxC = csvVip.privilege16;
        int cur = (int)maxC;
        if (extra < 0)
        {
            cur = cur + extra;
        }

        // maxC is uint and extra is int, so C# adds them as long; the sum can go negative rather
        // than wrap.
        if (maxC + extra <= 0)
        {
            // 今天不能购买了
            flag = false;
            color = "10101315";
        }
        str = LSingleton<MCsv>.Instance.Str("BuyGold_Times",
            color, cur.ToString(), maxC.ToString());
        Label_Times.text = str;

        Button_Confirm.Enable = flag;
    }

    private void OnConfirm(object obj, object args, object isPress)
    {
        // Acts on release; the press event only plays the button animation.
        if (!(bool)isPress)
        {
            // Stops here if the diamond balance cannot cover m_Cost.
            if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, m_Cost))
            {
                return;
            }

            if (m_Cost == 0)
            {
                LSingleton<CShop>.Instance.ReqBuyGold();
                // Stays disabled until the next RefreshItem enables it again, which blocks
                // repeated requests.
                Button_Confirm.Enable = false;
            }
            else
            {
                // Paid buys first show a hint window built from the cost and gold; OnConfirmSure
                // is its accept callback and sends the request.
                var str = LSingleton<MCsv>.Instance.Str("BuyGold_Confirm_Tip", m_Cost.ToString(), m_Gold.ToString());

                // 弹窗提示
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(str,
                            OnConfirmSure, null, null, "", "", "", NoMoreTipType.BuyGold, false);
            }

        }
        else
        {
            CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform);
        }
    }

    private void OnConfirmSure(object obj, object args, object isPress)
    {
        if (!(bool)isPress)
        {
            // Same request and button disabling as the zero-cost path in OnConfirm.
            LSingleton<CShop>.Instance.ReqBuyGold();
            Button_Confirm.Enable = false;
        }
    }

    private void OnFreeWay(object obj, object args, object isPress)
    {
        if (!(bool)isPress)
        {
            // Opens the star soul task window only when that function is unlocked; otherwise it
            // shows a "not open" message.
            if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.StarsoulTask))
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen"), true, 1.5f);
            }
            else
                CYDATO.UISingleton<UIStarSoulTask>.Instance.CreateUI();
        }
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            // mIsPlayerClose comes from the base class and is set before DestoryUI, so it is
            // already true during teardown.
            mIsPlayerClose = true;
            DestoryUI();
        }
        else
        {
            CYDATO.FUITool.UIAnimation(((CYDATO.FUIButton)obj).transform);
        }
    }
}
