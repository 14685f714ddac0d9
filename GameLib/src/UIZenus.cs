/*
 * Builds a static preview window for one companion role: its name and 3D model, two skill rows
 * with descriptions, its combat value, the national activity's time text and a button that opens
 * the UIHerosoulEx REEL page. Everything is made once in OnCreateUI from table rows and the
 * activity JSON, and there is no refresh path. The only state kept is the spawned model in
 * m_SoulActor, which OnDestoryUI despawns.
 */
using CYDATO;
using UnityEngine;
using SoulProtocol;
public class UIZenus : UISingleton<UIZenus>
{
    protected override void OnCreateUI()
    {
        new FUILabel(Center, MCsv.Instance.Str("national_tittle1"), 12102315, new FVector2(0f, 268f));

        FUIPanel UI_BK = new FUIPanel(Center, "BK", 5009);
        UI_BK.LocalScal = new Vector3(925, 613);
        FUIButton UI_Close = new FUIButton(Center, 3222, "");
        UI_Close.LocalPosition = new Vector3(428f + 3, 268f - 3);
        UI_Close.AddEvent(FEventType.OnClick, OnClose);


        FUIPanel UI_Line = new FUIPanel(UI_BK.GameObj, "line1", 5008);
        UI_Line.LocalPosition = new Vector3(156, 101);
        UI_Line.LocalScal = new Vector3(550f, 6f);


        FUIPanel heroine_top_bk = new FUIPanel(UI_BK.GameObj, "partner_bk", 13003);
        heroine_top_bk.LocalPosition = new Vector3(-225f - 37, 208f - 223f);
        heroine_top_bk.LocalScal = new Vector3(305, 497);
        heroine_top_bk.AddCollider();


        FUIPanel heroine_info_bk = new FUIPanel(heroine_top_bk.GameObj, "top_bk", 3059);
        heroine_info_bk.LocalScal = new Vector3(354, 56);
        heroine_info_bk.LocalPosition = new Vector3(0, 200.28f);

        // The role row is looked up by a fixed id and supplies both name labels and the two skill
        // ids. The model below is created from a separate fixed id.
        ECsvRoleAttr roleCsv = MCsv.Instance.Get<ECsvRoleAttr>(705101);

        new FUILabel(heroine_info_bk.GameObj, roleCsv.name, 11101415, new FVector2(0, 0));


        // Releases a model left from an earlier build before spawning a new one.
        if (m_SoulActor != null)
        {
            if (m_SoulActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(m_SoulActor);
            }
            m_SoulActor = null;
        }
        m_SoulActor = new EActor(7051, false);
        Vector2 vPos = new Vector2(3, -205);
        AssetManager<ActorManager>.Instance.UISpawn(m_SoulActor, heroine_top_bk.transform, vPos);


        int skillId = 0;
        int skillId1 = 0;
        skillId = roleCsv.skill;
        skillId1 = roleCsv.skill1;

        //兵法介绍
        GameObject goBuild = FUITool.AddEmptyObject(UI_BK.GameObj, "note");
        goBuild.transform.localPosition = new Vector3(3f - 56f, 268f - 227f);
        new FUILabel(goBuild, MCsv.Instance.Str("herosoul_text18"), 10101715, new FVector2(13, 25));

        //算法列表
        if (skillId != 0)
        {
            // The skill row key is the id with its last two decimal digits dropped (integer
            // division by 100), and the level row key is the full id. For example, 1234501 gives
            // 12345 and 1234501.
            ECsvSkill skillLine = MCsv.Instance.Get<ECsvSkill>((uint)skillId / 100);
            ECsvSkillLv skillLvLine = MCsv.Instance.Get<ECsvSkillLv>((uint)skillId);

            string desc = skillLvLine.desc;
            // An empty description shows the fallback text instead of a blank label.
            if (string.IsNullOrEmpty(desc)) desc = "无";

            FUIButton UI_Heroine = new FUIButton(goBuild, 12015, skillLine.ico, desc, 10102315);
            UI_Heroine.LocalPosition = new Vector3(0, -45);
            UI_Heroine.BackSprite.LocalPosition = new Vector3(20, 0);
            UI_Heroine.MiddleSprite.LocalPosition = new Vector3(20, 0);
            UI_Heroine.Label.Pivot = UIWidget.Pivot.Center;
            UI_Heroine.Label.LocalPosition = new Vector3(80, 0);
            UI_Heroine.Label.MaxWidth = 200;
        }
        else
        {
            // A zero skill id shows an empty slot sprite in place of the skill button.
            FUISprite heroine_famess_bk1 = FUISprite.Create(goBuild, 12017, new FVector2(20f, -40f - 5f), UIWidget.Pivot.TopLeft);
        }

        new FUILabel(goBuild, MCsv.Instance.Str("herosoul_text19"), 10101715, new FVector2(13f, -120));

        // Uses the same layout as the first skill, placed 145 units lower (-190 against -45).
        if (skillId1 != 0)
        {
            ECsvSkill skillLine = MCsv.Instance.Get<ECsvSkill>((uint)skillId1 / 100);
            ECsvSkillLv skillLvLine = MCsv.Instance.Get<ECsvSkillLv>((uint)skillId1);



            string desc = skillLvLine.desc;
            if (string.IsNullOrEmpty(desc)) desc = "无";

            FUIButton UI_Heroine = new FUIButton(goBuild, 12015, skillLine.ico, desc, 10102315);
            UI_Heroine.LocalPosition = new Vector3(0, -190);
            UI_Heroine.BackSprite.LocalPosition = new Vector3(20, 0);
            UI_Heroine.MiddleSprite.LocalPosition = new Vector3(20, 0);
            UI_Heroine.Label.Pivot = UIWidget.Pivot.Center;
            UI_Heroine.Label.LocalPosition = new Vector3(80, 0);
            UI_Heroine.Label.MaxWidth = 200;
        }
        else
        {
            FUISprite heroine_famess_bk2 = FUISprite.Create(goBuild, 12017, new FVector2(20f, -40f - 150f), UIWidget.Pivot.TopLeft);
        }

       


        // The combat value comes from CHerosoul for the same role id with argument 1. It is drawn
        // on a separate panel under Left, not under the window background.
        int herosoulCombat = LSingleton<CHerosoul>.Instance.GetCombat(705101, 1);
        GameObject UI_Fight = FUITool.GetAPanel(Left, "cover").gameObject;
        UI_Fight.transform.localPosition = new Vector3(326, -226, -250); //规定坐标Z为-250
        UIFontSprite Fps = new UIFontSprite(UI_Fight, herosoulCombat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        Fps.LocalPosition = new Vector3(66, -14);
        new FUIPanel(UI_Fight, "comnat", 1052).LocalPosition = new Vector3(16, -14);




        string timedesc = "";
        uint diamondbox = 50;
        uint exchangemax = 200;
        EDynamicActInfo act = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.National_Activity);
        // A missing activity, JSON or key keeps the defaults, and only timedesc is displayed in
        // this window.
        if (act != null && act.jsonOfInfo != null)
        {
            if (act.jsonOfInfo["timedesc"] != null)
            {
                timedesc = act.jsonOfInfo["timedesc"].ToString();
            }
            if (act.jsonOfInfo["diamond_box"] != null)
            {
                diamondbox = act.jsonOfInfo["diamond_box"].ToUInt32();
            }
            if (act.jsonOfInfo["exchange_max"] != null)
            {
                exchangemax = act.jsonOfInfo["exchange_max"].ToUInt32();
            }
        }

        //文字信息

        new FUILabel(UI_BK.GameObj, MCsv.Instance.Str("activity_time"), 10101815, new FVector2(3f - 78, 268f - 131f), UIWidget.Pivot.Center);

        // The time text appears only when the activity supplied one.
        if (timedesc != "")
        {
            new FUILabel(UI_BK.GameObj, timedesc, 10102315, new FVector2(3f + 30, 268f - 131), UIWidget.Pivot.Center);
        }

        new FUILabel(UI_BK.GameObj, MCsv.Instance.Str("national_tip4"), 10101815, new FVector2(3f - 78, 268f - 75f), UIWidget.Pivot.Center);

        new FUILabel(UI_BK.GameObj, roleCsv.name, 11101415, new FVector2(277 + 6, 268f - 75f), UIWidget.Pivot.Center);


        FUIButton UI_GetBox = new FUIButton(UI_BK.GameObj, 3073, MCsv.Instance.Str("PartnerWeapon6"), 11102315);
        UI_GetBox.LocalPosition = new Vector3(3f + 147, 268f - 509);
        UI_GetBox.LocalScal = new Vector3(156f, 65f);
        UI_GetBox.AddEvent(FEventType.OnClick, OnGo);

        // The button stays visible but is disabled until the Heroine function is open.
        if (!MTask.Instance.FuncIsOpen(EFunction.Heroine))
        {
            UI_GetBox.Enable = false;
        }
    }
    private void OnGo(object obj, object arg, object isPress)
    {
        UIHerosoulEx.Instance.Show(UIHerosoulEx.Page.REEL, null, null);
    }
    protected override void OnDestoryUI()
    {
        // Despawns the model only if it was spawned, then drops the reference so the next build
        // starts without it.
        if (m_SoulActor != null)
        {
            if (m_SoulActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(m_SoulActor);
            }
            m_SoulActor = null;
        }
    }
    #region 事件响应

    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    private EActor m_SoulActor = null; //英雄图谱模型
    #endregion
}
