#region Header
/**
 * 名称：帮建筑功能和升级界面
 
 * 日期：2014.12.27
 * 描述：角色帮主创建完帮派后，从城墙点击进入建设界面，选择任何建筑，点击升级按钮，打开升级界面
 */
#endregion

using System.Text;
using UnityEngine;
using GUILD_BUILD_TYPE = UIGuildBuild.GUILD_BUILD_TYPE;


/// <summary>
/// Guild building panel showing one of four buildings at a time: its title and level, its current
/// and next-level effect, and its upgrade cost against guild money. Each selector rebuilds the
/// shared widgets from the guild data and the building table, then stores its building in m_tType.
/// UpLevel and RefreshInfo work from m_tType.
/// </summary>
public class UIGuildFunction : CYDATO.UISingleton<UIGuildFunction>
{
    #region override method
    /// <summary>
    /// Creates every widget once, loads the slash-separated name tables and fills m_SelectBuildFun
    /// in castle, camp, altar, palace order. It ends by selecting the castle, so a fresh panel
    /// shows the castle unless a caller selects another building afterwards.
    /// </summary>
    protected override void OnCreateUI()
    {
        BoxCollider.enabled = true;
        m_rootNode = CYDATO.FUITool.AddEmptyObject(Center, "guild_build_up");
        m_rootNode.transform.localPosition = new Vector3(109, 363);

        // Both arrays are read at fixed positions 0-3 in the selectors and at
        // (int)GUILD_BUILD_TYPE elsewhere, so each string must list its parts in the enum order.
        // For example, "A/B/C/D" puts "C" at index 2, the altar's slot.
        m_buildName = LSingleton<MCsv>.Instance.Str("Guild_Build_Name").Split('/');
        // This replaces the initial four-slot array. The names are passed to GameObject.Find to
        // locate the building models in the scene, and SelectGuildBuild reads indices 0-3, so the
        // string needs at least four parts.
        sBuildNames = LSingleton<MCsv>.Instance.Str("Guild_Build_Model_Name").Split('/');

        //----------------创建首页UI------------------
        m_spBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5015, UIWidget.Pivot.Left, new CYDATO.FVector4(385, 720, 93, 0));
        m_spDetailBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5004, UIWidget.Pivot.Left, new CYDATO.FVector4(293, 570, 48.1f, -53.85f));

        m_lbBuildTitle = new CYDATO.FUILabel(m_rootNode, ".", 11101715, new CYDATO.FVector2(-84, -88), UIWidget.Pivot.TopLeft); //建筑标题的字符串用“.”初始化，防止文字上移
        m_lbAuthority = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Up_Level_Authority"),
                                                      10102315, new CYDATO.FVector2(-33, -479), UIWidget.Pivot.Left);
        m_spDivide1 = CYDATO.FUI.SpriteWithId(m_rootNode, 5008, UIWidget.Pivot.Left, new CYDATO.FVector4(258, 7, 28, -134));
        m_spDivide2 = CYDATO.FUI.SpriteWithId(m_rootNode, 5008, UIWidget.Pivot.Left, new CYDATO.FVector4(258, 7, 28, -428));
        m_spBanner = CYDATO.FUI.SpriteWithId(m_rootNode, 5007, UIWidget.Pivot.Left, new CYDATO.FVector4(268, 19, 36, -40));
        m_lbNeedDev = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Up_Level_Need_Dev"), 10141510, new CYDATO.FVector2(-137.5f, -458.5f), UIWidget.Pivot.Left);
        m_lbNeedDevText = new CYDATO.FUILabel(m_rootNode, "5000", 10111810, new CYDATO.FVector2(-129, -459), UIWidget.Pivot.Top);
        m_lbCurDev = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Up_Level_Cur_Dev"), 10141510, new CYDATO.FVector2(-139, -496.5f), UIWidget.Pivot.Left);
        m_lbCurDevText = new CYDATO.FUILabel(m_rootNode, "5001", 10111810, new CYDATO.FVector2(-129, -497), UIWidget.Pivot.Top);
        m_lbNeedMoney = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Up_Level_Need_Money"), 10141510, new CYDATO.FVector2(-114, -531), UIWidget.Pivot.Left);
        m_lbNeedMoneyText = new CYDATO.FUILabel(m_rootNode, "5002", 10111810, new CYDATO.FVector2(-109, -532), UIWidget.Pivot.Top);
        m_lbCurMoney = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Up_Level_Cur_Money"), 10141510, new CYDATO.FVector2(-114, -569), UIWidget.Pivot.Left);
        m_lbCurMoneyText = new CYDATO.FUILabel(m_rootNode, "5003", 10111810, new CYDATO.FVector2(-109, -570), UIWidget.Pivot.Top);
        m_btnUpLv = new CYDATO.FUIButton(m_rootNode,3072,LSingleton<MCsv>.Instance.Str("upLevel"), 11102315);
        // The click sends an upgrade request for whatever building m_tType holds at that moment,
        // not for anything captured here.
        m_btnUpLv.AddEvent(CYDATO.FEventType.OnClick, UpLevel);
        m_btnUpLv.transform.localPosition = new Vector3(-100, -659, m_btnUpLv.transform.localPosition.z);
        // The close button tears down the whole UI through OnClose and OnDestoryUI, which nulls
        // m_rootNode.
        CYDATO.FUIButton btnClose = CYDATO.FUI.OneSpriteButtonWidthId(m_rootNode, 3222, new CYDATO.FVector4(0, 0, 59.58f, -41.8f));
        btnClose.AddEvent(CYDATO.FEventType.OnClick, OnClose);

        m_lbFunTitle = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Fun"), 11101715, new CYDATO.FVector2(-102, -174), UIWidget.Pivot.TopLeft);
        m_lbFunText = new CYDATO.FUILabel(m_rootNode, ".", 10141510, new CYDATO.FVector2(0, 0), UIWidget.Pivot.TopLeft);
        m_lbFromNum = new CYDATO.FUILabel(m_rootNode, ".", 10111810, new CYDATO.FVector2(0, 0), UIWidget.Pivot.TopLeft);
        m_lbToNum = new CYDATO.FUILabel(m_rootNode, ".", 10111810, new CYDATO.FVector2(0, 0), UIWidget.Pivot.TopLeft);
        m_spPoint = CYDATO.FUI.SpriteWithId(m_rootNode, 9089, UIWidget.Pivot.Left, new CYDATO.FVector4(70, 51, 0, 0));

        // Each selector returns before touching the panel when m_funText has fewer than four
        // parts. m_funMeasureWord is read at indices 0, 1 and 3 by the castle, camp and palace
        // selectors.
        m_funText = LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Text").Split('/');
        m_funMeasureWord = LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Measure_Word").Split('/');

        // The slot order must match (int)GUILD_BUILD_TYPE, because RefreshInfo calls
        // m_SelectBuildFun[(int)nType] and SelectGuildBuild uses the same index as sBuildNames.
        m_SelectBuildFun[0] = SelectCastlFun;
        m_SelectBuildFun[1] = SelectCampFun;
        m_SelectBuildFun[2] = SelectAlterFun;
        m_SelectBuildFun[3] = SelectPalaceFun;

        //-------关闭升级的条件提示
        m_lbFunText.Active = false;
        // These need/current labels start hidden, but the selectors still rewrite their texts on
        // every selection. The visible cost summary is m_upLvMoney.
        m_lbNeedDev.Active = false;
        m_lbNeedDevText.Active = false;
        m_lbCurDev.Active = false;
        m_lbCurDevText.Active = false;
        m_lbNeedMoney.Active = false;
        m_lbNeedMoneyText.Active = false;
        m_lbCurMoney.Active = false;
        m_lbCurMoneyText.Active = false;

        //-------提升描述
        m_currentLevel = new CYDATO.FUILabel(m_rootNode, ".", 10101815, new CYDATO.FVector2(-102, -215), UIWidget.Pivot.TopLeft);
        m_nextLevel = new CYDATO.FUILabel(m_rootNode, ".", 10101815, new CYDATO.FVector2(-102, -256), UIWidget.Pivot.TopLeft);

        //-------升级提升界面-------
        m_upLvTip = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Build_Upgrade_tip"), 11101715, new CYDATO.FVector2(-102, -456), UIWidget.Pivot.TopLeft); ;
        m_upLvJobTip = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_jobs_tip"), 10101815, new CYDATO.FVector2(-180, -494), UIWidget.Pivot.TopLeft);
        m_upLvMoneyTip = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Money"), 10101815, new CYDATO.FVector2(-160, -541), UIWidget.Pivot.TopLeft);
        m_upLvMoney = new CYDATO.FUILabel(m_rootNode, ".", 10102315, new CYDATO.FVector2(-105, -541), UIWidget.Pivot.Center);

        LSingleton<MGuild>.Instance.GetGuildData();
        SelectCastlFun();

    } // end OnCreateUI

    #endregion

    #region cellback
    /// <summary>
    /// This is a button event handler; its arguments are ignored.
    /// </summary>
    protected void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }

    //按建筑等级刷新建筑模型上显示的名称
    public void UpdateBuildName(GUILD_BUILD_TYPE build)
    {
        // Reads the level field that matches the building type; a type outside the four leaves lv
        // at 0. The model's name becomes the building name plus Guild_Build_Name_Format filled
        // with the level, so a format "Lv{0}" with castle level 3 appends "Lv3".
        EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
        int lv = 0;
        if (GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE == build)
        {
            lv = guild.guild_castle_lv;
        }
        else if (GUILD_BUILD_TYPE.GUILD_BUILD_CAMP == build)
        {
            lv = guild.guild_camp_lv;
        }
        else if (GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR == build)
        {
            lv = guild.guild_altar_lv;
        }
        else if (GUILD_BUILD_TYPE.GUILD_BUILD_PALACE == build)
        {
            lv = guild.guild_palace_lv;
        }

        //【根据字符串数组的索引找到对应的建筑】
        GameObject obj = GameObject.Find(sBuildNames[(int)build]);  //帮派建筑筑物模型对象
        if (obj != null)
        {
            UINpcShow npc = obj.GetComponent<UINpcShow>();
            npc.ObjName = m_buildName[(int)build] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), lv.ToString());   //更新名称
        }
    }
    //选择城堡
    protected void SelectCastlFun()
    {
        // If the effect string table has fewer than four parts, the panel is left exactly as it
        // was.
        if (m_funText.Length < 4)
        {
            LUtil.Log("String:Guild_Build_Fun_Text is error");
            return;
        }

        EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
        // csv1 is the table row for the current level; it supplies the current effect and the cost
        // to reach the next level. csv2 is looked up at level + 1 and stays null when no such row
        // exists, which this method treats as max level.
        ECsvGuildBuilding csv1 = LSingleton<MCsv>.Instance.Get<ECsvGuildBuilding>((uint)guild.guild_castle_lv);
        ECsvGuildBuilding csv2 = null;
        LSingleton<MCsv>.Instance.TryGetValue((uint)guild.guild_castle_lv + 1, out csv2);


        m_currentLevel.Active = true;
        // The effect shown for the castle is castle_member_max, taken from the current row here
        // and from the next row below.
        m_currentLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Castle1"), csv1.castle_member_max);
        
        if (csv2 != null)
        {
            m_nextLevel.Active = true;
            m_nextLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Castle2"), csv2.castle_member_max);
        }
        else {
            m_nextLevel.Active = false;
        }

        // ShowUpText(true) hides the from/to numbers, the arrow and any altar buff icons left over
        // from an earlier altar selection.
        ShowUpText(true);
        m_lbBuildTitle.text = m_buildName[0] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_castle_lv);
        m_lbFunText.text = m_funText[0];
        // The effect widgets are moved to fixed coordinates on every selection because the altar
        // view shares them; only the existing z is kept.
        m_lbFunText.transform.localPosition = new Vector3(-138.5f, -212, m_lbFunText.transform.localPosition.z);
        m_lbFromNum.text = csv1.castle_member_max.ToString() + m_funMeasureWord[0];
        m_lbFromNum.transform.localPosition = new Vector3(-230, -265, m_lbFunText.transform.localPosition.z);

        // At max level the target number is blanked rather than left showing a stale value.
        if (csv2 != null)
            m_lbToNum.text = csv2.castle_member_max.ToString() + m_funMeasureWord[0];
        else
            m_lbToNum.text = "";

        m_lbToNum.transform.localPosition = new Vector3(-66, -265, m_lbFromNum.transform.localPosition.z);
        m_spPoint.transform.localPosition = new Vector3(-115.6f, -238, m_spPoint.transform.localPosition.z);

        m_lbNeedDevText.text = csv1.up_castle_dev_max.ToString();
        m_lbCurDevText.text = guild.guild_develop.ToString();
        m_lbNeedMoneyText.text = csv1.up_castle_cost.ToString();
        m_lbCurMoneyText.text = guild.guild_money.ToString();

        // When money is short, the current money is wrapped in a tag pair. With money 300 and cost
        // 500 the text is the tagged "300" followed by "/500"; with money 600 it is plain
        // "600/500".
        if (guild.guild_money < csv1.up_castle_cost)
        {
            m_upLvMoney.text = string.Format("[10101315]{0}[-]/{1}", guild.guild_money, csv1.up_castle_cost);
        }
        else
        {
            m_upLvMoney.text = string.Format("{0}/{1}", guild.guild_money, csv1.up_castle_cost);
        }

        //加设置选中距离建筑物当前建筑的改名字
        m_tType = GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE;
        // Renames the scene model so its floating name matches the level shown in this panel.
        GameObject obj = GameObject.Find(sBuildNames[(int)m_tType]);  //帮派建筑筑物模型对象
        if (obj != null)
        {
            UINpcShow npc = obj.GetComponent<UINpcShow>();
            npc.ObjName = m_buildName[(int)m_tType] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_castle_lv.ToString());   //更新名称
        }

        //城堡满级的时候，关闭升级条件提示
        if (csv2 == null)
        {
            // A null csv2 (no next level) hides the whole upgrade-condition block; otherwise it is
            // shown.
            CloseUpConditon(false);
        }
        else
        {
            CloseUpConditon(true);
        }
       
    }
    //选择兵营
    protected void SelectCampFun()
    {
        // The camp follows the castle's steps, but uses task_num as its effect and the up_camp_*
        // fields for its requirements.
        if (m_funText.Length < 4)
        {
            LUtil.Log("String:Guild_Build_Fun_Text is error");
            return;
        }

        EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
        ECsvGuildBuilding csv1 = LSingleton<MCsv>.Instance.Get<ECsvGuildBuilding>((uint)guild.guild_camp_lv);
        ECsvGuildBuilding csv2 = null;
        LSingleton<MCsv>.Instance.TryGetValue((uint)guild.guild_camp_lv + 1, out csv2);

        m_currentLevel.Active = true;
        m_currentLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Camp1"), csv1.task_num);
        
        if (csv2 != null)
        {
            m_nextLevel.Active = true;
            m_nextLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Fun_Camp2"), csv2.task_num);
        }
        else
        {
            m_nextLevel.Active = false;
        }

        ShowUpText(true);
        m_lbBuildTitle.text = m_buildName[1] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_camp_lv);
        m_lbFunText.text = m_funText[1];
        m_lbFunText.transform.localPosition = new Vector3(-138.5f, -212, m_lbFunText.transform.localPosition.z);
        m_lbFromNum.text = csv1.task_num.ToString() + m_funMeasureWord[1];
        m_lbFromNum.transform.localPosition = new Vector3(-230, -265, m_lbFunText.transform.localPosition.z);

        if (csv2 != null)
            m_lbToNum.text = csv2.task_num.ToString() + m_funMeasureWord[1];
        else
            m_lbToNum.text = "";

        m_lbToNum.transform.localPosition = new Vector3(-66, -265, m_lbFromNum.transform.localPosition.z);
        m_spPoint.transform.localPosition = new Vector3(-115.6f, -238, m_spPoint.transform.localPosition.z);
        m_lbNeedDevText.text = csv1.up_camp_dev_max.ToString();
        m_lbCurDevText.text = guild.guild_develop.ToString();
        m_lbNeedMoneyText.text = csv1.up_camp_cost.ToString();
        m_lbCurMoneyText.text = guild.guild_money.ToString();

        if (guild.guild_money < csv1.up_camp_cost)
        {
            m_upLvMoney.text = string.Format("[10101315]{0}[-]/{1}", guild.guild_money, csv1.up_camp_cost);
        }
        else
        {
            m_upLvMoney.text = string.Format("{0}/{1}", guild.guild_money, csv1.up_camp_cost);
        }

        //加设置选中距离建筑物当前建筑的改名字
        m_tType = GUILD_BUILD_TYPE.GUILD_BUILD_CAMP;
        GameObject obj = GameObject.Find(sBuildNames[(int)m_tType]);  //帮派建筑筑物模型对象
        if (obj != null)
        {
            UINpcShow npc = obj.GetComponent<UINpcShow>();
            npc.ObjName = m_buildName[(int)m_tType] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_camp_lv.ToString());   //更新名称
        }

        //兵营满级的时候，关闭升级条件提示
        if (csv2 == null)
        {
            CloseUpConditon(false);
        }
        else
        {
            CloseUpConditon(true);
        }
    }
    //选择祭坛
    protected void SelectAlterFun()
    {
        // The altar shows icons for the buffs opened at the next level instead of from/to numbers,
        // so it hides the level sentences.
        if (m_funText.Length < 4)
        {
            LUtil.Log("String:Guild_Build_Fun_Text is error");
            return;
        }

        // ShowUpText(false) reactivates every buff slot already created; the loop below then hides
        // the ones the next level does not use.
        ShowUpText(false);

        m_currentLevel.Active = false;
        m_nextLevel.Active = false;

        EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
        ECsvGuildBuilding csv1 = LSingleton<MCsv>.Instance.Get<ECsvGuildBuilding>((uint)guild.guild_altar_lv);
        ECsvGuildBuilding csv2 = null;
        LSingleton<MCsv>.Instance.TryGetValue((uint)guild.guild_altar_lv + 1, out csv2);

        m_lbBuildTitle.text = m_buildName[2] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_altar_lv);
        m_lbFunText.text = m_funText[2];
        m_lbFunText.transform.localPosition = new Vector3(-138.5f, -212, m_lbFunText.transform.localPosition.z);

        ECsvBuffLv csv3 = null;
        // Walks up to 100 slots, the size of m_buffIcon, reading csv2.open_buff. A slot past the
        // end of the list or holding 0 is hidden if its widget exists. The loop body never runs
        // when csv2 is null.
        for (int i = 0; i < 100 && csv2 != null; i++)
        {
            if ( i < csv2.open_buff.Length && csv2.open_buff[i] != 0)
            {
                LUtil.Log(csv2.open_buff[i].ToString());
                csv3 = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>(csv2.open_buff[i]);
                // A missing buff row or an icon id of 0 ends the method here. The cost texts,
                // m_tType and the condition block below then keep whatever the previous selection
                // set.
                if (csv3 == null || csv3.ico == 0)
                {
                    LUtil.Log("GuildBuilding csv:open_buff is error");
                    return;
                }
                // Widgets are created lazily per slot, and later selections reuse them by swapping
                // the icon and level text.
                if (m_buffIcon[i] == null)
                {
                    // Slots form a four-column grid, 68 apart horizontally and 75 apart
                    // vertically. Slot 5 gives x = 68*1 - 229 = -161 and y = -205 - 75 = -280, and
                    // its level label sits at (-128, -342).
                    m_buffIcon[i] = CYDATO.FUI.SpriteWithId(m_rootNode, csv3.ico, UIWidget.Pivot.Top, new CYDATO.FVector4(58, 60, 68 * (i % 4) - 229, -205 + i / 4 * -75));
                    StringBuilder buffer = new StringBuilder();
                    buffer.Append("Lv");
                    buffer.Append(csv3.level.ToString());
                    m_buffLv[i] = new CYDATO.FUILabel(m_rootNode, buffer.ToString(), 10101610,
                                                    new CYDATO.FVector2(68 * (i % 4) - 229 + 33, -205 + i / 4 * -75 - 62), UIWidget.Pivot.TopLeft);
                }
                else
                {
                    // m_buffLv[i] is created alongside m_buffIcon[i], so a non-null icon means the
                    // label exists too.
                    m_buffIcon[i].Active = true;
                    m_buffLv[i].Active = true;
                    m_buffIcon[i].IconId = csv3.ico;
                    m_buffLv[i].text = "Lv" + csv3.level.ToString();
                }
            }
            else if (m_buffIcon[i] != null)
            {
                m_buffIcon[i].Active = false;
                m_buffLv[i].Active = false;
            }
        }

        // At max level there is no next row, so every created buff slot is hidden.
        if (csv2 == null)
        {
            for (int i = 0; i < m_buffIcon.Length; i++)
            {
                if (m_buffIcon[i] != null && m_buffLv[i] != null)
                {
                    m_buffIcon[i].Active = false;
                    m_buffLv[i].Active = false;
                }
            }
        }
   
        m_lbNeedDevText.text = csv1.up_alter_dev_max.ToString();
        m_lbCurDevText.text = guild.guild_develop.ToString();
        m_lbNeedMoneyText.text = csv1.up_alter_cost.ToString();
        m_lbCurMoneyText.text = guild.guild_money.ToString();
        // This is the same shortfall marking as for the other buildings, using up_alter_cost.
        if (guild.guild_money < csv1.up_alter_cost)
        {
            m_upLvMoney.text = string.Format("[10101315]{0}[-]/{1}", guild.guild_money, csv1.up_alter_cost);
        }
        else
        {
            m_upLvMoney.text = string.Format("{0}/{1}", guild.guild_money, csv1.up_alter_cost);
        }

        //加设置选中距离建筑物当前建筑的改名字
        m_tType = GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR;
        GameObject obj = GameObject.Find(sBuildNames[(int)m_tType]);  //帮派建筑筑物模型对象
        if (obj != null)
        {
            UINpcShow npc = obj.GetComponent<UINpcShow>();
            npc.ObjName = m_buildName[(int)m_tType] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_altar_lv.ToString());   //更新名称
        }

        //祭坛满级的时候，关闭升级条件提示
        if (csv2 == null)
        {
            CloseUpConditon(false);
        }
        else
        {
            CloseUpConditon(true);
        }
    }
    //选择宫殿
    protected void SelectPalaceFun()
    {
        // The palace uses skill_lv as its effect and the up_palace_* fields. Setting m_tType
        // before the money text, rather than after it, does not change the result.
        if (m_funText.Length < 4)
        {
            LUtil.Log("String:Guild_Build_Fun_Text is error");
            return;
        }
        EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
        ECsvGuildBuilding csv1 = LSingleton<MCsv>.Instance.Get<ECsvGuildBuilding>((uint)guild.guild_palace_lv);
        ECsvGuildBuilding csv2 = null;
        LSingleton<MCsv>.Instance.TryGetValue((uint)guild.guild_palace_lv + 1, out csv2);

        m_currentLevel.Active = true;
        m_currentLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Func_Palace1"), csv1.skill_lv);
        
        if (csv2 != null)
        {
            m_nextLevel.Active = true;
            m_nextLevel.text = string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Func_Palace2"), csv2.skill_lv);
        }
        else {
            m_nextLevel.Active = false;
        }

        ShowUpText(true);
        m_lbBuildTitle.text = m_buildName[3] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_palace_lv);
        m_lbFunText.text = m_funText[3];
        m_lbFunText.transform.localPosition = new Vector3(-138.5f, -212, m_lbFunText.transform.localPosition.z);
        m_lbFromNum.text = csv1.skill_lv.ToString() + m_funMeasureWord[3];
        m_lbFromNum.transform.localPosition = new Vector3(-230, -265, m_lbFunText.transform.localPosition.z);

        if (csv2 != null)
            m_lbToNum.text = csv2.skill_lv.ToString() + m_funMeasureWord[3];
        else
            m_lbToNum.text = "";

        m_lbToNum.transform.localPosition = new Vector3(-66, -265, m_lbFromNum.transform.localPosition.z);
        m_spPoint.transform.localPosition = new Vector3(-115.6f, -238, m_spPoint.transform.localPosition.z);

        m_lbNeedDevText.text = csv1.up_palace_dev_max.ToString();
        m_lbCurDevText.text = guild.guild_develop.ToString();
        m_lbNeedMoneyText.text = csv1.up_palace_cost.ToString();
        m_lbCurMoneyText.text = guild.guild_money.ToString();

        //加设置选中距离建筑物当前建筑的改名字
        m_tType = GUILD_BUILD_TYPE.GUILD_BUILD_PALACE;
        if (guild.guild_money < csv1.up_palace_cost)
        {
            m_upLvMoney.text = string.Format("[10101315]{0}[-]/{1}", guild.guild_money, csv1.up_palace_cost);
        }
        else
        {
            m_upLvMoney.text = string.Format("{0}/{1}", guild.guild_money, csv1.up_palace_cost);
        }

        GameObject obj = GameObject.Find(sBuildNames[(int)m_tType]);  //帮派建筑筑物模型对象
        if (obj != null)
        {
            UINpcShow npc = obj.GetComponent<UINpcShow>();
            npc.ObjName = m_buildName[(int)m_tType] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), guild.guild_palace_lv.ToString());   //更新名称
        }

        if (csv2 == null)
        {
            CloseUpConditon(false);
        }
        else
        {
            CloseUpConditon(true);
        }
    }
    //选择建筑，点击建筑打开界面
    public void SelectGuildBuild(GameObject obj)
    {
        // A click on a building can arrive while the panel is closed; a null m_rootNode, reset by
        // OnDestoryUI, triggers a rebuild first.
        if (m_rootNode == null)
        {
            CreateUI();
        }
        // Checks all four building models and skips any that has no scene object, UINpcShow or
        // title collider.
        for (int i = 0; i < 4; i++)
        {
            GameObject objChecek = GameObject.Find(sBuildNames[i]);
            if (objChecek == null)
            {
                continue;
            }
            UINpcShow npc = objChecek.GetComponent<UINpcShow>();
            if (npc == null)
            {
                continue;
            }
            Collider coll = npc.title.GetComponent<Collider>();
            if (coll == null)
            {
                continue;
            }
            // The clicked object has to be the collider's game object on the building's title, and
            // the selector at that index is invoked.
            if (obj == coll.gameObject)
            {
                m_SelectBuildFun[i]();
            }
        }
    }
    #endregion
    #region method

    //显示升级显示时把左边的文字显示关闭
    protected void ShowUpText(bool bShow)
    {
        // The from/to numbers and the arrow are always hidden here. bShow only decides the buff
        // slots, which are visible when it is false.
        m_lbFromNum.Active = false;
        m_lbToNum.Active = false;
        m_spPoint.Active = false;
        // 100 matches the buff array size. Any slot with an icon also has a level label.
        for (int i = 0; i < 100; i++)
        {
            if (m_buffIcon[i] != null)
            {
                m_buffIcon[i].Active = !bShow;
                m_buffLv[i].Active = !bShow;
            }
        }

    }
    //升级条件显示
    public void CloseUpConditon(bool bShow)
    {
        // true shows the upgrade-condition labels and false hides them, despite the method name.
        m_upLvTip.Active = bShow;
        m_upLvJobTip.Active = bShow;
        m_lbAuthority.Active = bShow;
        m_upLvMoneyTip.Active = bShow;
        m_upLvMoney.Active = bShow;
    }
    //点击升级，发送请求
    protected void UpLevel(object obj, object arg, object isPress)
    {
		 // m_tType holds the last building whose selector reached its type assignment; OnCreateUI
		 // sets it to the castle.
		 LSingleton<CGuild>.Instance.SendBuildOp( SoulProtocol.OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_UP_LVL, (int)m_tType, 0, "" );
    }
    public void RefreshInfo(GUILD_BUILD_TYPE nType)
    {
        // Server refreshes for a closed panel are ignored.
        if (null == m_rootNode) return;
        // A refresh only redraws the panel when it concerns the building currently on display.
        if (nType == m_tType)
        {
            m_SelectBuildFun[(int)nType]();
        }
    }
    /// <summary>
    /// Updates just the two current-value labels; the m_upLvMoney summary keeps its older numbers
    /// until a selector runs again.
    /// </summary>
    public void RefreshBaseInfo()
    {
        if (null != m_rootNode)
        {
            EGuild guild = LSingleton<MGuild>.Instance.GetGuildData();
            m_lbCurDevText.text = guild.guild_develop.ToString();
            m_lbCurMoneyText.text = guild.guild_money.ToString();
        }
    }
    /// <summary>
    /// Clearing m_rootNode turns RefreshInfo and RefreshBaseInfo into no-ops and makes
    /// SelectGuildBuild rebuild the panel. Clearing the buff slots makes the next altar selection
    /// create fresh widgets.
    /// </summary>
    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
        m_rootNode = null;
        for (int i = 0; i < 100; i++)
        {
            m_buffIcon[i] = null;
            m_buffLv[i] = null;
        }
    }
	#endregion
    
    #region member
    protected GameObject m_rootNode = null;
    //界面首页要显示的成员
    protected CYDATO.FUISprite m_spBg = null;
    protected CYDATO.FUISprite m_spDetailBg = null;
    protected CYDATO.FUILabel m_lbBuildTitle = null;          //建筑名称
    protected CYDATO.FUILabel m_lbAuthority = null;           //建筑中间的权限
    protected CYDATO.FUISprite m_spDivide1 = null;   
    protected CYDATO.FUISprite m_spDivide2 = null;
    protected CYDATO.FUISprite m_spBanner = null;
    protected CYDATO.FUILabel m_lbNeedDev = null;             //升级所需建设度
    protected CYDATO.FUILabel m_lbNeedDevText = null;
    protected CYDATO.FUILabel m_lbCurDev = null;              //当前帮派建设度
    protected CYDATO.FUILabel m_lbCurDevText = null;
    protected CYDATO.FUILabel m_lbNeedMoney = null;           //升级所需资金
    protected CYDATO.FUILabel m_lbNeedMoneyText = null;
    protected CYDATO.FUILabel m_lbCurMoney = null;            //当前帮派金钱
    protected CYDATO.FUILabel m_lbCurMoneyText = null;
    protected CYDATO.FUIButton m_btnUpLv = null;                   //升级按钮

    //切换不同的建筑后所需的不同字符串
    protected string[] m_buildName = null;                  //建筑名称数组

    //建筑提升特性的介绍
    protected CYDATO.FUILabel m_lbFunTitle = null;            //建筑提升性能的title
    protected CYDATO.FUILabel m_lbFunText = null;             //建筑提升性能的介绍
    protected CYDATO.FUILabel m_lbFromNum = null;             //当前建筑性能值
    protected CYDATO.FUILabel m_lbToNum = null;               //下一级建筑性能值 (满级就不显示)
    protected CYDATO.FUISprite m_spPoint = null;              //指针图标 (满级就不显示)
    /// <summary>
    /// There are 100 slots indexed like csv2.open_buff, and m_buffLv[i] labels m_buffIcon[i].
    /// </summary>
    protected CYDATO.FUISprite[] m_buffIcon = new CYDATO.FUISprite[100];         //buff图标（祭坛专用）
    protected CYDATO.FUILabel[] m_buffLv = new CYDATO.FUILabel[100];             //buff等级图标（祭坛专用）

    //建筑选择响应函数
    protected delegate void SelectBuildFun();
    /// <summary>
    /// One selector per building, indexed by (int)GUILD_BUILD_TYPE and filled in OnCreateUI.
    /// </summary>
    protected SelectBuildFun[] m_SelectBuildFun = new SelectBuildFun[4];
    protected string[] m_funText = null;                    //建筑提升性能的介绍
    protected string[] m_funMeasureWord = null;             //建筑提升性能的量词

    //记录用户当前选中的建筑
    protected string[] sBuildNames = new string[4];    //帮派建筑筑物模型对象名
    /// <summary>
    /// GUILD_BUILD_MAX stands for no selection, so RefreshInfo matches nothing before the first
    /// selector has run.
    /// </summary>
    protected GUILD_BUILD_TYPE m_tType = GUILD_BUILD_TYPE.GUILD_BUILD_MAX;

    //升级提示
    protected CYDATO.FUILabel m_currentLevel = null;          //显示当前等级达到的要求   
    protected CYDATO.FUILabel m_nextLevel = null;             //显示下一等级达到的要求
    //升级部分的界面
    protected CYDATO.FUILabel m_upLvTip = null;               //本建筑升级条件
    protected CYDATO.FUILabel m_upLvJobTip = null;            //升级建筑要求的职位
    protected CYDATO.FUILabel m_upLvjob = null;               //升级职位
    protected CYDATO.FUILabel m_upLvMoneyTip = null;          //升级所需金钱
    protected CYDATO.FUILabel m_upLvMoney = null;             //升级所需金钱
    #endregion
}
