/*
 * Builds and drives the in-battle HUD for the player's actor, taken from MBattle when the window
 * is created. OnCreateUI builds the portrait, bars, partner buttons, auto, pause and timer
 * controls, skill buttons, the roll button, the boss bar and the buff and progress panels. Most of
 * them are registered in `widgets` by a Widget key, and later readers either check that a key
 * exists or rely on it being created unconditionally. OnRefresh and the public updaters (SkillCD,
 * RefreshTime, BuffIconTimeOut, showCombo, showProgress) read actor, skill and scene state and
 * push it into those controls. Button events all route through OnPress, with the Widget key as the
 * argument, and OnDestoryUI clears the collections so the next OnCreateUI starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using CYDATO;

public class UIBattle : MainSingleton<UIBattle>
{
    /// <summary>
    /// Record grouping a buff's id, title, description and count with the widgets that would
    /// display them.
    /// </summary>
    private class BuffShowInfo
    {
        public uint id;
        public string title;
        public string desc;
        public int num;
        public FUIButton icon = null;
        public FUILabel show_num = null;
    }
    /// <summary>
    /// Back-sprite alpha for skill buttons whose slot is still empty; RefSkill raises it to 1 once
    /// an equipped skill enables the button.
    /// </summary>
    const float skillAlpha = 0.35f;

    /// <summary>
    /// Set once in OnCreateUI from MBattle; OnRefresh, SkillCD and BuffIconTimeOut all read its
    /// stats, skills and buffs without checking for null.
    /// </summary>
    EActor eActor;
    /// <summary>
    /// Re-read from MBattle by every partner refresh, so OnPress and OnRelivePartner act on
    /// whichever partner was seen last.
    /// </summary>
    EActor ePartner;
    /// <summary>
    /// Handle of the effect spawned on the Skill6 button while the EX bar is full; null means none
    /// is spawned, and OnRefresh despawns it and sets it back to null when the bar drops below
    /// full.
    /// </summary>
    AssetHandler m_ExFxHanlder;
    /// <summary>
    /// Only controls that OnCreateUI actually made for the current scene and unlocked features have
    /// entries, which is why most readers test with ContainsKey or TryGetValue before casting.
    /// </summary>
    Dictionary<Widget, FUIBase> widgets = new Dictionary<Widget, FUIBase>();
    /// <summary>
    /// Maps an equipActive slot index to its button key, for example slot 0 to Skill1 and slot 5 to
    /// Skill6; slots at or beyond the array length are skipped by both skill loops.
    /// </summary>
    Widget[] skills = new Widget[] { Widget.Skill1, Widget.Skill2, Widget.Skill3, Widget.Skill4, Widget.Skill5, Widget.Skill6 };
    /// <summary>
    /// Created lazily by CreateCombo and kept across later calls, so the combo sprites are built
    /// only once.
    /// </summary>
    GameObject comboBase = null;

    /// <summary>
    /// Adds one pulsing icon for a buff level row. It does nothing before the window and icon panel
    /// exist, when the row is missing or has no icon, or when that id already has an icon, so
    /// repeated calls for the same buff are harmless.
    /// </summary>
    public void ShowBuffIcon(uint buffId)
    {
        ECsvBuffLv buffCsv = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>((uint)buffId); //获得buff信息
        if(WindowParent == null || buffCsv == null || buffCsv.ico <= 0 || mPanelBuffIcon == null||needShowBuffIconList.ContainsKey(buffCsv.id)) return;
        FUISprite buffIcon = FUISprite.Create(mPanelBuffIcon.GameObj, buffCsv.ico,null,UIWidget.Pivot.TopLeft);
        if (buffIcon == null) return;       
        // Both collections are keyed by the row id, not by the argument, so BuffIconTimeOut can
        // look the row up again from the key.
        needShowBuffIconList[buffCsv.id] = buffIcon;

        buffIdList.Add(buffCsv.id);
        // Layout depends on every icon's index, so all of them are repositioned after each
        // addition.
        reflashIconPos();
        // The ping-pong alpha tween makes the icon pulse; BuffIconTimeOut later changes this
        // tween's target value as the buff nears expiry.
        buffIcon.TweenAlpha(1f, 0.5f, 0f, null,null, UITweener.Style.PingPong);
    }
    
    /// <summary>
    /// Recreates icons for ids still in buffIdList that have no icon. The no-buff branch of
    /// BuffIconTimeOut empties needShowBuffIconList but leaves buffIdList as it is, so this can
    /// bring those icons back once the actor has any buff again.
    /// </summary>
    private void refreshBuffIcon()
    {
        // Skips all work when nothing was ever recorded or when the actor currently has no buffs
        // at all.
        if (buffIdList.Count < 1 || eActor.eBuff.buffs.Count < 1) return;
        for (int i = 0; i < buffIdList.Count;i++)
        {
            ECsvBuffLv buffCsv = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>((uint)buffIdList[i]); //获得buff信息
            // This uses return rather than continue, so processing stops at the first id that
            // already has an icon or cannot be shown, and later ids in the list wait for another
            // refresh.
            if (buffCsv == null || buffCsv.ico <= 0 || mPanelBuffIcon == null||needShowBuffIconList.ContainsKey(buffCsv.id)) return;
            FUISprite buffIcon = FUISprite.Create(mPanelBuffIcon.GameObj, buffCsv.ico,null,UIWidget.Pivot.TopLeft);
            if (buffIcon == null)
            {
                return;
            }
            needShowBuffIconList[buffCsv.id] = buffIcon;
            reflashIconPos();
            buffIcon.TweenAlpha(1f, 0.5f, 0f, null,null, UITweener.Style.PingPong);
        }
    }

    /// <summary>
    /// Places the icons in the order the dictionary enumerates them, alternating right and left of
    /// the panel centre. With the roll button visible the offset is 60, giving x = 60, -60, 116,
    /// -116 for i = 0..3; with it hidden the offset is 28, giving 28, -28, 84, -84.
    /// </summary>
    private void reflashIconPos()
    {
        int i = 0;
        float iconXpos;
        foreach (FUISprite buffIcon in needShowBuffIconList.Values)
        {
            iconXpos = 60;
            // The roll button and the icon panel both sit at the Bottom anchor, so the wider gap
            // only applies while the roll button is shown; SkillCD calls this method whenever it
            // toggles that button.
            if(!Button_Roll.Active)iconXpos = 28;

            if (i % 2 == 0)
            {
                buffIcon.transform.localPosition = new Vector3(iconXpos + i * 28, 0f, buffIcon.transform.localPosition.z);
            }else
            {
                
                // Odd indexes mirror the previous even index, so each pair sits symmetrically
                // about the centre.
                buffIcon.transform.localPosition = new Vector3(-iconXpos - (i-1) * 28, 0f, buffIcon.transform.localPosition.z);
            }
            i++;
        }
    }

    /// <summary>
    /// Scratch list of keys to remove. Removing entries from a Dictionary while enumerating it
    /// throws InvalidOperationException, so removal is deferred until after the loop.
    /// </summary>
    List<uint> outTimeBuffIconIdList = new List<uint>();
    /// <summary>
    /// Row id to the icon currently on screen; this is the only place icons are tracked for layout
    /// and expiry.
    /// </summary>
    Dictionary<uint, FUISprite> needShowBuffIconList = new Dictionary<uint, FUISprite>();

    /// <summary>
    /// Ids that have been shown and have not yet expired through BuffIconTimeOut; refreshBuffIcon
    /// rebuilds icons from it.
    /// </summary>
    List<uint> buffIdList = new List<uint>();
    private float icon2iconLength = 60f;

    /// <summary>
    /// Checks every shown icon against the actor's buff table, which is indexed by the row's
    /// checkSet and then by its kind, and uses the buff's start time plus its duration. An icon is
    /// destroyed when its buff is gone or has run out, and fades out during the last 3 seconds. If
    /// the checkSet exists but the kind does not, the icon is left unchanged.
    /// </summary>
    public void BuffIconTimeOut()
    {
        if (needShowBuffIconList.Count < 1) return;

        uint key;
        float remainTime = 0;
        ECsvBuffLv buffLv;
        EBuff.BuffInfo buffInfo;
        FUISprite iconUI;
        TweenAlpha tweenAlpha;
        if(eActor.eBuff.buffs.Count < 1)
        {
            // With no active buffs, every icon still present is cleared.
            if(needShowBuffIconList.Count > 0)
            {
                // Destroying the objects does not modify the dictionary, so enumerating its keys
                // here is fine; the entries are cleared only after the loop.
                foreach (uint key2 in needShowBuffIconList.Keys)
                {
                    key = key2;
                    GameObject.DestroyImmediate(needShowBuffIconList[key].transform.gameObject);
                }

                needShowBuffIconList.Clear();
                outTimeBuffIconIdList.Clear();
            }
            return;
        }
        
        
        foreach (uint key3 in needShowBuffIconList.Keys)
        {
        	key = key3;
            if (!needShowBuffIconList.TryGetValue(key, out iconUI)) continue;
            if(iconUI == null) continue;
        
            tweenAlpha = iconUI.transform.gameObject.GetComponent<TweenAlpha>();
            // Icons without a TweenAlpha component are skipped completely, so they are neither
            // faded nor expired here.
            if(tweenAlpha == null) continue;
            
            buffLv = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>(key);
            if (eActor.eBuff.buffs.ContainsKey(buffLv.checkSet))
            {
                if (eActor.eBuff.buffs[buffLv.checkSet].ContainsKey(buffLv.kind))
                {
                    buffInfo = eActor.eBuff.buffs[buffLv.checkSet][buffLv.kind];

                    // For example, a buff applied at Time.time 100 with dura 10, checked at 108,
                    // has 2 seconds left and takes the fade branch; checked at 110.5 it has -0.5
                    // left and is removed.
                    remainTime = buffInfo.time + buffLv.dura - Time.time;
                    
                    if (remainTime <= 0)
                    {
                        GameObject.DestroyImmediate(iconUI.transform.gameObject);
                        outTimeBuffIconIdList.Add(key);
                    }
                    else if(remainTime < 3)
                    {
                        // Pointing the ping-pong tween's target at 0 makes the pulse dip to fully
                        // transparent as a warning; a buff that is refreshed above 3 seconds sets
                        // it back to 1.
                        tweenAlpha.to = 0;
                    }else
                    {
                        tweenAlpha.to = 1;
                    }
                }
            }else
            {
                 // The buff's whole checkSet group is gone from the actor, so the icon goes
                 // immediately.
                 GameObject.DestroyImmediate(iconUI.transform.gameObject);
                 outTimeBuffIconIdList.Add(key);
            }
        }

        if (outTimeBuffIconIdList.Count < 1) return;

        foreach(uint tmpKey in outTimeBuffIconIdList)
        {
            key = tmpKey;
            needShowBuffIconList.Remove(key);
            // Dropping the id from buffIdList as well stops refreshBuffIcon from recreating an
            // expired icon.
            buffIdList.Remove(key);
        }
        
        // Closes the gaps left by the removed icons before the scratch list is reset for the next
        // call.
        reflashIconPos();
        outTimeBuffIconIdList.Clear();
    }

    /// <summary>
    /// Keys for `widgets` and the argument that each button passes to OnPress. Skill1 through
    /// Skill6 must stay consecutive, because PressSkill derives the slot index by subtracting
    /// Skill1 and the skills array relies on the same order.
    /// </summary>
    public enum Widget
    {
        Role = 0,
        Hp,
        Mp,
        Sp,
        Level,
        Partner,
        RewardBox,
        Stop,
        Time,
        Skill1,
        Skill2,
        Skill3,
        Skill4,
        Skill5,
        Skill6,
        Roll,
        BossBarDi,
        BossBar,
		BuffBase,
        TipBox,
        TipLabel,
        EXSp,
        Auto,
        Partner_AI_Mode,
        Partner_Relive,
        CheckTeam,
    }
    	
    public override bool IsOpSound
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Passes all nine anchor containers, each with its anchor position at MaxScale, to the base
    /// Tween with the same flag, so the whole HUD changes together.
    /// </summary>
    private void doActive(bool value)
    {
        Tween(TopLeft, FUITool.GetAnchorPos(UIAnchor.Side.TopLeft, MaxScale), value);
        Tween(Top, FUITool.GetAnchorPos(UIAnchor.Side.Top, MaxScale), value);
        Tween(TopRight, FUITool.GetAnchorPos(UIAnchor.Side.TopRight, MaxScale), value);
        Tween(Left, FUITool.GetAnchorPos(UIAnchor.Side.Left, MaxScale), value);
        Tween(Center, FUITool.GetAnchorPos(UIAnchor.Side.Center, MaxScale), value);
        Tween(Right, FUITool.GetAnchorPos(UIAnchor.Side.Right, MaxScale), value);
        Tween(BottomLeft, FUITool.GetAnchorPos(UIAnchor.Side.BottomLeft, MaxScale), value);
        Tween(Bottom, FUITool.GetAnchorPos(UIAnchor.Side.Bottom, MaxScale), value);
        Tween(BottomRight, FUITool.GetAnchorPos(UIAnchor.Side.BottomRight, MaxScale), value);
    }

    public bool Active
    {
        get
        {
            return isActive;
        }
        set
        {
            // Ignored before the window exists or while it is being built; isActive is left
            // unchanged in that case.
            if (WindowParent == null) return;
            if (isCreating) return;

            isActive = value;
            doActive(isActive);
            if (isActive)
            {
                // Turning the HUD back on refreshes it immediately, so bars and buttons show
                // current values rather than the values from when it was hidden.
                Refresh();
            }
        }
    }

    /// <summary>
    /// Pushes the actor's current state into the HUD: buff icons first, then level, HP with the
    /// low-health screen tint, MP, the partner controls whose widgets exist, skill icons, and
    /// finally the EX bar and its ready effects.
    /// </summary>
    protected override void OnRefresh()
    {
        refreshBuffIcon();
        if (widgets.Count > 0)
        {
            FUIButton button;
            FUISprite bar;

            if (widgets.ContainsKey(Widget.Level))
            {
                button = (FUIButton)widgets[Widget.Level];
                button.Text = eActor.level.ToString();
            }
            if (widgets.ContainsKey(Widget.Hp))
            {
                bar = (FUISprite)widgets[Widget.Hp];
                // The fill is the plain ratio, for example 450 of 1000 HP gives 0.45.
                bar.FillAmount = (float)eActor.FinalAttr.hp / (float)eActor.FinalAttr.hpmax;
                if(LSingleton<MScene>.Instance.IsBattleField)
                {
                    if (eActor.type == ActorType.Role)
                    {
                        // Below 30% HP the tint strength is 1 minus hp divided by 30% of max. With
                        // a max of 1000 and 150 HP that is 1 - 150/300 = 0.5, and it reaches 1 at
                        // 0 HP; at 30% or above the tint is turned off.
                        if ((float)eActor.FinalAttr.hp / (float)eActor.FinalAttr.hpmax < 0.3f)
                        {
                            float valueHp = (float)eActor.FinalAttr.hp;
                            float maxHpHalf = (float)eActor.FinalAttr.hpmax * 0.3f;
                            float therate = valueHp / maxHpHalf;
                            LSingleton<MRole>.Instance.camera.ShowScreenRedFx(true, 1f - therate);
                        }
                        else
                        {
                            LSingleton<MRole>.Instance.camera.ShowScreenRedFx(false, 1f);
                        }
                    }
                }
            }

            FUISprite mpbar;
            if (widgets.ContainsKey(Widget.Mp))
            {
                mpbar = (FUISprite)widgets[Widget.Mp];
                mpbar.FillAmount = (float)eActor.FinalAttr.mp / (float)eActor.FinalAttr.mpmax;
            }

            if (widgets.ContainsKey(Widget.Partner))
            {
                RefPartner();
            }
            if (widgets.ContainsKey(Widget.Partner_AI_Mode))
            {
                RefPartner_AI();
            }
            if (widgets.ContainsKey(Widget.Partner_Relive))
            {
                RefPartner_Relive();
            }
            if (widgets.ContainsKey(Widget.Skill6))
            {
                RefSkill();
            }

            // EXSp and Skill6 are created unconditionally in OnCreateUI, so they are indexed
            // directly here.
            FUISprite spBar = widgets[Widget.EXSp] as FUISprite;
            if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.UniqueSkill))
            {
                // The bar is only driven while the unique skill feature is open; otherwise it
                // keeps its previous value, which is 0 from creation.
                spBar.FillAmount = (float)eActor.FinalAttr.sp / (float)eActor.FinalAttr.spmax;
            }
            
            // A full bar triggers two effects, one on the Skill6 button and one on the actor's
            // avatar, and each is spawned only if it is not already present. A bar below full
            // removes both, and a full bar with the feature closed takes neither branch.
            if (spBar.FillAmount >= 1 && LSingleton<MTask>.Instance.FuncIsOpen(EFunction.UniqueSkill))
            {
                if (m_ExFxHanlder==null)
                {
                    FUIButton hotSpot = widgets[Widget.Skill6] as FUIButton;
                    // The effect is offset 20 units toward the camera along -z, relative to the
                    // Skill6 transform; OnExFxCreateBack runs when the spawn completes.
                    m_ExFxHanlder = AssetManager<FxManager>.Instance.ReqEasySpawn(71, -1 * Vector3.forward * 20, Vector3.zero, hotSpot.transform, OnExFxCreateBack);                    
                }
                if (eActor.avatar.exSkillFx == null)
                {
                    eActor.avatar.exSkillFx = AssetManager<FxManager>.Instance.ReqSpawnArray(3016, eActor.avatar);
                }
            }
            else if (spBar.FillAmount<1)
            {
                if (m_ExFxHanlder!=null)
                {                   
                    AssetManager<FxManager>.Instance.ReqDespawn(m_ExFxHanlder);
                    m_ExFxHanlder = null;
                }
                eActor.avatar.ClearExSkillFx();
            }
        }
    }
        
    /// <summary>
    /// Moves a successfully spawned effect onto layer 31 through LUtil.SetLayer; failed spawns are
    /// left alone.
    /// </summary>
    void OnExFxCreateBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            LUtil.SetLayer(hanlder.Xform, 31);
        }
    }

    public GameObject GetTopRight()
    {
        return TopRight;
    }

    /// <summary>
    /// A true flag tints the middle sprite cyan and false restores white; SkillCD passes true when
    /// a roll has no stacks or a skill's cost check fails.
    /// </summary>
    private void SetButtonGray(FUIButton button, bool b)
    {
        if (true == b)
        {
            button.MiddleSprite.Color = Color.cyan;
        }
        else
            button.MiddleSprite.Color = Color.white;
    }
    /// <summary>
    /// Created in OnCreateUI and hidden until SkillCD finds roll stacks; its Active state also sets
    /// the buff icon spacing.
    /// </summary>
    FUIButton Button_Roll;
    /// <summary>
    /// Child of the roll button that shows the computed stack number.
    /// </summary>
    FUIButton Button_RollStack;
    /// <summary>
    /// Clipped container that holds the stacked progress rows.
    /// </summary>
    FUIPanel mPanelItem;
    /// <summary>
    /// Parent of the buff icons; ShowBuffIcon does nothing until this exists.
    /// </summary>
    FUIPanel mPanelBuffIcon;
    /// <summary>
    /// Updates cooldown covers. The roll button shows a stacked cooldown, and each equipped skill
    /// button shows its cooldown cover, cost tint and a ready animation. A cover value above 0 is
    /// what makes PressSkill refuse a press.
    /// </summary>
    public void SkillCD()
    {
        if (widgets.Count > 0)
        {
            FUIButton button;
            FUIBase widget;
            uint id;
            ESkill.CDInfo cd;
            ECsvSkillLv skillLv;
            int n;
            if (eActor.eSkill.roll != 0)
            {
                id = eActor.eSkill.roll;
                if (eActor.eSkill.cd.TryGetValue(id, out cd))
                {
                    skillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>(cd.id);
                    if (cd.stack > 0)
                    {
                        if (!Button_Roll.Active)
                        {
                            Button_Roll.Active = true;
                            reflashIconPos();
                        }
                        
                        // n is the maximum stack count minus cd.stack, and it is shown on the
                        // stack label; a value of 0 greys the button.
                        n = ((int)skillLv.stack - (int)cd.stack);

                        // The cover is the share of the total recharge time across all stacks that
                        // is still left. With stack 2, cd 5, cd.stack 1 and cd.cd 2: n = 1, ncd =
                        // 3 + 5 = 8, tcd = 10, and the fill is 0.2. With cd.stack 2 and cd.cd 5, n
                        // = 0 and the fill is 1.
                        float ncd = (skillLv.cd - cd.cd) + n * skillLv.cd;
                        float tcd = skillLv.cd * skillLv.stack;
                        Button_Roll.FrontSprite.FillAmount = 1f - ncd / tcd;
                        Button_RollStack.Label.text = n.ToString();
                        SetButtonGray(Button_Roll, n == 0);
                    }
                    else
                    {
                        if (Button_Roll.Active)
                        {
                            Button_Roll.Active = false;
                            reflashIconPos();
                        }
                    }
                }
                else
                {
                    // With no cooldown entry for the roll skill the button is hidden and the icons
                    // are laid out again, even if it was already hidden.
                    Button_Roll.Active = false;
                    reflashIconPos();
                }
            }
            foreach (KeyValuePair<uint, uint> kv in eActor.eSkill.equipActive)
            {
                if (kv.Key >= skills.Length)
                {
                    continue;
                }
                // A skill id of 0 marks an empty slot.
                if (kv.Value == 0)
                    continue;
                id = kv.Value;
                if (widgets.TryGetValue(skills[kv.Key], out widget))
                {
                    button = (FUIButton)widget;

                    // While the current skill is of type Skill, every enabled button is fully
                    // covered, which blocks presses through PressSkill's check on the cover value.
                    if (eActor.eSkill.TheSkillInfo != null && eActor.eSkill.TheSkillInfo.skill.type == SkillType.Skill)
                    {
                        if (button.BoxCollider.enabled)
                        {
                            button.FrontSprite.FillAmount = 1f;
                        }
                    }
                    else
                    {
                        ESkill.SkillInfo skinfo = eActor.ctrl.GetSkillInfo(id);


                        if (skinfo != null)
                        {
                            // The button is tinted whenever CSkill reports that the actor cannot
                            // pay the skill's cost.
                            SetButtonGray(button, !LSingleton<CSkill>.Instance.CheckCost(skinfo.skillLv, eActor));
                        }

                        if (eActor.eSkill.cd.TryGetValue(id, out cd) && cd.cd > 0)
                        {
                            skillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>(cd.id);
                            // Remaining cooldown over the full cooldown, for example 3 of 12
                            // seconds gives a cover of 0.25.
                            button.FrontSprite.FillAmount = cd.cd / skillLv.cd;
                        }
                        else
                        {
                            if (button.FrontSprite.FillAmount > 0)
                            {

                                // Only a partly filled cover means a cooldown has just ended, so
                                // the animation and sound play; a full cover left from casting is
                                // cleared silently.
                                if (button.FrontSprite.FillAmount < 1)
                                {
                                    button.transform.UIAnimation(47);
                                    LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.GET_ITEM_RARITY);
                                }

                                button.FrontSprite.FillAmount = 0f;
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Battle time last written to the label, so the text is only rebuilt when the whole-second
    /// value changes; it is reset to 0 on create and destroy.
    /// </summary>
    private int lastTime = 0;

    public void RefreshTime()
    {
        // Negative battle times are ignored, and so is a value equal to the last one written.
        if (LSingleton<MBattle>.Instance.BattleTime >= 0 &&
            lastTime != LSingleton<MBattle>.Instance.BattleTime)
        {
            lastTime = LSingleton<MBattle>.Instance.BattleTime;

            FUIBase obj;
            if (widgets.TryGetValue(Widget.Time, out obj) &&
                obj.GameObj != null)
            {
                // lastTime has already been updated at this point, so story scenes skip the label
                // without repeating the check every call.
                if (LSingleton<MScene>.Instance.SceneType == ESceneType.Story)
                {
                    return; // 故事隐藏时间
                }
                int total = lastTime;
                int minute = total / 60;
                int second = total % 60;
                FUILabel text = (FUILabel)obj;
                // Each part is zero-padded to two digits, for example 125 seconds gives minute 2
                // and second 5, shown as "02: 05".
                text.text = (minute > 9 ? minute.ToString() : "0" + minute) + ": " + (second > 9 ? second.ToString() : "0" + second);

                // Under 20 seconds the label switches font and plays an animation on every change.
                if (lastTime < 20)
                {
                    text.FontID = 11101315;
                    obj .transform.UIAnimation(40);
                }
            }
        }
    }

    /// <summary>
    /// Shows, fills or hides the boss bar. The call that first activates the bar does not apply
    /// var, so the fill only follows from the second call onward; OnCreateUI starts the bar hidden
    /// with (0, false).
    /// </summary>
    public void RefreshBossBlood(float var = 0, bool showBossBlood = true)
    {
        if (widgets.ContainsKey(Widget.BossBarDi) && widgets[Widget.BossBarDi].GameObj != null)
        {
            if (showBossBlood)
            {
                if (widgets[Widget.BossBarDi].Active == false)
                {
                    widgets[Widget.BossBarDi].Active = true;
                }
                else
                {
                    ((FUISprite)widgets[Widget.BossBar]).FillAmount = var;
                }
            }
            else
            {
                widgets[Widget.BossBarDi].Active = false;
            }
        }
    }

    /// <summary>
    /// Fires the skill for a button key, with the slot taken as its offset from Skill1, for example
    /// Skill6 gives 5. Any cover above 0, whether from cooldown or from a skill being cast, shows
    /// the not_enough_cd tip instead.
    /// </summary>
    private void PressSkill(Widget w)
    {
        if (!LSingleton<MSkill>.Instance.IsUISkillCanPress)
            return;
        if (((FUIButton)widgets[w]).FrontSprite.FillAmount > 0.0f)
        {
            LSingleton<UISceneLabel>.Instance.Show("not_enough_cd");
        }
        else
        {
            if (eActor!=null && eActor.ctrl != null)
                eActor.ctrl.StartFire(((uint)w) - (uint)Widget.Skill1);
        }
    }

    /// <summary>
    /// Shared press handler. `arg` is the Widget key given at registration and `isPress` is false
    /// on release. Actions run on release, and on press down every widget except Skill1 plays a
    /// small animation, so the key must exist in `widgets` for both paths.
    /// </summary>
    public void OnPress(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            switch ((Widget)arg)
            {
                case Widget.Auto:
                    {
                        // The flag is toggled first, so the label chosen below describes the state
                        // after the press; the same pairing is used at creation from
                        // eActor.aiEnable.
                        LSingleton<MRole>.Instance.IsAutoFight = !(LSingleton<MRole>.Instance.IsAutoFight);
                        ECsvString str;
                        if (LSingleton<MRole>.Instance.IsAutoFight)
                        {
                            str = LSingleton<MCsv>.Instance.Get<ECsvString>("AutoFight_End");
                            if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
                            {
                                ECsvInstance ecsvInstance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                                // In PVE a warning is shown when the stage's recommended combat
                                // power is above the role's combat value, but auto fight stays
                                // switched on.
                                if (ecsvInstance.recommand_force > LSingleton<MRole>.Instance.eRole.combat)
                                {
                                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("battle_auto_comNot"), true, 1.5f);
                                }
                            }
                        }
                        else
                        {
                            str = LSingleton<MCsv>.Instance.Get<ECsvString>("AutoFight_Start");
                        }
                        ((FUIButton)widgets[Widget.Auto]).Label.text = str.value;
                    }
                    break;
                case Widget.Role:
                    LUtil.Log("主角");
                    break;
                case Widget.Partner:
                    LUtil.Log("副官");
                    break;
                case Widget.Partner_AI_Mode:
                    LUtil.Log("副官AI");
                    RefPartner_AI(true);
                    break;
                case Widget.Partner_Relive:
                    LUtil.Log("副官复活");
                    // A relive is only requested while the partner is at 0 HP.
                    if (ePartner.FinalAttr.hp == 0)
                    {
                        LSingleton<CFight>.Instance.ReqRelive(ePartner.id);
                    }
                    break;
                case Widget.RewardBox:
                    LUtil.Log("獎勵");
                    UISingleton<UIBattleShowReward>.Instance.CreateUI();
                    break;
                case Widget.Stop:
                    LUtil.Log("暂停");
                    UISingleton<UIBattleStop>.Instance.CreateUI();
                    // The pause window and the SDK notice happen in every scene, while the server
                    // pause request is skipped only in guild war.
                    SdkFunc.Instance.ShowPause(false);

					if(LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar)//公会战暂停时不要通知服务器
                      LSingleton<CFight>.Instance.ReqPause(true);
                    break;
                case Widget.Skill1:
                case Widget.Skill2:
                case Widget.Skill3:
                case Widget.Skill4:
                // Skill5 has no case, so a press carrying that key falls through to default and
                // does nothing.
                case Widget.Skill6:
                    PressSkill((Widget)arg);
                    break;
                case Widget.CheckTeam:
                    if(LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
                    {
                        LSingleton<CGuildWar>.Instance.ToShowUI();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            if ((Widget)arg != Widget.Skill1)
                FUITool.UIAnimation(widgets[(Widget)arg].transform, 7);
        }
    }
    /// <summary>
    /// Requests a partner relive when the callback's third argument is false.
    /// </summary>
    void OnRelivePartner(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            LSingleton<CFight>.Instance.ReqRelive(ePartner.id);
        }
    }
    /// <summary>
    /// The id argument is not used; the icon comes from CPartner.
    /// </summary>
    private int GetPartnerIconId(uint id)
    {
        return CPartner.GetParnterIcon();
    }
    /// <summary>
    /// 刷新副官状态
    /// </summary>
    private void RefPartner()
    {
        // The partner is re-read each time, so the button follows partner changes during battle.
        ePartner = LSingleton<MBattle>.Instance.ePartner;
        if (ePartner != null)
        {
            FUIButton partner = (FUIButton)widgets[Widget.Partner];
            if (!partner.Active)
                partner.Active = true;
            int partnericonId = GetPartnerIconId(ePartner.actorId);
            if (partnericonId != partner.MiddleSprite.IconId)
                partner.MiddleSprite.IconId = partnericonId;

            // At 0 HP the radial overlay is shown and the update handler is added, and
            // OnPartnerReliveUpdate then drives the countdown. In the listed scene types the label
            // is hidden and the overlay stays full instead.
            if (ePartner.FinalAttr.hp == 0)
            {
                partner.FrontSprite.Active = true;
                if (LSingleton<MScene>.Instance.SceneType != ESceneType.Team&&
                    LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar && 
                    LSingleton<MScene>.Instance.SceneType != ESceneType.Qualifying&&
                    LSingleton<MScene>.Instance.SceneType != ESceneType.Pata &&
                    LSingleton<MScene>.Instance.SceneType != ESceneType.RealTime &&
                    LSingleton<MScene>.Instance.SceneType != ESceneType.HeroSoulRaid)
                {
                    partner.Label.Active = true;
                }
                else
                {
                    partner.Label.Active = false;
                    partner.FrontSprite.FillAmount = 1;
                }
                partner.AddEvent(FEventType.OnUpdate, OnPartnerReliveUpdate);
            }
            else
            {
                partner.FrontSprite.Active = false;
                partner.Label.Active = false;
            }
        }
    }

    /// <summary>
    /// Per-update handler on the partner button that copies the relive ratio and remaining time
    /// from MPartnerReliveInfo. It stops in scenes where relive is disabled, which leaves the full
    /// overlay set by RefPartner in place.
    /// </summary>
    public void OnPartnerReliveUpdate(object obj, object arg, object isPress)
    {
        if(diablePartnerRealive()) return;

        FUIButton button = (FUIButton)obj;

        button.FrontSprite.FillAmount = LSingleton<MPartnerReliveInfo>.Instance.GetRatio();
        button.Text = LSingleton<MPartnerReliveInfo>.Instance.GetLeftTime();
    }

    /// <summary>
    /// Shows the partner's AI mode and optionally flips it. The mode is stored in PlayerPrefs under
    /// partner_ai: 1 is attack (the default) and 2 is defense. With `turn` set, 1 and 2 swap. Any
    /// other stored value is kept, and it then sets neither an AI id nor the visuals.
    /// </summary>
    private void RefPartner_AI(bool turn = false)
    {
        ePartner = LSingleton<MBattle>.Instance.ePartner;
        if (ePartner != null)
        {
            FUIButton partner = (FUIButton)widgets[Widget.Partner_AI_Mode];
            if (ePartner.FinalAttr.hp == 0)
            {
                // The mode button is hidden while the partner is dead; the relive button occupies
                // the same position then.
                partner.Active = false;
            }
            else
            {
                int AImodel = 1;
                if (PlayerPrefs.HasKey("partner_ai"))
                {
                    AImodel = PlayerPrefs.GetInt("partner_ai");
                }
                if (turn)
                {
                    if (AImodel == 1)
                    {
                        AImodel = 2;
                    }
                    else if (AImodel == 2)
                    {
                        AImodel = 1;
                    }
                }

                // The mode is written back on every call, so the default of 1 is stored the first
                // time this runs.
                PlayerPrefs.SetInt("partner_ai", AImodel);

                ECsvActor actor = LSingleton<MCsv>.Instance.Get<ECsvActor>(ePartner.actorId);
                if (actor != null)
                {
                    if (AImodel == 1)
                    {
                        // The mode chooses between the actor row's normal and defensive AI ids;
                        // nothing changes if the row is missing.
                        ePartner.aiId = actor.aiId;
                    }
                    else if (AImodel == 2)
                    {
                        ePartner.aiId = actor.aiDefenseId;
                    }
                }              
                if (!partner.Active)
                    partner.Active = true;
                if (AImodel == 1)
                {
                    partner.BackSprite.Active = true;
                    partner.MiddleSprite.Active = false;
                    partner.FrontSprite.IconId = 1022;
                    partner.Text = LSingleton<MCsv>.Instance.Str("partner_ai_attack");
                }
                else if (AImodel == 2)
                {
                    partner.BackSprite.Active = false;
                    partner.MiddleSprite.Active = true;
                    partner.FrontSprite.IconId = 1023;
                    partner.Text = LSingleton<MCsv>.Instance.Str("patner_ai_defense");
                }
            }
        }
    }

    /// <summary>
    /// Shows the relive button only while the partner is at 0 HP and the scene allows relive. In a
    /// disabled scene it is not activated but is also not explicitly hidden, so it keeps its
    /// inactive state from creation.
    /// </summary>
    private void RefPartner_Relive()
    {
        ePartner = LSingleton<MBattle>.Instance.ePartner;
        FUIButton partner_Relive = (FUIButton)widgets[Widget.Partner_Relive];

        if (ePartner != null && ePartner.FinalAttr.hp == 0)
        {
            if(!diablePartnerRealive())partner_Relive.Active = true;
        }
        else
        {
            partner_Relive.Active = false;
        }
    }

    /// <summary>
    /// Returns 0 when the skill row is missing.
    /// </summary>
    private int GetSkillIconId(uint id)
    {
        ECsvSkill skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>(id);
        if (skill != null)
        {
            return skill.ico;
        }
        else
            return 0;
    }
    /// <summary>
    /// Puts each equipped skill's icon on its button. A button is enabled the first time its slot
    /// appears: collider on, icon shown, back alpha raised from skillAlpha to 1.
    /// </summary>
    void RefSkill()
    {
        if (eActor.eSkill.equipActive != null)
        {
            FUIButton button;
            foreach (KeyValuePair<uint, uint> kv in eActor.eSkill.equipActive)
            {
                if (kv.Key >= skills.Length)
                {
                    continue;
                }
                int iconId = GetSkillIconId(kv.Value);
                button = (FUIButton)widgets[skills[kv.Key]];
                if (!button.BoxCollider.enabled)
                {
                    button.BoxCollider.enabled = true;
                    button.MiddleSprite.Active = true;
                    button.BackSprite.Alpha = 1;
                }
                // Slot 5, the Skill6 button, is visible only while the unique skill feature is
                // open and SP equals its maximum exactly.
                if (kv.Key == 5 && LSingleton<MTask>.Instance.FuncIsOpen(EFunction.UniqueSkill))
                {
                    var spBar = widgets[Widget.EXSp] as FUISprite;
                    LUtil.UseVariable(spBar);
                    if (eActor.FinalAttr.sp == eActor.FinalAttr.spmax) button.Active = true;
                    else button.Active = false;

                }
                button.MiddleSprite.IconId = iconId;
            }
        }
    }

    /// <summary>
    /// Resets the per-window state so the next OnCreateUI starts empty. comboBase, m_ExFxHanlder
    /// and lastProgressObj are not reset here.
    /// </summary>
    protected override void OnDestoryUI()
    {
        lastTime = 0;
        widgets.Clear();
        needShowBuffIconList.Clear();
        buffIdList.Clear();
        outTimeBuffIconIdList.Clear();
    }

    /// <summary>
    /// True for the Pata, Qualifying and HeroSoulRaid scene types, where partner relive controls
    /// stay inactive.
    /// </summary>
    private static bool diablePartnerRealive()
    {
        bool b;
        switch (LSingleton<MScene>.Instance.CurScene.type)
        {
            case ESceneType.Pata:
            case ESceneType.Qualifying:
            case ESceneType.HeroSoulRaid:
                b = true;
                break;
            default:
                b = false;
                break;
        }
        return b;
    }

    /// <summary>
    /// Builds the whole HUD for the current scene. Partner controls exist only when the Partner
    /// feature is open. Story scenes get no auto, pause or timer controls, qualifying gets the
    /// timer but no auto or pause button, and guild war adds a team button and a state countdown.
    /// Skill buttons start disabled and faded until RefSkill enables the equipped ones.
    /// </summary>
    protected override void OnCreateUI()
    {
        lastTime = 0;
        widgets.Clear();
        eActor = LSingleton<MBattle>.Instance.eActor;
        if (eActor == null)
        {
            // Only logged; the portrait and level lines below read eActor directly.
            Debug.Log("eActor is null !!!!!");
        }
        ePartner = LSingleton<MBattle>.Instance.ePartner;

        FUI.SpriteWithId(TopLeft, 2012, UIWidget.Pivot.Top, new FVector4(335, 88));
        //角色头像
        FUI.OneSpriteButtonWidthId(TopLeft, MainSingleton<UIMain>.Instance.GetActorCsvIcon(eActor.actorId), new FVector4(0, 0, 44, -43.6f));
        //血条
        FUISprite hp = FUI.SpriteWithId(TopLeft, 2013, UIWidget.Pivot.Center, new FVector4(0, 0, 82, -25));
        hp.Type = UISprite.Type.Filled;
        hp.FillDirection = UISprite.FillDirection.Horizontal;
		widgets[Widget.Hp] = (FUIBase)hp;
		//魔法
        FUISprite mp = FUI.SpriteWithId(TopLeft, 2014, UIWidget.Pivot.Center, new FVector4(0, 0, 89, -44));
        mp.Type = UISprite.Type.Filled;
        mp.FillDirection = UISprite.FillDirection.Horizontal;
        widgets[Widget.Mp] = (FUIBase)mp;


        //等级
        FUIButton level = new FUIButton(TopLeft, 3100, (eActor.level).ToString(), 10102315);
        level.Label.LocalPosition = new Vector3(0f, 1.7f, level.Label.LocalPosition.z);
        level.LocalPosition = new Vector3(25.6f, -85);
        widgets[Widget.Level] = (FUIBase)level;

        if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner))
        {
            //副官头像
            FUIButton partner = new FUIButton(
                TopLeft, 
                12015,
                1820001,
                12016,
                ".",
                11102315);
            partner.LocalPosition = new Vector3(43, -141);
            partner.AddEvent(FEventType.OnPress, OnPress, Widget.Partner);
            widgets[Widget.Partner] = (FUIBase)partner;
            partner.MiddleSprite.LocalPosition = new Vector3(0, 1f);
            partner.MiddleSprite.LocalScal = new Vector3(60, 60, 1);
            partner.BackSprite.LocalScal = new Vector3(72, 72, 1);
            partner.FrontSprite.LocalScal = new Vector3(60, 60, 1);
            partner.FrontSprite.Type = UISprite.Type.Filled;
            partner.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
            partner.FrontSprite.FillAmount = 0;
            // Starts hidden; RefPartner shows it once MBattle has a partner.
            partner.Active = false;

            //AI按钮
            FUIButton aiButton = new FUIButton(
                TopLeft,
                1017,
                1021,
                1022,
                ".",
                15102313);
            aiButton.LocalPosition = new Vector3(47, -198);
            aiButton.BackSprite.LocalScal = new Vector3(100, 36);
            aiButton.MiddleSprite.LocalScal = new Vector3(100, 36);
            aiButton.FrontSprite.LocalPosition = new Vector3(-25, -2);
            aiButton.Label.LocalPosition = new Vector3(10, 0);
            aiButton.Active = false;
            aiButton.AddEvent(FEventType.OnPress, OnPress, Widget.Partner_AI_Mode);
            widgets[Widget.Partner_AI_Mode] = (FUIBase)aiButton;

            StringBuilder num = new StringBuilder(LSingleton<MCsv>.Instance.Str("fuhuo"));
            num.Append("      5");
            FUIButton reliveButton = new FUIButton(
                TopLeft,
                1020,
                3023,
                num.ToString(),
                15102313);
            // Placed at the same spot as the AI button; the AI button hides while the partner is
            // dead and the relive button shows only then, so they take turns.
            reliveButton.LocalPosition = new Vector3(47, -198);
            reliveButton.BackSprite.LocalScal = new Vector3(100, 36);
            reliveButton.MiddleSprite.LocalPosition = new Vector3(-14, -2, reliveButton.BackSprite.LocalPosition.z - 3);
            reliveButton.MiddleSprite.LocalScal = new Vector3(20, 20);
            reliveButton.MiddleSprite.Active = false;
            reliveButton.Label.LocalPosition = new Vector3(1, 0f);
            reliveButton.Active = false;
            reliveButton.AddEvent(FEventType.OnPress, OnPress, Widget.Partner_Relive);

            GameObject diamondObj = FUITool.AddEmptyObject(reliveButton.GameObj, "diamond_achor");
            diamondObj.transform.localPosition = new Vector3(0, 0, reliveButton.LocalPosition.z - 3);
            FUIPanel diamond = new FUIPanel(diamondObj, "diamond", 3023);
            diamond.LocalScal = new Vector3(30, 30, 0);
            diamond.LocalPosition = new Vector3(15, 0f, 0);

            widgets[Widget.Partner_Relive] = (FUIBase)reliveButton;
            // Scenes that disable relive keep this button hidden from the start.
            if (diablePartnerRealive())
            {
                reliveButton.Active = false;
            }
        }

        if (LSingleton<MScene>.Instance.SceneType != ESceneType.Story)
        {
            if (!LSingleton<MBattle>.Instance.IsQualifying)
            {
                if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.AutoFight))
                {
                    FUIButton auto = FUI.OneSpriteButtonWidthId(TopRight, 2009, new FVector4(0, 0, -230, -45));
                    auto.AddEvent(FEventType.OnPress, OnPress, Widget.Auto);
                    ECsvString str;
                    if (eActor.aiEnable)
                    {
                        str = LSingleton<MCsv>.Instance.Get<ECsvString>("AutoFight_End"); ;
                    }
                    else
                    {
                        str = LSingleton<MCsv>.Instance.Get<ECsvString>("AutoFight_Start");
                    }
                    FUI.AddLabelToButton(auto, str.value,11102315, new FVector2(0, -8f));
                    widgets[Widget.Auto] = (FUIBase)auto; 
                }

                //暂停
                if (LSingleton<MScene>.Instance.CurScene.type != ESceneType.Team)
                {
                    if (LSingleton<MScene>.Instance.CurScene.type != ESceneType.Purgatory)
                    {
                        FUIButton stop = FUI.OneSpriteButtonWidthId(TopRight, 2018, new FVector4(0, 0, -36, -34));
                        stop.AddEvent(FEventType.OnPress, OnPress, Widget.Stop);
                        widgets[Widget.Stop] = (FUIBase)stop; 
                    }
                }
            }

            // Starts as 00:00; RefreshTime overwrites it as the battle time changes.
            FUILabel time = new FUILabel(TopRight, "00:00", 11101015, new FVector2(-125f, -37f));
            widgets[Widget.Time] = (FUIBase)time;

            if(LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
            {
                //查看队伍
                FUIButton checkTeam = new FUIButton(TopRight, 2092, LSingleton<MCsv>.Instance.Str("gw_23"), 11102315);
                checkTeam.Label.SetVector2Pos(0, -8f);
                checkTeam.SetVector2Pos(-350,-45);

                checkTeam.AddEvent(FEventType.OnPress, OnPress, Widget.CheckTeam);
                widgets[Widget.CheckTeam] = (FUIBase)checkTeam;

                FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gw_27") + " : ", 11101815, UIWidget.Pivot.Right, new FVector2(0,329));

                FUILabel stateTime = FUI.Label(WindowParent,"", 11101015, UIWidget.Pivot.Center, new FVector2(0, 329));
                // Seconds until the next guild war state, turned into a DateTime so that the mm
                // and ss parts show minutes and seconds with localized unit strings. Under 60
                // seconds the other colour tag is used.
                uint pasted_seconds = LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp();
                DateTime t = LUtil.UnixTime2DateTime(pasted_seconds);
                string comlorl = "[11101015]";
                if(pasted_seconds < 60)comlorl = "[11101310]";
                stateTime.text = comlorl + t.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) +"[-]";
                // OnTimeUpdate keeps this countdown ticking after creation.
                stateTime.AddEvent(FEventType.OnUpdate, OnTimeUpdate);

            }
        }

        FUISprite.Create(BottomRight, 12013, new FVector2(-28.78f, 271.92f));

        // The skill buttons share the same sprites and stack upward at the BottomRight anchor, and
        // each starts with an empty radial cover and a disabled collider.
        FUIButton skill1 = FUI.ThreeSpriteButtonWidthId(BottomRight, 12015, 1640001, 12016, true, new FVector4(0, 0, -70, 69.3f));
        skill1.AddEvent(FEventType.OnPress, OnPress, Widget.Skill1);
        widgets[Widget.Skill1] = (FUIBase)skill1;
        skill1.FrontSprite.Type = UISprite.Type.Filled;
        skill1.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        skill1.FrontSprite.FillAmount = 0;
        skill1.MiddleSprite.Active = false;
        skill1.BoxCollider.enabled = false;
        skill1.BackSprite.Alpha = skillAlpha;

        FUIButton skill2 = FUI.ThreeSpriteButtonWidthId(BottomRight, 12015, 1640001, 12016, true, new FVector4(0, 0, -70, 181));
        skill2.AddEvent(FEventType.OnPress, OnPress, Widget.Skill2);
        widgets[Widget.Skill2] = (FUIBase)skill2;
        skill2.FrontSprite.Type = UISprite.Type.Filled;
        skill2.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        skill2.FrontSprite.FillAmount = 0;
        skill2.MiddleSprite.Active = false;
        skill2.BoxCollider.enabled = false;
        skill2.BackSprite.Alpha = skillAlpha;

        FUIButton skill3 = FUI.ThreeSpriteButtonWidthId(BottomRight, 12015, 1640001, 12016, true, new FVector4(0, 0, -70, 297));
        skill3.AddEvent(FEventType.OnPress, OnPress, Widget.Skill3);
        widgets[Widget.Skill3] = (FUIBase)skill3;
        skill3.FrontSprite.Type = UISprite.Type.Filled;
        skill3.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        skill3.FrontSprite.FillAmount = 0;
        skill3.MiddleSprite.Active = false;
        skill3.BoxCollider.enabled = false;
        skill3.BackSprite.Alpha = skillAlpha;

        FUIButton skill4 = FUI.ThreeSpriteButtonWidthId(BottomRight, 12015, 1640001, 12016, true, new FVector4(0, 0, -70, 412.6f));
        skill4.AddEvent(FEventType.OnPress, OnPress, Widget.Skill4);
        widgets[Widget.Skill4] = (FUIBase)skill4;
        skill4.FrontSprite.Type = UISprite.Type.Filled;
        skill4.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        skill4.FrontSprite.FillAmount = 0;
        skill4.MiddleSprite.Active = false;
        skill4.BoxCollider.enabled = false;
        skill4.BackSprite.Alpha = skillAlpha;


        // Vertical fill that OnRefresh drives from SP over max SP.
        FUISprite expSp = FUISprite.Create(BottomRight, 12014, new FVector2(-12.9f, 263.89f));
        expSp.Type = UISprite.Type.Filled;
        expSp.FillDirection = UISprite.FillDirection.Vertical;
        expSp.FillAmount = 0;        
        widgets[Widget.EXSp] = (FUIBase)expSp;
        

        FUIButton skill6 = FUI.ThreeSpriteButtonWidthId(BottomRight, 12015, 1640001, 12016, true, new FVector4(0, 0, -70, 528));
        skill6.AddEvent(FEventType.OnPress, OnPress, Widget.Skill6);
        widgets[Widget.Skill6] = (FUIBase)skill6;
        skill6.FrontSprite.Type = UISprite.Type.Filled;
        skill6.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        skill6.FrontSprite.FillAmount = 0;
        // Skill6 gets a larger touch area and starts hidden until RefSkill sees a full SP bar.
        skill6.BoxCollider.size = new Vector3(98, 98, 1);
        skill6.BoxCollider.enabled = false;
        skill6.BackSprite.Alpha = skillAlpha;
        skill6.Active = false;

        Button_Roll = FUI.ThreeSpriteButtonWidthId(Bottom, 12020, 12021, 12019, true, new FVector4(0, 0, 0, 100));
        Button_Roll.FrontSprite.Type = UISprite.Type.Filled;
        Button_Roll.FrontSprite.FillDirection = UISprite.FillDirection.Radial360;
        // The cover starts full, matching SkillCD's value for zero available stacks.
        Button_Roll.FrontSprite.FillAmount = 1;
        Button_Roll.BoxCollider.enabled = false;
        Button_RollStack = new FUIButton(Button_Roll.GameObj, 12022, "2", 10102315);
        Button_RollStack.BackSprite.LocalScal = new Vector3(32, 32, 1);
        Button_RollStack.LocalPosition = new Vector3(0, -26);
        Button_RollStack.BoxCollider.enabled = false;
        Button_Roll.Active = false;

        // Runs after every skill button is registered, because it indexes widgets for each
        // equipped slot.
        RefSkill();

        //创建BOSS血条
        
        FUIPanel productbarParent = FUI.SpritePanelWidthId(Bottom, 2060, new FVector4(0, 0, -10, 22));

        FUISprite productbar = FUI.SpriteWithId(productbarParent.GameObj, 2061, UIWidget.Pivot.TopLeft, new FVector4(368, 16, 0, 0));
        productbar.Type = UISprite.Type.Filled;
        productbar.FillDirection = UISprite.FillDirection.Horizontal;

        widgets[Widget.BossBarDi] = (FUIBase)productbarParent;
        widgets[Widget.BossBar] = (FUIBase)productbar;

        //buff Icon
        mPanelItem = new FUIPanel(Top, "progress panel", new Vector3(10,10, 1));
        mPanelItem.LocalPosition = new Vector3(0, -130);
        // 添加UIPanel
        UIPanel panel = mPanelItem.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        // The soft-clipped area limits the visible progress rows, since older rows are stacked
        // upward above the newest one.
        panel.clipRange = new Vector4(0f, 0f, 450f, 162f);
        panel.clipSoftness = new Vector2(1, 5);

        mPanelBuffIcon = new FUIPanel(Bottom, "bufferIcon Panel", new Vector3(10, 10, 1));
        mPanelBuffIcon.LocalPosition = new Vector3(0f, 100f);

        LSingleton<UIBanner>.Instance.Continue();

        // Starts the boss bar hidden; the first show call only activates it.
        MainSingleton<UIBattle>.Instance.RefreshBossBlood(0, false);
    }

    FUIPanel weakEffectSprite = null;

    /// <summary>
    /// Shows or removes a full-screen overlay scaled to the screen; any existing overlay is
    /// destroyed first, so at most one exists.
    /// </summary>
    private void PlayWeakEffect(bool play)
    {
        if (play)
        {
            if (weakEffectSprite != null)
            { 
                weakEffectSprite.Destroy();
                weakEffectSprite = null;
            }
            weakEffectSprite = FUI.SpritePanelWidthId(Center, 2062);
            weakEffectSprite.Pivot = UIWidget.Pivot.TopLeft;
            weakEffectSprite.LocalScal = FUITool.GetScreenScal();
            weakEffectSprite.Active = true;
            weakEffectSprite.transform.UIAnimation(35);
        }
        else
        {
            if (weakEffectSprite != null)
            {
                weakEffectSprite.Destroy();
                weakEffectSprite = null;
            }
        }
    }

    public enum ProgressType
    {
        Task = 0,
        GetItem = 1,
        Finish = 2,
    }

    /// <summary>
    /// Maps each progress type to its string-table key and passes the value through unchanged.
    /// </summary>
    public void ChangeProgress(ProgressType type, string value)
    {
        switch (type)
        {
            case ProgressType.Finish:
                showProgress("progress_complete", value);
                break;
            case ProgressType.GetItem:
                showProgress("progress_get", value);
                break;
            case ProgressType.Task:
                showProgress("progress_task", value);
                break;
        }
    }

    /// <summary>
    /// Sprite id for a combo digit from its character code, for example '7' (code 55) gives
    /// 1000055.
    /// </summary>
    int GetComboSpId(char c)
    {
        int tmp = Convert.ToInt32(c);
        return 1000000 + tmp;
    }
    /// <summary>
    /// Four digit sprites, index 0 being the ones digit at x = 8, then -12, -32 and -52, so higher
    /// digits sit further left; this is why OnComboShow caps the count at 9999.
    /// </summary>
    FUISprite[] ComboValues = null;

    /// <summary>
    /// Builds the combo display once under the cache base, with OnComboShow attached as its update
    /// handler. isInit builds it hidden, and later calls only reactivate it.
    /// </summary>
    public void CreateCombo(bool isInit = false)
    {
        if (comboBase == null)
        {
            int s_comboId = GetComboSpId('1');
            comboBase = FUITool.AddEmptyObject(FUITool.CacheBase, "combobase");


            ComboValues = new FUISprite[4];
            for (int i = 0; i < 4; i++)
            {
                ComboValues[i] = FUISprite.Create(comboBase, s_comboId, new FVector2(8 - 20 * i, 23));
                ComboValues[i].Active = false;
            }

            FUISprite.Create(comboBase, 2049, new FVector2(0, -10));

            comboBase.transform.localPosition = new Vector3(-296, 94);

            ((IFOnUpdate)FUITool.AddEvent(comboBase, FEventType.OnUpdate, OnComboShow)).Times = 0.1f;
            if (isInit) comboBase.SetActive(false);
        }
        else if (!comboBase.activeSelf)
        {
            comboBase.SetActive(true);
        }
    }

    int lastComboNum = 0;
    int nowComboNum = 0;
    /// <summary>
    /// Counts the displayed combo toward the target one step per call. If it is more than 4 behind
    /// it jumps to 4 behind, for example from 10 to 20 it jumps to 16 and then shows 17, 18, 19 and
    /// 20. If the target drops, for example from 10 to 3, it restarts at 0 and shows 1. A target of
    /// 0 leaves the display unchanged.
    /// </summary>
    void OnComboShow(object obj, object arg, object n)
    {
        if (nowComboNum == 0) return;

        if (lastComboNum == nowComboNum) return;

        if (nowComboNum < lastComboNum)
        {
            lastComboNum = 0;
        }
        if (nowComboNum - lastComboNum > 4)
        {
            lastComboNum = nowComboNum - 4;
        }

        lastComboNum++;

        if (lastComboNum > 9999)
        {
            lastComboNum = 9999;
        }

        doShowCombo();
    }


    /// <summary>
    /// Writes the number ones digit first into ComboValues and hides the unused higher digits. For
    /// 305, '5' goes to index 0, '0' to index 1, '3' to index 2, and index 3 is hidden. It then
    /// plays the pop animation.
    /// </summary>
    void doShowCombo()
    {
        string str = lastComboNum.ToString();
        int j = 0;
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (ComboValues[j].Active == false)
            {
                ComboValues[j].Active = true;
            }
            ComboValues[j].IconId = GetComboSpId(str[i]);
            j++;
        }

        for (; j < ComboValues.Length; j++)
        {
            if (ComboValues[j].Active == true)
            {
                ComboValues[j].Active = false;
            }
        }
        comboBase.transform.UIAnimation(10);
    }

    /// <summary>
    /// Sets the target that OnComboShow counts toward and makes sure the display exists and is
    /// visible.
    /// </summary>
    public void showCombo(int value)
    {
        nowComboNum = value;

        CreateCombo();
    }

    /// <summary>
    /// Newest progress row. Each new row adopts the previous one as a child at +52.5, and Unity's
    /// null comparison treats an already destroyed row as null, so a faded row is not re-parented.
    /// </summary>
    private GameObject lastProgressObj = null;

    /// <summary>
    /// Adds a fading row to the progress panel. The title from strID is only shown when `third` is
    /// empty. OnDisappear destroys the row when its alpha tween ends, and any older rows already
    /// parented under it go with it.
    /// </summary>
    public void showProgress(string strID, string value, string third = null)
    {
        if (WindowParent == null) return;

        GameObject progressBase = FUITool.AddEmptyObject(mPanelItem.GameObj, "progress");
        progressBase.transform.localPosition = new Vector3(0, -52.5f, 0);
        FUISprite.Create(progressBase, 2064);
        if (string.IsNullOrEmpty(third)) new FUILabel(progressBase, LSingleton<MCsv>.Instance.Str(strID), 10101210, new FVector2(-95, 0));


        string tag = "N";
        if (value.Contains(tag))
            value.Replace(tag, third);
        new FUILabel(progressBase, value, 10101613, new FVector2(-55, 0), UIWidget.Pivot.Center);
        UITweener.BeginTweenAlpha(progressBase, 50, 0, false, OnDisappear, progressBase, 2, UITweener.Method.BackIn);

        if (lastProgressObj != null)
        {
            lastProgressObj.transform.parent = progressBase.transform;
            lastProgressObj.transform.localPosition = new Vector3(0, 52.5f, 0);
        }
        lastProgressObj = progressBase;
    }

    /// <summary>
    /// Destroys the row passed as the tween argument, together with its child rows; calls without a
    /// tween or a GameObject argument are ignored.
    /// </summary>
    void OnDisappear(UITweener tween, object arg = null)
    {
        GameObject go = arg as GameObject;
        if (tween == null || go == null) return;

        GameObject.DestroyImmediate(go, true);
    }

    /// <summary>
    /// Shows a label on a background sized to the label's scale plus 30 by 20 of padding. With a
    /// 200 by 30 label the background is 230 by 50 and the label moves to y = -25.
    /// </summary>
    public void ShowCutBossTips(string tips)
    {
        GameObject pObject = FUITool.AddEmptyObject(Top, "CutBossTips");
        FUISprite BackGround = FUI.SpriteWithId(pObject, 3057, UIWidget.Pivot.TopRight);
        int colorId = 12111714;
        FUILabel text = FUI.Label(pObject, tips, colorId, UIWidget.Pivot.TopLeft);
        BackGround.LocalScal = text.LocalScal + new Vector3(30, 20);
        text.LocalPosition = new Vector3(0, -BackGround.LocalScal.y / 2);
        pObject.SetActive(true);
        pObject.transform.UIAnimation(16);

    }

    /// <summary>
    /// Reads TipBox and TipLabel by direct indexing, so both entries must already be in `widgets`.
    /// </summary>
    public void ShowBattleTips(string tips)
    {
        FUIPanel panel = (FUIPanel)widgets[Widget.TipBox];
        FUILabel text = (FUILabel)widgets[Widget.TipLabel];
        text.text = tips;
        // The box width is 30 per character, for example 300 for a 10-character tip, and its
        // height is kept.
        panel.LocalScal = new Vector3(tips.Length * 30, panel.LocalScal.y);
        panel.Active = true;
    }

    public void CloseBattleTips()
    {
        FUIPanel panel = (FUIPanel)widgets[Widget.TipBox];

        if (panel != null)
        {
            panel.Active = false;
        }
    }

    /// <summary>
    /// Updates the guild war countdown only while the target time is still ahead, so the unsigned
    /// subtraction stays positive; after that the label keeps its last text.
    /// </summary>
    void OnTimeUpdate(object ReceiveObj, object Arguments, object backArg)
    {
        if(LSingleton<MGuild>.Instance.WarNextStateTime > (uint)LUtil.GetLocalTimestamp())
        {
        FUILabel text = ReceiveObj as FUILabel;
            uint pasted_seconds = LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp();
            DateTime t = LUtil.UnixTime2DateTime(pasted_seconds);
            string comlorl = "[11101015]";
            if(pasted_seconds < 60)comlorl = "[11101310]";

            text.text = comlorl + t.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) +"[-]";

        }
    }
}
