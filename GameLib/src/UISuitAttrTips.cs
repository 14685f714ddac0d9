/*
 * Adds up attribute bonuses from every fully collected suit and from every avatar entry in the
 * fashion package, then shows the totals in a dimmed tips panel. OnCreateUI does all of this in
 * one pass: both sources add into one array indexed by attribute type, and the labels are built
 * only after both loops finish, so each label shows the combined total. Attribute types 1 to 16
 * are laid out in two columns.
 */
using UnityEngine;
using CYDATO;

public class UISuitAttrTips : TipsSingleton<UISuitAttrTips>
{
    protected override void OnCreateUI()
    {
        Vector3 scal = FUITool.GetScreenScal();
        FUI.SpriteWithId(Center, (int)GBox.BlackGround, UIWidget.Pivot.TopLeft, new FVector4(scal.x, scal.y, 0f, 0f)).Alpha = 0.7f;
        FUIPanel panel = new FUIPanel(Center, "tips", (int)GFrame.Board01);
        panel.LocalScal = new Vector3(500, 400);

        // Indexed by the numeric SCommon.Attr value read from the tables, so a table attribute
        // type of 17 or more would throw. Slot 0 is added to but never shown, because the display
        // loop starts at 1.
        int[] attrs = new int[17];

        foreach(MSuit.Suit suit in MSuit.Instance.mSuitDetail.Values)
        {
            // Only suits whose fetched count equals their total count contribute their bonuses.
            if(suit.fetchNum == suit.totalNum)
            {
                ECsvFashion evFashion = MCsv.Instance.Get<ECsvFashion>(suit.id);

                int j;
                SCommon.Attr attr;
                int attrValue;
                // Suit rows use 1-based columns b_type1..b_type4 and b_value1..b_value4, while the
                // avatar loop below reads 0-based attr0..attr3 and value0..value3.
                for(j = 1; j <= 4; ++j)
                {
                    attr = (SCommon.Attr)evFashion[("b_type" + j)].ToInt();
                    // The value is parsed as a float and truncated toward zero, so a table value
                    // of 12.9 adds 12.
                    attrValue = (int)(evFashion[("b_value" + j)].ToFloat());
                    attrs[(int)attr] += attrValue;
                }
            }
        }
        foreach(uint star in MFashion.Instance.mPackage.Keys)
        {
            MFashion.Item item = MFashion.Instance.mPackage[star];
            LUtil.UseVariable(item);

            ECsvAvatar evFashion = MCsv.Instance.Get<ECsvAvatar>(star);

            int j;
            SCommon.Attr attr;
            int attrValue;
            for(j = 0; j < 4; ++j)
            {
                attr = (SCommon.Attr)evFashion["attr" + (j)].ToInt();
                attrValue = (int)(evFashion["value" + (j)].ToFloat());
                attrs[(int)attr] += attrValue;
            }
        }
        new FUILabel(panel.GameObj, MCsv.Instance.Str("SuitText4"), 11111710, new FVector2(0f,140f));

        float[] pos = new float[]{ -150, 100 };
        FVector2 attrPos = new FVector2(pos[0], pos[1]);
        for(int i = 1; i < 17; ++i)
        {
            FUILabel labelAttr = new FUILabel(panel.GameObj, MCsv.Instance.Str(((SCommon.Attr)i).ToString())+":", 10131510, attrPos, UIWidget.Pivot.Center);
            // The value label goes 5 units to the right of the name label's position plus its
            // measured size, so long attribute names push their values further right.
            Vector3 nextPos = labelAttr.LocalPosition + FUITool.GetObjScal(labelAttr.transform.gameObject);
            FUILabel labelValue = new FUILabel(panel.GameObj, attrs[i].ToString(), 10131810, new FVector2(nextPos.x + 5, labelAttr.LocalPosition.y), UIWidget.Pivot.Center);
            LUtil.UseVariable(labelValue);
            // Odd i moves right by 200 and even i starts a new row 35 lower. Trace: i=1 at
            // (-150,100), i=2 at (50,100), i=3 at (-150,65), and so on to i=15 at (-150,-145) and
            // i=16 at (50,-145), giving 8 rows.
            if(i % 2 == 0) attrPos = new FVector2(pos[0], pos[1] - (35 * (i / 2)));
            else attrPos += new FVector2(200, 0);
        }
    }

    protected override void OnDestoryUI()
    {

    }
}
