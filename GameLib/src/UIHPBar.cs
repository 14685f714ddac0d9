/*
 * Puts a floating bar above the actor whose id is this GameObject's name. Awake resolves the
 * actor, and OnEnable measures its collider height and asks UIHPBarUIStructure for either a pooled
 * health bar (battlefield scenes) or a name bar. Update then moves that bar every frame and passes
 * the actor's state into it. OnDisable gives the bar back, so enabling again rebuilds it. Monsters
 * that have a word table entry speak in a bubble on spawn and every few seconds, rate-limited per
 * actor id through a static table of timestamps shared by all instances.
 */
using System;
using CYDATO;
using UnityEngine;
using System.Collections.Generic;

public class UIHPBar : MonoBehaviour
{
    public static readonly int mainRoleFontId_ = 11101015 ;//米色字体
    static readonly int thatRoleFontId_ = 11102315;//紫色字体
    static readonly int monsterFontId_ = 10111013;//淡绿色字体
    static readonly int eliteMonsterFontId_ = 10111213; //蓝色字体
    static readonly int bossFontId_ = 10111313;// 粉红色字体
    /// <summary>
    /// Icon ids drawn beside the health bar of elite and boss monsters in battlefield scenes; a
    /// value of 0 means no icon.
    /// </summary>
    static readonly int eliteMonsterIcon_ = 2008;
    static readonly int bossMonsterIcon_ = 2007;
#region auto-hide

    private EActor eActor_;

    
    private Transform thisTran_;
    private Transform mainTran_;
    
    public ECsvWord word_;
    
#region word-bubble
    public void RepeatTalk()
    {
        InvokeRepeating("talk", 2, 6);
    }

    /// <summary>
    /// Last time each actor id spoke, shared by every UIHPBar instance. Several bars for the same
    /// id therefore also share the same cooldown.
    /// </summary>
    static Dictionary<uint, float> TalkGap = new Dictionary<uint, float>();

    /// <summary>
    /// Speaks only if more than 1 second has passed since the recorded time.
    /// UnityEngine.Random.Range with int bounds excludes the upper bound, so it returns 1 to 9, and
    /// the "&lt; 8" test passes 7 times in 9. Unlike BornTalk and talk, this method does not write
    /// a new timestamp.
    /// </summary>
    public void DeadTalk()
    {

        float lastTime = 0;
        if(!TalkGap.TryGetValue(eActor_.actorId,out lastTime))
        {
            lastTime = TalkGap[eActor_.actorId] = 0;
        }

        if (Time.time > lastTime+1 && UnityEngine.Random.Range(1, 10) < 8)
        {
            if (word_ != null)
            {
                displayWordFrameContent(word_.DeadWord());
            }
        }
    }
    
    public void StopTalk()
    {
        CancelInvoke("talk");
    }

    /// <summary>
    /// Records the time as soon as the roll passes, so a talk call within the next 3 seconds is
    /// blocked. The spawn line is then shown 0.5 seconds later through bornTalk.
    /// </summary>
    public void BornTalk()
    {
        float lastTime = 0;
        if (!TalkGap.TryGetValue(eActor_.actorId, out lastTime))
        {
            lastTime = TalkGap[eActor_.actorId] = 0;
        }

        if (Time.time > lastTime + 1 && UnityEngine.Random.Range(1, 10) < 8)
        {
            TalkGap[eActor_.actorId] = Time.time;
            Invoke("bornTalk", 0.5f);
        } 
    }

    /// <summary>
    /// Called by name from InvokeRepeating. It needs a 3-second gap, which is longer than the 1
    /// second used for spawn and death lines.
    /// </summary>
    private void talk()
    {
        float lastTime = 0;
        if (!TalkGap.TryGetValue(eActor_.actorId, out lastTime))
        {
            lastTime = TalkGap[eActor_.actorId] = 0;
        }

        if (Time.time > lastTime + 3 && UnityEngine.Random.Range(1, 10) < 8)
        {
            TalkGap[eActor_.actorId] = Time.time;
            if (word_ != null)
            {
                displayWordFrameContent( word_.CurrentWord());
            }
        }   
    }

    public void bornTalk()
    {
        if (word_ != null)
        {
            displayWordFrameContent( word_.BornWord());
        }
    }

