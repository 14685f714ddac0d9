/*
 * Builds a static help popup in one pass: a dimmed cover and a panel, then a vertical scroll
 * group. The group lists five rank tiers, each with an icon and name, followed by fifteen rows
 * giving a credit cap per VIP level. Rows are placed 90 units apart by hand and each is added to
 * the scroll group. The tier icons come from the UIQualifying instance's mRankAtlas, so that array
 * must hold at least five ids when this popup opens.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 
/// 竞技场段位说明界面
/// 
/// 这是Tips级别的控件，俗称弹窗
/// 
/// </summary>

public class UIQualifyingRankTips : TipsSingleton<UIQualifyingRankTips>
{
    protected override void OnCreateUI()
    {
        FUISprite cover = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, null);
        cover.LocalScal = FUITool.GetScreenScal();
        cover.Alpha = 0.8f;
        FUI.SpriteWithId(Center, 3070, UIWidget.Pivot.Center, new FVector4(810f, 580f, 0f, 0f));
        string[] nameStrs = new string[] {
              LSingleton<MCsv>.Instance.Str("QualifyingRankTips_qingtong"),
              LSingleton<MCsv>.Instance.Str("QualifyingRankTips_baiyin"),
              LSingleton<MCsv>.Instance.Str("QualifyingRankTips_huangjin"),
              LSingleton<MCsv>.Instance.Str("QualifyingRankTips_baijin"),
              LSingleton<MCsv>.Instance.Str("QualifyingRankTips_wangzhe")};
        FUIScrollGroup s = new FUIScrollGroup(Center, new Vector2(-400, 117f), new Vector4(400f, -136f, 840f, 500f), new Vector2(5f, 5f), FUIScrollGroup.STYLE.VERTICLE, true);
        s.AddObject(FUI.Label(s.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingRankTips_title"), 11111710, UIWidget.Pivot.Center, new FVector2(400f, 100f)).transform.gameObject);


        Vector3 spos = new Vector3(400f, 30);
        int rankCount = 5;
        for (int i = 0; i < rankCount; i++)
        {
            int rankid = UISingleton<UIQualifying>.Instance.mRankAtlas[i];
            // Names are read in reverse of the icon order: row 0 pairs mRankAtlas[0] with the last
            // name, row 4 with the first.
            string name = nameStrs[4 - i];
            FUIPanel p0 = new FUIPanel(s.GameObj, "p" + i, 9082);
            p0.LocalScal = new Vector3(700f, 95f);
            p0.LocalPosition = spos;

            FUISprite.Create(p0.GameObj, rankid, new FVector2(-300f, 0f), UIWidget.Pivot.Center);
            FUI.Label(p0.GameObj, name, 10131610, UIWidget.Pivot.Left, new FVector2(-250f, 0));
            s.AddObject(p0.GameObj);

            spos += new Vector3(0, -90f);
        }

        s.AddObject(FUI.Label(s.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingCreditTips_title"), 11111710, UIWidget.Pivot.Center, new FVector2(400f, -400)).transform.gameObject);


        // The credit section starts at y -470, below the title at -400, and continues downward in
        // 90-unit steps.
        spos = new Vector3(400f, -470);
        for (int i = 1; i <= 15; i++)
        {
            FUIPanel p0 = new FUIPanel(s.GameObj, "p" + i, 9082);
            p0.LocalScal = new Vector3(700f, 95f);
            p0.LocalPosition = spos;
            FUIButton btn = FUI.TwoSpriteButtonWidthId(p0.GameObj, 1017, 1015, new FVector4(0, 0f, -280f, 0));
            btn.MiddleSprite.LocalPosition = new Vector3(-15, 0, 0);
            FUIButton btn2 = null;
            // Two-digit levels are drawn as two digit sprites: i=12 gives w=1 and g=2, so ids 1001
            // and 1002, while i=7 uses 1007 alone.
            if (i >= 10)
            {
                int w = i / 10;
                int g = i % 10;
                btn2 = new FUIButton(btn.GameObj, 1000 + w, 1000 + g, "", -1);
                btn2.MiddleSprite.LocalPosition = new Vector3(12, 0, 0);
            }
            else
            {
                btn2 = new FUIButton(btn.GameObj, 1000 + i, "", -1);
            }
            // Row i reads the VIP table at id i-1, so level 1 shows entry 0's privilege13 value as
            // its cap.
            uint credit = LSingleton<MCsv>.Instance.Get<ECsvVip>((uint)i - 1).privilege13;
            FUILabel lTitle = new FUILabel(p0.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("QualifyingCreditTips_max"), credit), 10131610, new FVector2(-200f, 0f), UIWidget.Pivot.Left);

            s.AddObject(p0.GameObj);

            spos += new Vector3(0, -90f);
        }
    }
}
