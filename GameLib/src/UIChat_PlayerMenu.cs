/*
 * Builds a popup of actions on a chat player, with one button for each EN_ITEM member before SIZE,
 * stacked 68 units apart. Each button gets a localized label and an enabled state chosen for its
 * item. Pressing a button moves the single mSprSelected highlight onto it, and releasing hides it.
 * A click reports the item through onSelected and closes the popup. OnDestoryUI passes SIZE to
 * onSelected, a value no button sends.
 */
using UnityEngine;
using CYDATO;

public class UIChat_PlayerMenu : TipsSingleton<UIChat_PlayerMenu>
{
    FUISprite mSprSelected = null;

    public delegate void OnSelectItem(EN_ITEM item);
    public OnSelectItem onSelected = null;

    /// <summary>
    /// Member order sets button order and vertical position. SIZE is the button count and the
    /// destroy signal, not a button.
    /// </summary>
    public enum EN_ITEM
    {
        CHECK_INFO = 0,
        ATTENTION,
        INVIT_TEAM,
        PRIVATE,
        BLACK_LIST,
        Challenge,        //挑战
        SIZE,
    }

    //---------------------------------------------------------
    protected override void OnCreateUI()
    {     
        FUISprite sprBg = FUISprite.Create(this.Center, 3057, new FVector2(0, -2.7f));
        sprBg.LocalScal = new Vector3(240, 435);
        sprBg.AddCollider();

        //创建子item
        FUIButton btn = null;
        FUILabel label = null;
        // Six buttons for i = 0 to 5. y = 165 - i * 68, so CHECK_INFO sits at 165 and Challenge at
        // 165 - 340 = -175.
        for(int i = 0; i< (int)EN_ITEM.SIZE; ++i)
        {
            btn = new FUIButton(this.Center, 3124, "", -1);
            btn.LocalPosition = new Vector3(0, 165 - i * 68);
            btn.LocalScal = new Vector3(227, 66);
            btn.AddEvent(FEventType.OnPress, OnPressItem);
            // The item value travels as the click argument and is cast back in OnClickItem.
            btn.AddEvent(FEventType.OnClick, OnClickItem, (EN_ITEM)i);

            if (i == (int)EN_ITEM.CHECK_INFO)
            {
                label = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("chat_menu_checkinfo"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);
                LUtil.UseVariable(label);

                btn.Enable = true;
            }
            else if (i == (int)EN_ITEM.ATTENTION)
            {
                FUILabel lName = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("chat_menu_attention"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);

                // ATTENTION, like BLACK_LIST, is always disabled. CHECK_INFO and Challenge are
                // always enabled.
                btn.Enable = false; 
            }
            else if (i == (int)EN_ITEM.INVIT_TEAM)
            {
                FUILabel lName = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("chat_menu_invitteam"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);
              
                // The team invite keeps the button's default state only when the team UI is not
                // destroyed and a main team exists. Otherwise the button is disabled.
                if (!UISingleton<UIMakeTeam>.Instance.IsDestory() && LSingleton<MMakeTeam>.Instance.GetMainTeam() != null)
                {

                }
                else
                {
                    btn.Enable = false;
                }
            }
            else if (i == (int)EN_ITEM.PRIVATE)
            {
                FUILabel lPrivate = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("chat_menu_private"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);

                // Enabled exactly when the Friend function is open.
                btn.Enable = LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Friend);
            }
            else if (i == (int)EN_ITEM.BLACK_LIST)
            {
                FUILabel lPrivate = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("chat_menu_blacklist"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);

                btn.Enable = false;
            }
            else if (i == (int)EN_ITEM.Challenge)
            {
                FUILabel lPrivate = new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("Challenge"), 11111010, new FVector2(0, 0), FUI.Pivot.LeftTop);

                btn.Enable = true;
            }


        }

        //选中效果
        mSprSelected = FUISprite.Create(this.Center, 8006);
        // One highlight is shared by all buttons and stays hidden until a press.
        mSprSelected.Active = false;
    }

    //---------------------------------------------------------
    public void OnPressItem(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        // backArg is true on press and false on release.
        if((bool)backArg)
        {
            mSprSelected.Active = true;
            // The highlight is reparented under the pressed button and takes its scale, so it
            // covers that button until release hides it.
            mSprSelected.Parent = btn.GameObj;
            mSprSelected.LocalScal = btn.LocalScal;
        }
        else
        {
            mSprSelected.Active = false;
        }
    }

    public void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        if (onSelected != null)
            onSelected((EN_ITEM)Arguments);

        DestoryUI();
    }


    protected override void OnDestoryUI()
    {
        // Sends SIZE, which no button click produces.
        if(onSelected != null)
            onSelected(EN_ITEM.SIZE);

        mSprSelected = null;
    }
}
