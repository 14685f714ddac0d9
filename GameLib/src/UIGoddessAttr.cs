/*
 * Sums the attribute arrays of all active goddesses into one 17-slot total. It then shows a combat
 * score computed from that total and the role's career, one scroll row per nonzero attribute, and
 * the count of active goddesses. When no goddess is active, the window destroys itself before
 * building any widgets.
 */
using UnityEngine;
using CYDATO;

public class UIGoddessAttr : TipsSingleton<UIGoddessAttr>
{
    protected override void OnCreateUI()
    {
        //attr
        float[] attr = new float[17];

        int count = 0;
        // Each active goddess adds its attributes slot by slot, and the loop reads 17 entries from
        // whatever CGoddess.GetAttr returns for it.
        foreach (EGoddess goddess in LSingleton<MGoddess>.Instance.Goddesses.Values)
        {
            if (false == goddess.IsActive)
                continue;

            count++;

            float[] temp = CGoddess.GetAttr(goddess);
            for (int i = 0; i < 17; i++)
                attr[i] += temp[i];
        }

        if (count == 0)
        {
            DestoryUI();
            return;
        }

        FUISprite block = FUI.SpriteWithId(Center, 5010);
        block.LocalScal = FUITool.GetScreenScal();
        block.Alpha = 0.5f;
        
        FUI.SpriteWithId(WindowParent, 3070, (UIWidget.Pivot)(0), new FVector4(300*1, 400*1, 0, 0)).AddCollider();

        FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gd_total_attr"), 11101715, (UIWidget.Pivot)(0), new FVector2(0, 128 * 1));
        //二级底纹
        FUI.SpriteWithId(WindowParent, 3059, (UIWidget.Pivot)(0), new FVector4(280 * 1, 40 * 1, 0, 76 * 1));
        FUI.SpriteWithId(WindowParent, 1052, (UIWidget.Pivot)(5), new FVector4(0, 0, -8 * 1, 76 * 1));
        //Combat
        int combat = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, attr);
        UIFontSprite lbCombat = new UIFontSprite(WindowParent, combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None, 0.0f);
        lbCombat.SetVector2Pos(0, 76 * 1);
        //属性

        //滚动层
        FUIScrollGroup scrollGroup = new FUIScrollGroup(WindowParent, new Vector2(0, 33), new Vector4(0, -68, 280, 170), new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);

        int row = 0;

        // Zero slots are skipped and row advances only for shown slots, so the rows stay packed:
        // if only slots 2 and 9 are nonzero, they land at y 0 and -30.
        for (int i = 0; i < 17; i++)
        {
            if (attr[i] == 0)
                continue;

            GameObject tip_unit = FUITool.AddEmptyObject(scrollGroup.GameObj, "attr" + row);

            // The attribute name key is the SCommon.Attr enum name for index i plus "ex", so each
            // array slot is labelled by the enum member with that value.
            string str = LSingleton<MCsv>.Instance.Str("gd_attr2", new string[] { LSingleton<MCsv>.Instance.Str(((SCommon.Attr)i).ToString() + "ex") });
            FUI.Label(tip_unit, str + " : ", 10101815, (UIWidget.Pivot)(5), new FVector2(34, row * (-30) *1));
            FUI.Label(tip_unit, ((int)(attr[i])).ToString(), 10102315, (UIWidget.Pivot)(4), new FVector2(34, row * (-30) * 1));

            scrollGroup.AddObject(tip_unit);

            row++;
        }
        //按钮分割线
        FUI.SpriteWithId(WindowParent, 5008, (UIWidget.Pivot)(0), new FVector4(250 * 1, 7 * 1, 0, -139 * 1));

        FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gd_active_goddess") + " : [10102315]" + count + "[-]", 10101815, (UIWidget.Pivot)(0), new FVector2(0, -161 * 1));
    }
}
