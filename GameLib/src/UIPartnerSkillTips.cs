/*
 * Shows a small tip for one partner skill. Show unpacks a combined integer into a skill id and a
 * one-digit flag, then builds the panel with the skill's icon, title, a caption chosen by the
 * flag, and the level description. Show must be used instead of CreateUI alone, because OnCreateUI
 * reads the fields that Show sets.
 */
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
public class UIPartnerSkillTips : TipsSingleton<UIPartnerSkillTips> {
    private FUIPanel mTipsPanel;
    int skill;
    int mainMask;

    public void Show(int skillMask) {
        // The last decimal digit is the flag and the rest is the skill id. For example, 1234051
        // gives skill 123405 and mainMask 1.
        skill = skillMask / 10;
        mainMask = skillMask - (skill * 10);
        CreateUI();
    }


    protected override void OnCreateUI() {
        Vector3 screenScal = FUITool.GetScreenScal();
        FUISprite back = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));

        back.Alpha = 0.7f;

        mTipsPanel = new FUIPanel(Center, "tipsObj", 5016);
        mTipsPanel.LocalScal = new Vector3(380, 300);

        Dictionary<uint, ECsvBase> dic = LSingleton<MCsv>.Instance.GetDict<ECsvSkill>();
        // The skill row key is the id without its last two digits (123405 gives 1234). The level
        // row is read with the full id.
        ECsvSkill csvSkill = dic[(uint)skill / 100] as ECsvSkill;
        ECsvSkillLv csvSkillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>((uint)skill, true);

        string t;

        // A flag of 1 selects the PartnerWeapon7 caption, and any other digit selects
        // PartnerWeapon8.
        if (mainMask == 1) {
            t = LSingleton<MCsv>.Instance.Str("PartnerWeapon7");
        }
        else t = LSingleton<MCsv>.Instance.Str("PartnerWeapon8");
        FUIButton btn = new FUIButton(mTipsPanel.GameObj, 12015, csvSkill.ico, "", -1);
        btn.LocalPosition = new Vector3(-105, 75);

        FUILabel titlelabel = new FUILabel(btn.GameObj, csvSkill.title, 11101715, new FVector2(70, 15), UIWidget.Pivot.Left);
        titlelabel.LabelScal = new Vector3(23, 22);
        titlelabel.MaxWidth = 200;
        new FUILabel(btn.GameObj, t, 10102015, new FVector2(70, -25), UIWidget.Pivot.Left);
        new FUILabel(btn.GameObj, csvSkillLv.desc, 10102315, new FVector2(-45, -90), UIWidget.Pivot.TopLeft).MaxWidth = 305;

        FUISprite.Create(mTipsPanel.GameObj, 5008, new FVector2(0, 8), UIWidget.Pivot.Center).LocalScal = new Vector3(340, 7);
    }

    protected override void OnDestoryUI() {
        mTipsPanel = null;
    }

}
