/*
 * Builds a window for recovering a missed sign-in day from the compensation table row for
 * CSignin's current compensation day. The window lists the day's experience, credit and star-soul
 * rewards and offers free, gold and diamond options. A click first opens a confirmation built by
 * GetRewardString with that option's rate, and the gold and diamond options check the role's funds
 * before confirming. Only a confirmed choice calls ToCompensation with option index 0, 1 or 2.
 * csvCompensation is shared state: GetRewardString reads the row that OnCreateUI loaded.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
using Pivot = UIWidget.Pivot;

/// <summary>
/// Offers three ways to recover a missed sign-in day: free at 80%, gold at 100% or diamond at 200%
/// of the reward.
/// </summary>
public class UICompensation : TipsSingleton<UICompensation>
{
    /// <summary>
    /// Reward keys into the row's item JSON. They are index-aligned with strString, and entry 0 is
    /// computed from role level instead of being looked up.
    /// </summary>
    private string[] jsItem = new string[]
    {
        "exp",
        "credit",
        "starsoul",
    };

    /// <summary>
    /// Text keys for the reward labels, in the same order as jsItem.
    /// </summary>
    private string[] strString = new string[]
    {
        "exp_gap",
        "credit_gap",
        "starsoul_gap",
    };

    /// <summary>
    /// Set only in OnCreateUI. When no row is found the buttons are never built, so the click
    /// handlers cannot run against an unset row.
    /// </summary>
    private ECsvCompensation csvCompensation;


    protected override void OnCreateUI()
    {
        int cmpsDay = LSingleton<CSignin>.Instance.mCompensationDay;
        // With no table row for the day, the window stays empty.
        if (!MCsv.Instance.TryGetValue<ECsvCompensation>((uint)cmpsDay, out csvCompensation)) return;

        // Full-screen backdrop sized to the screen scale.
        FUI.SpriteWithId(WindowParent, 5010, Pivot.Left, new FVector4(FUITool.GetScreenScal().x, FUITool.GetScreenScal().y, 0, 0));
        FUI.SpriteWithId(WindowParent, 3070, Pivot.Left, new FVector4(761, 503, 0, -28));

        FUI.SpriteWithId(WindowParent, 5008, Pivot.Left, new FVector4(0, 0, 0, -113));
        FUI.SpriteWithId(WindowParent, 3059, Pivot.Left, new FVector4(0, 0, 0, 149));
        FUI.Label(WindowParent, MCsv.Instance.Str("compensation_day", cmpsDay.ToString()), 11101715, Pivot.Left, new FVector2(0, 149));

        int index = 0;
        // The count of three matches the length of both key arrays.
        for (int j = 0; j < 3; j++)
        {
            string sitem = jsItem[j];
            uint num = 0;
            if (j == 0)
            {
                // Experience is computed from role level rather than read from the table: 31000 +
                // level * ((level - 1) / 5 + 1 + 300) * days. Level 10 for 1 day gives 31000 + 10
                // * 303 = 34030.
                num = (uint)(31000 + LSingleton<MRole>.Instance.eRole.level * ((LSingleton<MRole>.Instance.eRole.level - 1u) / 5u + 1u + 300u) * cmpsDay);
            }
            else
            {
                // A missing key skips the reward without using a row slot, so later rewards move
                // up.
                if (!csvCompensation.item.Contains(sitem))
                    continue;
                num = csvCompensation.item[sitem].ToUInt32();
            }
            // Zero rewards are skipped, and index packs the visible rows 35 apart.
            if (num != 0)
            {
                FUI.SpriteWithId(WindowParent, 1053, Pivot.Left, new FVector4(0, 0, 69, 91 - index * 35));

                // The name is right-aligned ending at x -11 and the value is centered at x 27.
                // Visible rows sit at y 91, 56 and 21.
                FUI.Label(WindowParent, MCsv.Instance.Str(strString[j]) + "   : ", 10101815, Pivot.Right, new FVector2(-11, 91 - index * 35));
                FUI.Label(WindowParent, num.ToString(), 10102315, Pivot.Center, new FVector2(27, 91 - index * 35));
                index++;
            }
        }

        FUI.Label(WindowParent, "80%" + MCsv.Instance.Str("compensation"), 10101215, Pivot.Left, new FVector2(-241, -20));
        // The free option passes no argument and has no funds check.
        FUIButton btnFree = new FUIButton(WindowParent, 3072, MCsv.Instance.Str("free_get"), 11102315);
        btnFree.BackSprite.LocalScal = new Vector3(160, 64, 1);
        btnFree.SetVector2Pos(-241, -67);
        btnFree.AddEvent(FEventType.OnClick, _OnCompensationFree, null);

        FUI.Label(WindowParent, "100%" + MCsv.Instance.Str("compensation"), 10101215, Pivot.Left, new FVector2(0, -20));
        // The gold price scales with role level and must match the amount passed to the click
        // handler.
        FUIButton btnGold = new FUIButton(WindowParent, 3072, (csvCompensation.gold * LSingleton<MRole>.Instance.eRole.level).ToString(), 11102315);
        btnGold.BackSprite.LocalScal = new Vector3(160, 64, 1);
        btnGold.SetVector2Pos(0, -67);
        btnGold.Label.SetVector2Pos(25, 0);
        // This sprite sits 45 units left of the button's center, which is why the label was
        // shifted 25 to the right.
        FUI.SpriteWithId(btnGold.GameObj, 3022, Pivot.Left, new FVector4(0, 0, -45, 0));
        btnGold.AddEvent(FEventType.OnClick, _OnCompensationGold, (uint)(csvCompensation.gold * LSingleton<MRole>.Instance.eRole.level));

        FUI.Label(WindowParent, "200%" + MCsv.Instance.Str("compensation"), 10101215, Pivot.Left, new FVector2(241, -20));
        FUIButton btnDiamond = new FUIButton(WindowParent, 3072, csvCompensation.diamond.ToString(), 11102315);
        btnDiamond.BackSprite.LocalScal = new Vector3(160, 64, 1);
        btnDiamond.SetVector2Pos(241, -67);
        btnDiamond.Label.SetVector2Pos(25, 0);
        FUI.SpriteWithId(btnDiamond.GameObj, 3023, Pivot.Left, new FVector4(0, 0, -45, 0));
        btnDiamond.AddEvent(FEventType.OnClick, _OnCompensationDiamond, csvCompensation.diamond);

        FUI.Label(WindowParent, MCsv.Instance.Str("compensation_rule"), 10102015, Pivot.BottomLeft, new FVector2(-318, -138));

    }

    /// <summary>
    /// Returns three strings for the "compensation_tip" format: the row id in bracket tags, the
    /// cost text for the chosen type, and the scaled reward line. Any type other than 0, 1 or 2
    /// adds no cost line and leaves the rate at 0, so every amount shows as 0.
    /// </summary>
    string[] GetRewardString(int type)
    {
        List<string> list = new List<string>(); 
        float rate = 0;
        list.Add("[11101015]"+ csvCompensation.id.ToString() +"[-]");

        switch (type)
        {
            case 0:
                list.Add(MCsv.Instance.Str("compensation_free"));
                rate = 0.8f;
                break;
            case 1:
                list.Add(MCsv.Instance.Str("compensation_gold", "[ff6200]" + (csvCompensation.gold * LSingleton<MRole>.Instance.eRole.level).ToString() + "[-]"));
                rate = 1;
                break;
            case 2:
                list.Add(MCsv.Instance.Str("compensation_diamond", "[ff6200]" + csvCompensation.diamond.ToString() + "[-]"));
                rate = 2;
                break;
        }

        String str = "";

        for (int j = 0; j < jsItem.Length; j++)
        {
            string sitem = jsItem[j];
            uint num = 0;
            if (j == 0)
            {
                // This uses the row id as the day count where the layout uses mCompensationDay.
                num = (uint)(31000 + (uint)LSingleton<MRole>.Instance.eRole.level * ((LSingleton<MRole>.Instance.eRole.level - 1u) / 5u + 1u + 300u) * csvCompensation.id);
            }
            else
            {
                if (csvCompensation.item.Contains(sitem))
                    num = csvCompensation.item[sitem].ToUInt32();
            }

            // A reward line is added only when the table row has the key, so experience appears
            // only if the row also contains "exp".
            if (csvCompensation.item.Contains(sitem))
            {
                // The float product is truncated, e.g. credit 501 at rate 0.8 gives 400.8, shown
                // as 400.
                uint num2 = (uint)(num * rate);
                str += "[53fe9b]" + num2.ToString() + "[-]" + MCsv.Instance.Str(jsItem[j]);
                // The separator follows every entry after experience, including the last one
                // shown.
                if (j > 0) str += MCsv.Instance.Str("gap");
            }
        }
        list.Add(str);

        return list.ToArray();
    }

    void _OnCompensationFree(object ReceiveObj, object Arguments, object backArg)
    {
        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("compensation_tip", GetRewardString(0)), _OnSureFree, null);

    }

    void _OnSureFree(object ReceiveObj, object Arguments, object backArg)
    {
        // A true backArg returns without sending the request.
        if ((bool)backArg) return;
        // The argument matches the type index that GetRewardString used for this option.
        LSingleton<CSignin>.Instance.ToCompensation(0);
    }

    void _OnCompensationGold(object ReceiveObj, object Arguments, object backArg)
    {
        // The unboxing needs the argument registered on the button to be a boxed uint, which the
        // cast at button creation guarantees for gold.
        uint cost = (uint)Arguments;
        // The cost here is the same level-scaled amount shown on the button. A shortfall shows an
        // error tip and no confirmation.
        if (LSingleton<MRole>.Instance.eEconomy.gold < cost)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("error_gold"), true, 1.5f);
        }
        else
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("compensation_tip", GetRewardString(1)), _OnSureGold, null);
    }

    void _OnSureGold(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg) return;
        LSingleton<CSignin>.Instance.ToCompensation(1);
    }

    void _OnCompensationDiamond(object ReceiveObj, object Arguments, object backArg)
    {
        // The diamond cost is the row's diamond value as registered on the button, with no level
        // scaling.
        uint cost = (uint)Arguments;
        if (LSingleton<MRole>.Instance.eEconomy.diamond < cost)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("Guild_Not_Enough_Diamond"), true, 1.5f);
        }
        else
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("compensation_tip", GetRewardString(2)), _OnSureDiamond, null);
    }

    void _OnSureDiamond(object ReceiveObj, object Arguments, object backArg)
    {
        // As with the other options, a true backArg leaves without sending a request.
        if ((bool)backArg) return;
        LSingleton<CSignin>.Instance.ToCompensation(2);
    }
}