    void displayWordFrameContent(string content)
    {
        if (null != ui_)
            ui_.DisplayWordFrameContent(content);
    }
#endregion
    
    /// <summary>
    /// Offset from the actor's root to the bar: half the collider height, plus its centre y, plus
    /// 0.2, scaled by this object's localScale.y. For example, a capsule of height 2 with centre y
    /// 1 at scale 1 gives 1 + 1 + 0.2 = 2.2. If there is no CapsuleCollider, a CharacterController
    /// is required; with neither component, the else branch dereferences null and throws.
    /// </summary>
    public void UpdateHeightPosition()
    {
        
        if (eActor_ == null || eActor_.xform == null) return;

        CapsuleCollider capsule = eActor_.xform.GetComponent<CapsuleCollider>(); 
        float height;
        if (capsule != null)
        {   
            height = (capsule.height / 2 + capsule.center.y + 0.2f) * transform.localScale.y;
            hightAddPos_ = new Vector3(0, height, 0);
        }
        else
        {
            CharacterController characterCtrl = eActor_.xform.GetComponent<CharacterController>();
            height = (characterCtrl.height / 2 + characterCtrl.center.y + 0.2f) * transform.localScale.y;
            hightAddPos_ = new Vector3(0, height, 0);
        }

    }

    private UIHPBarUIStructure ui_ = null;
    private Vector3 hightAddPos_ = Vector3.zero;  
    
    void Awake()
    {
        // The GameObject name must be the actor id in decimal, because Convert.ToUInt32 throws on
        // any other text.
        uint actorId = Convert.ToUInt32(gameObject.name);

        eActor_ = MScene.Instance.Get(actorId);

        if (eActor_ == null)
        {
            // If the actor is missing from MScene but is the main role, only an info line is
            // logged. eActor_ stays null, so createUI and updateBar do nothing for this bar.
            if (Convert.ToUInt32(MRole.Instance.eActor.obj.name) == actorId)
            {
                LUtil.Log(gameObject.name + " this is main role");
            }
            else
                LUtil.LogError(gameObject.name + " Can't find in MScene!!!!");
        }
        else
        {   
            thisTran_ = transform;
            mainTran_ = Main.Instance.transform;
            if(eActor_.type == ActorType.Monster)
            {
                word_ = null;
                // Only monsters with a word entry get the spawn line and the repeating chatter,
                // which starts after 2 seconds and repeats every 6.
                if (MCsv.Instance.TryGetValue(eActor_.actorId, out word_))
                {
                    BornTalk();
                    RepeatTalk();
                }
   
            }
        }
    }
    private static bool displayEnable_ = true;
    

        
    void OnEnable()
    {
        // Returns any bar still held before building a new one, so repeated enables never leave
        // two bars for one actor.
        OnDisable();
        UpdateHeightPosition();
        

        createUI();  
    }

    void OnDisable()
    {
        UIHPBarUIStructure.Destory(ref ui_);
    }

    public static GameObject HpBarRoot
    {
        get { return UIHPBarUIStructure.HpBarRoot; }
    }

    public static bool DisplayEnable
    {
        get { return displayEnable_; }
        set { displayEnable_ = value; }
    }

    /// <summary>
    /// Changes only panel alpha (1 or 0), not active state. GetComponentsInChildren also returns
    /// the root's own UIPanel, so the root is set twice.
    /// </summary>
    public static void EnableDisplay(bool bEnable)
    {
        DisplayEnable = bEnable;
        UIPanel panel = HpBarRoot.GetComponent<UIPanel>();
        if (panel != null)
            panel.alpha = bEnable ? 1 : 0;

        UIPanel[] childpanels = HpBarRoot.GetComponentsInChildren<UIPanel>();

        foreach (var childpanel in childpanels)
        {
            if (childpanel != null)
                childpanel.alpha = bEnable ? 1 : 0;
        }

    }

