/*
 * Holds the runtime state of one scene actor: identity, position, attributes, skills, buffs, AI
 * timers, avatar and callbacks. It can be filled from an actor CSV row through the MCsv and CActor
 * singletons. It also carries a seeded linear congruential random generator. Its draws depend only
 * on the seed and on how many draws came before, so the same seed and the same call sequence give
 * the same numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EActor
{

    #region 基础
    public uint id;						/// ID
    public uint actorId;				/// 角色ID
    public uint suitId;                 /// 饰品ID
    public string title;				/// 称号(模版名)
    public string nick = "";			/// 昵称(玩家名)
    public uint level;					/// 等级
    public uint exp;					/// 经验
    public CareerType career;			/// 职业
    public List<uint> honorId = new List<uint>();		/// 荣誉ID
    public uint vipbadgeLv = 0;		/// vip徽章等级
    public string guildName = "";		/// 公会名称
    public uint camp;					/// 阵营
    public uint combat = 0;			/// 战力值

    public Vector3 curPos;				/// 当前位置
    public Vector3 desPos;				/// 目标位置
    public Vector3 dir;                 /// 总方向
    public ActorType type;				/// 类型
    public int combo = 0;				/// 连击数量
    public ActorRank rank = ActorRank.None;

    public EActor ePartnerInCity;		/// 欠栈时对应的普通角色

    public int hitcv;					/// 受击音效
    public int diecv;					/// 死亡音效

    public UActorCtrl ctrl;				/// 角色控制器

    public UIHPBar hpBar;

    /// <summary>基础属性 不包括任何加成</summary>
    #region 基础属性
    private EAttr mBaseAttr;
    /// <summary>
    /// Created lazily on first access, so it is never null to callers; FinalAttr below works the
    /// same way.
    /// </summary>
    public EAttr BaseAttr
    {
        get
        {
            if (mBaseAttr == null)
            {
                mBaseAttr = new EAttr();
            }
            return mBaseAttr;
        }
    }
    #endregion

    /// <summary>最终属性 包括所有临时加成</summary>
    #region 最终属性
    private EAttr mFinalAttr;
    public EAttr FinalAttr
    {
        get
        {
            if (mFinalAttr == null)
            {
                mFinalAttr = new EAttr();
            }
            return mFinalAttr;
        }
    }
    #endregion

    public bool needCut = false;				/// 是否已经被切开
    public bool HasBeenCut = false;
    public bool BeiginExplode = false;

    public bool HasBloodBar = false;			/// 是否有HP

    // 静态运动
    public bool IsStaticMove = false;			/// 是否静态运动
    public Vector3 staticInitPos = Vector3.zero;	/// 静态运动的初始位置
    public Vector3 staticCurPos = Vector3.zero;	/// 静态运动当前位置
    public Vector3 staticDesPos = Vector3.zero;	/// 静态运动目标位置
    public float displayTime = 0.5f;				/// 静态运动显示时间
    public delegate void StaticMoveCallBack(EActor eActor);
    public StaticMoveCallBack staticMoveCallBack = null; //静态运动显示结束回调

    ///Actor在界面开启时是否切换
    ///技能NPC类型的在界面开启隐藏后再显示时切换
    public bool isActive = true;			/// 是否活动的

    public float invincibility = 0;			/// 免死

    public uint mIndex = 0;					/// 索引

    public ESkill eSkill = new ESkill();	/// 技能信息

    public EBuff eBuff = new EBuff();		/// buff信息

    public bool isInit = false;				/// 是否初始化完成

    public uint EnterIndex = 0;				/// NPC进入索引
    /// <summary>
    /// Both state queries are passed straight on to eBuff.
    /// </summary>
    public bool IsBuffState(CsvKey state) { return eBuff.IsBuffState(state); }
    public CsvKey IsUnctrlState() { return eBuff.IsUnctrlStateState(); }

    public uint DeleteRemainTime = 0;		/// 生存周期剩余时间
    public DateTime DeleteStartTime;		/// 生存周期起始时间
    public GameObject shadow = null;		/// 影子

    #endregion

    #region Ai

    public bool aiEnable = false;			/// 是否激活AI
    public uint aiId = 0;					/// AI-Id
    public uint aiHit = 0;					/// 命中计数
    public float aiThinkTime = 0;			/// AI思考计时
    public float aiSkillTime = 0;			/// AI释放技能计时
    public ECsvSkillLv aiSkillLv = null;	/// AI释放的技能容器
    public Vector3 aiBorn;					/// AI的出生点
    public uint aiFollowId = 0;				/// AI跟随对象
    public uint aiTrackId = 0;				/// AI追加对象
    public float aiFollowDist = 0f;			/// AI跟随距离
    public float aiTrackDist = 0f;			/// AI追加距离

    public delegate bool ActionEvent();
    public ActionEvent forceAct;
    public ActionEvent followAct;
    public ActionEvent stateAct;

    #endregion

    #region player

    public bool isPlayerCtrl = false;// 是否玩家主 角色切换需使用还原变量

    #endregion

    #region 运动
    public delegate void StopMoveCallBack(bool isStop, bool isFromFingerToStop=false);
    public StopMoveCallBack stopMoveCallBack;
    #endregion

    #region 性别 职业
    /// <summary>
    /// Looks up the initial-role row keyed by the numeric career value. A missing or null row falls
    /// back to male.
    /// </summary>
    public Sex sex
    {
        get{
            ECsvInitRole csv = null;
            if (LSingleton<MCsv>.Instance.TryGetValue((uint)career, out csv))
                return csv == null ? Sex.male : (Sex)csv.sex;
            return Sex.male;
        }
    }

    /// <summary>
    /// Knight, Runner and Warrior map to 0, 1 and 2. Any other career is logged as an error and
    /// also returns 0.
    /// </summary>
    public int job
    {
        get
        {
            switch(career)
            {
                case CareerType.Knight: return 0;
                case CareerType.Runner: return 1;
                case CareerType.Warrior: return 2;
            }
            LUtil.LogError("Error Role Career", false);
            return 0;
        }
    }
    #endregion

    #region 表现
    public EAvatar avatar = new EAvatar();
    public EAvatar mount = new EAvatar();

    /// avatar快捷存取
    public GameObject obj { get { return avatar.obj; } }

    public Transform xform { get { return avatar.xform; } }

    public Transform origin { get { return avatar.origin; } }
    #endregion

    #region 伪随机
    /// 本次种子
    public ulong timeSeed;
    /// 真实种子
    public ulong realSeed;
    /// <summary>
    /// Passing 0, the default, seeds from LUtil.GetTime(); any other value is used as given. The
    /// seed is returned so it can be passed along.
    /// </summary>
    public ulong SetTimeSeed(ulong seed = 0)
    {
        if (seed == 0)
        {
            timeSeed = (ulong)LUtil.GetTime();
        }
        else
        {
            timeSeed = seed;
        }
        return timeSeed;
    }

    /// 设置真实伪随机种子
    public void SetRealSeed(uint id, uint skillStageId)
    {
        realSeed = timeSeed + id + skillStageId;
    }

    /// <summary>
    /// Each call advances realSeed by multiply-add, which wraps modulo 2^64 in the default
    /// unchecked context. It then returns bits 16 to 30, so results lie in 0..32767. Example: with
    /// realSeed 1, the new seed is 1103527590, and 1103527590 / 65536 = 16838, which is below
    /// 32768, so 16838 is returned.
    /// </summary>
    public ulong Random()
    {
        realSeed = (realSeed * 1103515245 + 12345);
        return (realSeed / 65536) % 32768;
    }

    /// <summary>
    /// Both bounds are inclusive. Example: low 1, high 6 and a draw of 16838 give 16838 % 6 = 2, so
    /// the result is 3. When low &gt; high, the error is logged and 0 is returned without consuming
    /// a draw.
    /// </summary>
    public ulong RandomRange(uint low, uint high)
    {
        if (low > high)
        {
            LUtil.LogError("Error FightRandomRange Low>High", false);
            return 0;
        }
        return (Random() % (high - low + 1)) + low;
    }

    /// <summary>
    /// Draws uniformly in 0..probMax and succeeds when the draw is ≤ per. A per of probMax or more
    /// always succeeds, and even a per of 0 succeeds when the draw is 0.
    /// </summary>
    public bool RandomProb(uint per)
    {
        if (RandomRange(0, LUtil.probMax) <= per)
        {
            return true;
        }
        return false;
    }

    #endregion

    public EActor()
    {
    }

    /// <summary>
    /// If the CSV row is missing, the error is logged and the constructor returns, leaving every
    /// field at its default and the avatar unset. With all set, CActor fills attributes, attack,
    /// skills and sound; otherwise only the listed fields are copied. The avatar is filled in both
    /// cases.
    /// </summary>
    public EActor(uint actorId, bool all = false)
    {
        ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(actorId, true);
        if (csv == null)
        {
            LUtil.LogError("Actor No " + actorId, false);
            return;
        }
        if (all)
        {
            LSingleton<CActor>.Instance.CsvToEActorAttr(this, csv);
            LSingleton<CActor>.Instance.CsvToEActorAttack(this, csv);
            LSingleton<CActor>.Instance.CsvToEActorSkill(this, csv);
            LSingleton<CActor>.Instance.CsvToEActorSound(this, csv);
        }
        else
        {
            this.actorId = csv.id;
            this.title = csv.title;
            this.nick = this.title;
            this.rank = csv.rank;
            this.career = csv.job;
            this.BaseAttr.speed = csv.speed;
            this.aiId = csv.aiId;
            this.hitcv = csv.hitCv;
            this.diecv = csv.dieCv;
        }
        LSingleton<CActor>.Instance.CsvToEActorAvatar(this, csv);
    }

    /// <summary>
    /// Copies identity, combat, camp and both avatars only. Attributes, position, skills, buffs and
    /// AI state start at their defaults.
    /// </summary>
    public EActor(EActor other)
    {
        this.id = other.id;
        this.actorId = other.actorId;
        this.title = other.title;
        this.nick = other.nick;
        this.career = other.career;
        this.combat = other.combat;
        this.camp = other.camp;
        this.avatar.Update(other.avatar);
        this.mount.Update(other.mount);
    }

    /// <summary>
    /// Unlike job, an unknown career maps to 0 here without logging, and Knight also gives 0.
    /// </summary>
    public static int Career2Index(CareerType t)
    {
        int index = 0;
        switch (t)
        {
            case CareerType.Runner: index = 1; break;
            case CareerType.Warrior: index = 2; break;
        }
        return index;
    }

    /// <summary>
    /// Does nothing when no controller is attached; otherwise it runs back to aiBorn.
    /// </summary>
    public void Move2BornPos(StopMoveCallBack cb = null)
    {
        if (ctrl == null)
            return;

        ctrl.StartMoveTo(aiBorn, IMove.Run, cb, false);
    }

    /// <summary>
    /// Places aiBorn 2 units along x from the aiBorn of the actor with aiFollowId. The offset is -2
    /// when this actor shares the local role's camp and +2 otherwise. It does nothing if that actor
    /// is not in the scene.
    /// </summary>
    public void UpdateBornPosForGuildwar()
    {
        EActor follower = LSingleton<MScene>.Instance.Get(aiFollowId);
        if (follower == null) return;
        int stride = this.camp == LSingleton<MRole>.Instance.eRole.camp ? -2 : 2;
        this.aiBorn = follower.aiBorn + new Vector3(stride, 0, 0);
    }
}
