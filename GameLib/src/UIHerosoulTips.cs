/*
 * Shows a tooltip for one hero soul, taking its data from one of three sources: a package slot
 * (mIndex), a role attribute table id (mSoul) or a Soul object (msoul). Each Show method records
 * its source and calls CreateUI, and OnCreateUI then builds the panel: name, combat value, five
 * attributes, a 3D model and two skill slots. The data blocks run in order, so a later matching
 * source overwrites values set by an earlier one, while the model uses the first match. The
 * spawned model is kept in mActor so OnDestoryUI can despawn it. When mflag is -1, pressing the
 * window parent passes mNext, mPlayer and mNextArgs to UIPartnerDetailTips and opens it.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UIHerosoulTips : TipsSingleton<UIHerosoulTips>
{
    /// <summary>
    /// Role attribute table id, or -1 when another source is in use; dividing it by 100 gives the
    /// actor id used for the model.
    /// </summary>
    public int mSoul = 0;
    public int mEquipIndex = -1;
    /// <summary>
    /// Slot in MHerosoul.Instance.mSoulPackage, or -1 when the tip is not built from the package.
    /// </summary>
    public int mIndex = 0;
    public EActor mActor = null;
    public Soul msoul = null;
    public EPlayer mPlayer = null;
    public UIPartnerDetailTips.Next mNext = UIPartnerDetailTips.Next.none;
    public object mNextArgs = null;
    /// <summary>
    /// Only ShowWithSoul can set this to something other than 0; a value of -1 makes a press on the
    /// window reopen UIPartnerDetailTips.
    /// </summary>
    private int mflag = 0;
    /// <summary>
    /// Maps display names to model scale factors. It is built only when the English config is
    /// active; in any other config it stays null and no scaling is applied.
    /// </summary>
    private Dictionary<string, float> bigIds;

    public void Show(int id)
    {
        // Setting mIndex to -1 skips the package branch. msoul is left as it is and is cleared
        // only in OnDestoryUI.
        mflag = 0;
        mIndex = -1;
        mSoul = id;
        CreateUI();
    }

    public void ShowWithIndex(int index, int equipindex = -1)
    {
        // mSoul is set to -1 so that only the package branch reads data; msoul keeps any earlier
        // value until OnDestoryUI clears it.
        mflag = 0;
        mSoul = -1;
        mEquipIndex = equipindex;
        LUtil.UseVariable(mEquipIndex);
        mIndex = index;
        CreateUI();
    }

    public void ShowWithSoul(Soul soul, int flag = 0)
    {
        // Both numeric sources are set to -1, so the msoul block alone supplies data and chooses
        // the model.
        mflag = flag;
        msoul = soul;
        mIndex = -1;
        mSoul = -1;
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        // The dictionary is filled only once, on the first English build, and is reused by later
        // tips.
        if (SConfig.IsEN() && bigIds == null)
        {
            bigIds = new Dictionary<string, float>();
            bigIds["Titans"] = 0.7f;
            bigIds["Fenrisulfr"] = 0.8f;
            bigIds["Dirge"] = 0.7f;
            bigIds["Seal Wolf"] = 0.8f;
        } 
        // The press handler is attached to the whole window parent, so a press outside the panel
        // reaches OnPressDestory.
        CYDATO.FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory);

        // Stretches a dimmed backdrop sprite to the screen scale behind the tip.
        Vector3 scal = CYDATO.FUITool.GetScreenScal();
        FUISprite sprite = CYDATO.FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(scal.x, scal.y, 0, 0));
        sprite.Alpha = 0.7f;
        // These defaults remain if no source matches. star also indexes
        // UIHerosoulEx.mHerosoulFonts, so it must stay a valid index.
        int skill = 0;
        int skillEx = 0;
        int star = 1;
        int combat = 0;
        // attrs is filled in the same order as attrKeys, and the label loop below reads the two
        // arrays side by side.
        int[] attrs = new int[5];
        SCommon.Attr[] attrKeys = new SCommon.Attr[] { SCommon.Attr.patk, SCommon.Attr.pdef, SCommon.Attr.matk, SCommon.Attr.mdef, SCommon.Attr.hp };
        string name = "";
        
        if (mIndex != -1)
        {
            Soul herosoul = MHerosoul.Instance.mSoulPackage[mIndex];
            name = herosoul.name;
            skill = herosoul.skill;
            skillEx = herosoul.skillex;
            star = herosoul.star;
            combat = herosoul.combat;
            Dictionary<uint, ECsvBase> roleAttrs = MCsv.Instance.GetDict<ECsvRoleAttr>();
            ECsvRoleAttr roleAttr = roleAttrs[(uint)herosoul.id] as ECsvRoleAttr;
            for (int i = 0; i < attrKeys.Length; i++)
            {
                string key = attrKeys[i].ToString();
                // The table column for hp is named hpmax; the other keys match the enum names
                // directly.
                if (key == "hp")
                    key = "hpmax";
                float baseValue = roleAttr[key].ToFloat();
                float stepValue = roleAttr[key + "_step"].ToFloat();
                // The value grows linearly with level and the fraction is dropped, for example
                // base 100, step 12.5, level 3 gives 137.5, stored as 137.
                int totalValue = (int)(baseValue + herosoul.level * stepValue);
                attrs[i] = totalValue;
            }
            int stage = herosoul.GetStage();
            // The localized format string receives stage, name and level in that order, so the
            // name becomes the formatted text.
            name = string.Format(MCsv.Instance.Str("kr_soul_tips"),stage, name,herosoul.level );
        }
        if (mSoul != -1)
        {
            // With mSoul 12345, id is 123 and the combat lookup below uses 12301.
            int id = mSoul / 100;
            ECsvActor csvActor = MCsv.Instance.Get<ECsvActor>((uint)id);
            LUtil.UseVariable(csvActor);
            ECsvRoleAttr roleAttr = MCsv.Instance.Get<ECsvRoleAttr>((uint)mSoul);
            name = roleAttr.name;
            skill = roleAttr.skill;
            skillEx = roleAttr.skill1;
            star = roleAttr.star;
            combat = LSingleton<CHerosoul>.Instance.GetCombat(id * 100 + 1);
            for (int i = 0; i < attrKeys.Length; i++)
            {
                string key = attrKeys[i].ToString();
                if (key == "hp")
                    key = "hpmax";
                // Values come straight from the table row, with no level step added.
                attrs[i] = roleAttr[key].ToInt32();
            }
        }

        if (msoul != null)
        {
            int id = msoul.id / 100;
            ECsvActor csvActor = MCsv.Instance.Get<ECsvActor>((uint)id);
            LUtil.UseVariable(csvActor);
            ECsvRoleAttr roleAttr = MCsv.Instance.Get<ECsvRoleAttr>((uint)msoul.id);
            name = roleAttr.name;
            skill = roleAttr.skill;
            skillEx = roleAttr.skill1;
            star = roleAttr.star;
            // Unlike the mSoul branch, this call passes the soul's level.
            combat = LSingleton<CHerosoul>.Instance.GetCombat(id * 100 + 1, msoul.level);
            for (int i = 0; i < attrKeys.Length; i++)
            {
                string key = attrKeys[i].ToString();
                if (key == "hp")
                    key = "hpmax";
                attrs[i] = roleAttr[key].ToInt32();
            }
            int stage = msoul.GetStage();
            name = string.Format(MCsv.Instance.Str("kr_soul_tips"), stage, name, msoul.level);
        }

        FUIPanel panel = new FUIPanel(Center,"tips",3070);
        panel.LocalScal = new Vector3(600,580);
        panel.AddCollider();
        //名称
        FUILabel nameLabel = new FUILabel(panel.GameObj, name, UIHerosoulEx.mHerosoulFonts[star], new FVector2(-270,225), UIWidget.Pivot.Left);
        //fighting
        FUI.SpriteWithId(panel.GameObj, 1052, UIWidget.Pivot.Center, new FVector4(0,0,90,225));
        UIFontSprite fightSprite = new UIFontSprite(panel.GameObj, combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None, 0);
        fightSprite.LocalPosition = new Vector3(142,224,0);
        //line
        FUISprite imgLine = FUISprite.Create(panel.GameObj, 5008, new FVector2(0, 200), UIWidget.Pivot.Center);
        imgLine.LocalScal = new Vector3(500f, 4f);

        FUIPanel modelPanel = new FUIPanel(panel.GameObj, "stage", 13003);
        modelPanel.LocalScal = new Vector3(225, 385);
        modelPanel.LocalPosition = new Vector3(-155, -15);
        //模型部分
        if (mIndex != -1)
        {
            // An else-if chain picks the model, so the first source that matches wins, and the
            // actor id is the soul id divided by 100.
            Soul herosoul = MHerosoul.Instance.mSoulPackage[mIndex];
            mActor = new EActor((uint)herosoul.id / 100);
        }
        else if (mSoul != -1)
        {
            mActor = new EActor((uint)mSoul / 100);
        }
        else if (msoul != null)
        {
            mActor = new EActor((uint)msoul.id / 100);
        }
        // The lookup uses the final name string, so it matches only when that string equals a key
        // exactly.
        if (bigIds != null && bigIds.ContainsKey(name))
        {
            mActor.avatar.scale *= bigIds[name];
        }
        // mActor is stored so that OnDestoryUI can despawn it.
        AssetManager<ActorManager>.Instance.UISpawn(mActor, modelPanel.transform, new Vector2(-0.68f, -150));

        //detail
        FUILabel attrLabel = new FUILabel(panel.GameObj, MCsv.Instance.Str("herosoul_text17"), 10101715, new FVector2(13,170), UIWidget.Pivot.Center);
        // The stats are laid out in two columns 170 apart and rows 30 apart: i=0 at (30,132), i=1
        // at (200,132), i=2 at (30,102), i=3 at (200,102), i=4 at (30,72).
        FVector2 degreePos = new FVector2(30, 132);
        for (int i = 0; i < attrKeys.Length; i++)
        {
            new FUILabel(panel.GameObj, MCsv.Instance.Str(attrKeys[i].ToString()) + "：[ffffff]" + attrs[i].ToString(), 10101815, degreePos, UIWidget.Pivot.Center);
            if ((i + 1) %2 == 0)
                degreePos = new FVector2(30, 132 - 30 * ((i + 1) / 2));
            else
                degreePos = degreePos + new FVector2(170, 0);
        }

        new FUILabel(panel.GameObj, MCsv.Instance.Str("herosoul_text18"), 10101715, new FVector2(13, 25), UIWidget.Pivot.Center);
        // A skill id of 0 shows an empty-slot sprite in place of a skill button.
        if (skill != 0)
        {
            // The skill id divided by 100 selects the skill row used for the icon, and the full id
            // selects the level row used for the text.
            ECsvSkill csvSkill = MCsv.Instance.Get<ECsvSkill>((uint)skill / 100);
            ECsvSkillLv csvSkillLv = MCsv.Instance.Get<ECsvSkillLv>((uint)skill);
            string desc = csvSkillLv.desc;
            // An empty description is replaced by fixed text so the button label is never blank.
            if (string.IsNullOrEmpty(desc)) desc = "null";
            FUIButton skillButton = new FUIButton(panel.GameObj, 12015, csvSkill.ico, desc, 10102315);
            skillButton.LocalPosition = new Vector3(0f, -45f);
            skillButton.BackSprite.LocalPosition = new Vector3(20f, 0f);
            skillButton.MiddleSprite.LocalPosition = new Vector3(20f, 0f);
            skillButton.Label.Pivot = UIWidget.Pivot.Left;
            skillButton.Label.LocalPosition = new Vector3(80f, 0f);
            skillButton.Label.MaxWidth = 200;
        }
        else
        {
            FUISprite.Create(panel.GameObj, 12017, new FVector2(20, -45), UIWidget.Pivot.Center);
        }
        new FUILabel(panel.GameObj, MCsv.Instance.Str("herosoul_text19"), 10101715, new FVector2(13, -120), UIWidget.Pivot.Center);
        // The extra skill follows the same rules as the main skill, drawn 145 units lower.
        if (skillEx != 0)
        {

            ECsvSkill csvSkill = MCsv.Instance.Get<ECsvSkill>((uint)skillEx / 100);
            ECsvSkillLv csvSkillLv = MCsv.Instance.Get<ECsvSkillLv>((uint)skillEx);
            string desc = csvSkillLv.desc;
            if (string.IsNullOrEmpty(desc)) desc = "无";
            FUIButton skillExButton = new FUIButton(panel.GameObj, 12015, csvSkill.ico, desc, 10102315);
            skillExButton.LocalPosition = new Vector3(0f, -190f);
            skillExButton.BackSprite.LocalPosition = new Vector3(20f, 0f);
            skillExButton.MiddleSprite.LocalPosition = new Vector3(20f, 0f);
            skillExButton.Label.Pivot = UIWidget.Pivot.Left;
            skillExButton.Label.LocalPosition = new Vector3(80f, 0f);
            skillExButton.Label.MaxWidth = 200;
        }
        else
        {
            FUISprite.Create(panel.GameObj, 12017, new FVector2(20, -190), UIWidget.Pivot.Center);
        }
    }

    protected override void BeforeDestoryUI()
    {
        base.BeforeDestoryUI();
    }

    protected override void OnDestoryUI()
    {
        // Despawns the model spawned in OnCreateUI, then clears the hand-off fields so the next
        // tip starts from defaults.
        AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
        msoul = null;
        mPlayer = null;
        mNextArgs = null;
        mNext = UIPartnerDetailTips.Next.none;
    }

    private void OnPressDestory(object obj, object args, object backargs)
    {
        // Only a tip shown by ShowWithSoul with flag -1 takes this path. The caller must have set
        // the three hand-off fields beforehand.
        if (mflag == -1)
        {
            TipsSingleton<UIPartnerDetailTips>.Instance.mNext = mNext;
            TipsSingleton<UIPartnerDetailTips>.Instance.mPlayer = mPlayer;
            TipsSingleton<UIPartnerDetailTips>.Instance.mNextArgs = mNextArgs;
            TipsSingleton<UIPartnerDetailTips>.Instance.CreateUI();
        }
    }
}