    void createUI()
    {
        if (null == eActor_)
            return;


        // Battlefield scenes use pooled health bars. Role actors get no bar at all here.
        if (MScene.Instance.IsBattleField)
        {
            //公会战不显示自己实体
            if (eActor_.type == ActorType.Role) return;

            //如果是战场实体
            //计算应该显示什么icon
            int kulou = 0;
            //精英
            if (eActor_.type == ActorType.Monster)
            {
                switch (eActor_.rank)
                {
                    case ActorRank.Elite:
                        kulou = eliteMonsterIcon_;
                        break;
                    case ActorRank.Boss:
                        kulou = bossMonsterIcon_;
                        break;
                    default:
                        break;
                }
            }
            string nick = "";
            int color = 11101015;
            // Names are shown only in these three scene types. A Player in the main role's camp
            // gets the mainRoleFontId_ value and any other camp gets a different font.
            if (MScene.Instance.SceneType == ESceneType.GuildWar ||
                MScene.Instance.SceneType == ESceneType.Team || MScene.Instance.SceneType == ESceneType.Purgatory)
            {
                if (eActor_.type == ActorType.Role)
                {
                    nick = eActor_.nick;
                    color = 11102315;
                }
                else if (eActor_.type == ActorType.Player)
                {
                    nick = eActor_.nick;
                    if (eActor_.camp == MRole.Instance.eRole.camp)
                        color = 11101015;
                    else
                        color = 11101310;
                }
            }
            ui_ = UIHPBarUIStructure.CreateBloodBarUI(eActor_, kulou, nick, color);
        }
        else
        {
            //获取怪物名称
            int fontId = mainRoleFontId_;
            int warfame_spId = 0;

            if (eActor_.type == ActorType.Monster)
            {
                switch (eActor_.rank)
                {
                    case ActorRank.Normal:
                        fontId = monsterFontId_;
                        break;

                    case ActorRank.Elite:
                        fontId = eliteMonsterFontId_;
                        break;

                    case ActorRank.Boss:
                        fontId = bossFontId_;
                        break;

                    default:
                        fontId = monsterFontId_;
                        break;
                }
            }
            else if (eActor_.type == ActorType.Role)
            {
                fontId = mainRoleFontId_;
                warfame_spId = MWarFame.Instance.GetWarFameSpId(eActor_.id);

                // A VIP badge level other than 0 switches the name to a separate font id; this
                // overrides the font chosen just above.
                if (eActor_.vipbadgeLv != 0)
                {
                    fontId = 11101415;
                }
                else
                {
                    fontId = 11101015;
                }
            }
            else if (eActor_.type == ActorType.Player)
            {
                warfame_spId = MWarFame.Instance.GetWarFameSpId(eActor_.id);

                if (eActor_.vipbadgeLv != 0)
                {
                    fontId = 11101415;
                }
                else
                {
                    fontId = 11102315;
                }
            }

            // Non-battlefield actors get a freshly built name bar with optional fame icon, VIP
            // badge, guild line and honour icons.
            ui_ = UIHPBarUIStructure.CreateNameBarUI(eActor_.nick, eActor_.vipbadgeLv, warfame_spId, eActor_.honorId, eActor_.guildName, fontId);

        }

        if (ui_ != null)
        {
            int fontId = mainRoleFontId_;
            switch (eActor_.type)
            {
                case ActorType.Monster:
                {
                    switch (eActor_.rank)
                    {
                        case ActorRank.Normal:
                            fontId = monsterFontId_;
                            break;
                        case ActorRank.Elite:
                            fontId = eliteMonsterFontId_;
                            break;
                        case ActorRank.Boss:
                            fontId = bossFontId_;
                            break;
                        default:
                            fontId = monsterFontId_;
                            break;
                    }
                        break;
                }
                case ActorType.Role:
                    fontId = mainRoleFontId_;
                    break;
                case ActorType.Player:
                    fontId = thatRoleFontId_;
                    break;

            }
            fontId = 10101613; //米白色
            // A changed value destroys any existing word panel, so the next bubble is rebuilt in
            // this font.
            ui_.WordFontID = fontId;
        }
        updateBar();
    }

    /// <summary>
    /// Places the bar at the actor plus the height offset and copies the rotation of
    /// Main.Instance's transform, so every bar shares that orientation. It then lets the bar
    /// refresh its fills from the actor.
    /// </summary>
    private void updateBar()
    {
        if (eActor_ == null)
            return;
        if (ui_ == null)
            return;
        
        
        ui_.BaseTrans.position = thisTran_.position + hightAddPos_;
        ui_.BaseTrans.rotation = mainTran_.rotation;
        ui_.UpdateBar(eActor_);
        
    }

    void Update()
    {
        updateBar();
    }
#endregion
}
