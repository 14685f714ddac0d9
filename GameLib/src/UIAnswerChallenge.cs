/*
 * Shows a panel listing the pending challenges held by MFriend and sends the player's answer to
 * the selected one. Each row shows a challenger's nick, level and combat, and has a highlight
 * sprite. The row's position in the list is the shared key for the challenge, the click argument
 * and the highlight in Sprite_Selects, and mSelectIndex holds the selected position. Accept sends
 * type 0 through CFriend, clears every challenge and closes the panel. Refuse sends type 1,
 * deletes only that challenge, then rebuilds the list or closes the panel once none are left.
 */
using System;
using System.Collections.Generic;
using CYDATO;

public class UIAnswerChallenge : TipsSingleton<UIAnswerChallenge>
{
    FUIPanel                    Panel_Items = null;                 //列表根结点
    FUIScrollGroup              ScrollGroup_Items = null;           //列表
    List<FUISprite>             Sprite_Selects = new List<FUISprite>();     //选择框列表
    /// <summary>
    /// Position of the highlighted row, used as an index into both Sprite_Selects and MFriend's
    /// challenge list; starting at 0 highlights the first row when the panel opens.
    /// </summary>
    int                         mSelectIndex = 0;

    protected override void OnCreateUI()
    {
        mSelectIndex = 0;

        //背景
        float width = 600f;
        float height = 560f;
        //创建一个面板作用背景和点击屏蔽用
        Panel_Items = new FUIPanel(Center, "Panel_Items", 3070);
        Panel_Items.LocalScal = new UnityEngine.Vector3(width, height);
		Panel_Items.LocalPosition = new UnityEngine.Vector3(0f, 0f, Panel_Items.LocalPosition.z);

		FUISprite top = FUISprite.Create (Panel_Items.GameObj, 1067, new FVector2(-218, 178), UIWidget.Pivot.TopLeft);

        FUISprite title = FUISprite.Create(Panel_Items.GameObj, 3059, new FVector2(0, 180), UIWidget.Pivot.TopLeft);
        title.LocalScal = new UnityEngine.Vector3(420f, 44f, 1f);
        FUILabel label = new FUILabel(Panel_Items.GameObj, LSingleton<MCsv>.Instance.Str("Challenge_Title"), 11101715, new FVector2(0, 180), UIWidget.Pivot.TopLeft);
        
        FUISprite po1 = FUISprite.Create(Panel_Items.GameObj, 5008, new FVector2(0,128), UIWidget.Pivot.TopLeft);
        po1.LocalScal = new UnityEngine.Vector3(470, 7);
        FUILabel po1_name = new FUILabel(Panel_Items.GameObj, LSingleton<MCsv>.Instance.Str("Player"), 10101815, new FVector2(-228, 110), UIWidget.Pivot.Center);
        FUILabel po1_level = new FUILabel(Panel_Items.GameObj, LSingleton<MCsv>.Instance.Str("Level"), 10101815, new FVector2(-4, 110), UIWidget.Pivot.Center);
        FUILabel po1_combat = new FUILabel(Panel_Items.GameObj, LSingleton<MCsv>.Instance.Str("Combat"), 10101815, new FVector2(145, 110), UIWidget.Pivot.Center);
		
		FUISprite po_2 = FUISprite.Create (Panel_Items.GameObj, 5008, new FVector2(0, 90), UIWidget.Pivot.TopLeft);
		po_2.LocalScal = new UnityEngine.Vector3 (470, 7);

		ScrollGroup_Items = new FUIScrollGroup(Panel_Items.GameObj,
			new UnityEngine.Vector2(0f, -40f), new UnityEngine.Vector4(0f, 0f, 580f, 250f), UnityEngine.Vector2.one * 3f,
			FUIScrollGroup.STYLE.VERTICLE, true);
		
		// Must follow the creation of ScrollGroup_Items, because RefreshItemList returns early
		// while it is null.
		RefreshItemList();

		FUISprite po_3 = FUISprite.Create (Panel_Items.GameObj, 5008, new FVector2(0, -165), UIWidget.Pivot.TopLeft);
		po_3.LocalScal = new UnityEngine.Vector3 (470, 7);

        //接受按钮
        FUIButton acceptBtn = new FUIButton(Panel_Items.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Accept"), 11111511);
        acceptBtn.LocalPosition = new UnityEngine.Vector3(95, -215, acceptBtn.LocalPosition.z);
        // The argument becomes the answer type in OnAnswer: 0 for this button and 1 for the refuse
        // button below.
        acceptBtn.AddEvent(FEventType.OnClick, OnAnswer, 0);

        //拒绝按钮
        FUIButton jujueBtn = new FUIButton(Panel_Items.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Refuse"), 11111511);
        jujueBtn.LocalPosition = new UnityEngine.Vector3(-95, -215, jujueBtn.LocalPosition.z);
        jujueBtn.AddEvent(FEventType.OnClick, OnAnswer, 1);
    }

    protected override void OnDestoryUI()
    {
        Panel_Items = null;

        // ShowNext runs only when no challenges remain, so closing while challenges are still
        // pending does not call it.
        if (LSingleton<MFriend>.Instance.GetChallenges().Count == 0)
        {
            LSingleton<CItemTips>.Instance.ShowNext();         
        }
    }

    private void RefreshItemList( )
    {
        if (ScrollGroup_Items == null)
            return;
        // Clearing both lists together keeps each highlight sprite's index equal to its row's
        // index after a rebuild.
        ScrollGroup_Items.Clear();
        Sprite_Selects.Clear();
        
        int index = 0;
        // Rows start at y = 90 and step down 70, which matches the 70-high rows: 90, 20, -50 and
        // so on.
        float interval = - 70f;
        UnityEngine.Vector3 pos = new UnityEngine.Vector3(0,90);
        List<MFriend.ChallengeInfo> list = LSingleton<MFriend>.Instance.GetChallenges();
        foreach (MFriend.ChallengeInfo info in list)
        {
            // The loop counter is the challenge's position in the list, later used as the click
            // argument and the highlight index.
            CreateItemInfo(ScrollGroup_Items.GameObj, pos, info, index);
            pos += new UnityEngine.Vector3(0,interval);
            ++index;
        }        
    }

    private bool CreateItemInfo(UnityEngine.GameObject parent, UnityEngine.Vector3 pos, MFriend.ChallengeInfo info,int index )
    {     
        string nameStr = info.nick;
        int level = info.level;
        int combat = info.combat;
        
        FUIPanel item_panel = new FUIPanel(parent, "Item_" + info.id, 5004);
        item_panel.LocalScal = new UnityEngine.Vector3(500f, 70f );
        item_panel.LocalPosition = pos;
        item_panel.AddCollider();
        // OnSelect gets this row's index, not the challenge id.
        item_panel.AddEvent(FEventType.OnClick, OnSelect, index);
        
        FUILabel namelabel = new FUILabel(item_panel.GameObj, nameStr, 10102315, new FVector2(-225, 0), UIWidget.Pivot.Center);
        FUILabel levelLabel = new FUILabel(item_panel.GameObj, level.ToString(), 10102315, new FVector2(0, 0), UIWidget.Pivot.Center);
        FUILabel combatLabel = new FUILabel(item_panel.GameObj, combat.ToString(), 10102315, new FVector2(145, 0), UIWidget.Pivot.Center);
        
        // Rows are built in order, so before this Add the list holds exactly index entries, and
        // Sprite_Selects[index] is the sprite just added.
        Sprite_Selects.Add(FUISprite.Create(item_panel.GameObj, 14506, null, UIWidget.Pivot.TopLeft));
        Sprite_Selects[index].LocalScal = new UnityEngine.Vector3(500,70);
        // Only the row at mSelectIndex starts highlighted; if mSelectIndex is past the last row,
        // no row is highlighted.
        Sprite_Selects[index].Active = index == mSelectIndex;
        ScrollGroup_Items.AddObject(item_panel.GameObj);
        
        return true;
    }

    private void OnSelect(object obj, object args, object backargs)
    {
        int index = (int)args;

        // If MFriend has no challenge at this position, the selection stays as it was.
        MFriend.ChallengeInfo info = LSingleton<MFriend>.Instance.GetChallenge(index);
        if (info == null)
            return;

        // The old highlight is hidden only while mSelectIndex is a valid sprite index.
        if (mSelectIndex != -1 && mSelectIndex < Sprite_Selects.Count)
        {
            Sprite_Selects[mSelectIndex].Active = false;
        }
        mSelectIndex = index;
        Sprite_Selects[mSelectIndex].Active = true;
    }

    private void OnAnswer(object obj, object args, object backargs)
    {
        int type = (int)args;

        // The answer always applies to the highlighted position, not to the button that was
        // pressed.
        MFriend.ChallengeInfo info = LSingleton<MFriend>.Instance.GetChallenge(mSelectIndex);
        if (info == null)           
            return;

        LSingleton<CFriend>.Instance.ReqAnswerChallenge(info.id, type);

        if(type == 0) 
        {
            LSingleton<MFriend>.Instance.ClearChallenge();
            DestoryUI();
        }
        else
        {
            // mSelectIndex is kept, so after the rebuild it marks whichever challenge now sits at
            // the same position.
            LSingleton<MFriend>.Instance.DelChallenge(info);
            if (LSingleton<MFriend>.Instance.GetChallenges().Count > 0)
            {
                RefreshItemList();
            }
            else
            {
                DestoryUI();
            }    
        }
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        // A false flag closes the panel; a true flag only plays the delayed-destroy animation on
        // the pressed button.
        bool isBack = (bool)isPress;
        if (!isBack)
        {
            DestoryUI();
        }
        else
        {
            FUIButton btn = (FUIButton)obj;
            FUITool.UIAnimation(btn.transform, uiAnimationType.LaterDestroy, null, null);
        }
    }
}
