/*
 * Describes one skill effect stage. SetField loads the table columns, while fid, stage, atkAnim,
 * atkPost and the two buff lists are runtime values that callers set. Stages are combined by
 * copying one with the copy constructor and then folding others in with Add. Add sums numeric
 * offsets, replaces ids, flags and enum kinds when the incoming value is set, and gathers buff ids
 * into lists without duplicates. ActSet, HitSet and CastSet test flag bits in the actSet, hitSet
 * and castSet columns.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class ECsvSkillStage : ECsvBase
{
    //0	id	string	id				
    uint m_id;

    public override uint id {
        get {
            return m_id;
        }
    }

    //1	title	string	标题				
    string m_title;

    public string title {
        get {
            return m_title;
        }
    }

    //2	pAtkBase	number	物理攻击基础值
    int m_pAtkBase;

    /// <summary>
    /// Add sums pAtkBase, pAtkPer, mAtkBase and mAtkPer, so a combined stage carries the total base
    /// and ratio. Example: pAtkPer 0.5 merged with 0.25 gives 0.75.
    /// </summary>
    public int pAtkBase {
        get {
            return m_pAtkBase;
        }
    }

    //3	pAtkPer	number	物理攻击加成比
    float m_pAtkPer;

    public float pAtkPer {
        get {
            return m_pAtkPer;
        }
    }

    //4	mAtkBase	number	魔法攻击基础值
    int m_mAtkBase;

    public int mAtkBase {
        get {
            return m_mAtkBase;
        }
    }

    //5	mAtkPer	number	魔法攻击加成比
    float m_mAtkPer;

    public float mAtkPer {
        get {
            return m_mAtkPer;
        }
    }

    //6	addTarget	number	目标数
    int m_addTarget;

    /// <summary>
    /// The copy constructor carries this over, but Add leaves it unchanged.
    /// </summary>
    public int addTarget {
        get {
            return m_addTarget;
        }
    }

    //7	addStage	number	扩展生效设置
    int m_addStage;

    /// <summary>
    /// Neither the copy constructor nor Add transfers addStage; a copy starts at zero.
    /// </summary>
    public int addStage {
        get {
            return m_addStage;
        }
    }

    //8	castStart	SkillCastKind	启动类型
    SkillCastKind m_castStart;

    /// <summary>
    /// Add replaces castStart and castEnd only when the merged stage's value is not
    /// SkillCastKind.None, so None means keep the current kind.
    /// </summary>
    public SkillCastKind castStart {
        get {
            return m_castStart;
        }
    }

    //9	castOffset	number	启动偏移
    float m_castOffset;

    /// <summary>
    /// Summed by Add, as are castAngle, castVel, castMax, castRange and castArg.
    /// </summary>
    public float castOffset {
        get {
            return m_castOffset;
        }
    }

    //10	castEnd	SkillCastKind	结束类型
    SkillCastKind m_castEnd;

    public SkillCastKind castEnd {
        get {
            return m_castEnd;
        }
    }

    //11	castRange	number	移动距离
    float m_castRange;

    public float castRange {
        get {
            return m_castRange;
        }
    }

    //12	castAngle	number	移动方向
    int m_castAngle;

    public int castAngle {
        get {
            return m_castAngle;
        }
    }

    //13	castVel	number	移动速度
    float m_castVel;

    public float castVel {
        get {
            return m_castVel;
        }
    }

    //14	castMax	number	移动上限
    uint m_castMax;

    public uint castMax {
        get {
            return m_castMax;
        }
    }

    //15	castGap	number	重叠抗性
    float m_castGap;

    /// <summary>
    /// Unlike the cast numbers around it, Add does not sum castGap. It replaces it with the merged
    /// value when that value is nonzero.
    /// </summary>
    public float castGap {
        get {
            return m_castGap;
        }
    }

    //16	castAi	SkillCastAi	碰撞类型
    SkillCastAi m_castAi;

    /// <summary>
    /// Replaced by Add only when the incoming value is not SkillCastAi.None.
    /// </summary>
    public SkillCastAi castAi {
        get {
            return m_castAi;
        }
    }

    //17	castArg	number	移动参数
    float m_castArg;

    public float castArg {
        get {
            return m_castArg;
        }
    }

    //18	castSet	number	启动控制
    int m_castSet;

    /// <summary>
    /// Bit flags read by CastSet. Add replaces the whole value when the incoming one is nonzero, so
    /// flags are not combined. Example: 3 merged with 4 gives 4, not 7.
    /// </summary>
    public int castSet {
        get {
            return m_castSet;
        }
    }

    //19	callId	number	复制技能id
    uint m_callId;

    /// <summary>
    /// Add overwrites this with the incoming id when that id is nonzero; zero keeps the current
    /// one.
    /// </summary>
    public uint callId {
        get {
            return m_callId;
        }
    }

    //20	hitDelay	number	生效延时
    float m_hitDelay;

    /// <summary>
    /// Add sums hitDelay, hitDura and hitGap across merged stages.
    /// </summary>
    public float hitDelay {
        get {
            return m_hitDelay;
        }
    }

    //21	hitDura	number	生效时间
    float m_hitDura;

    public float hitDura {
        get {
            return m_hitDura;
        }
    }

    //22	hitGap	number	碰撞间隔
    float m_hitGap;

    public float hitGap {
        get {
            return m_hitGap;
        }
    }

    //23	hitSet	number	范围控制
    int m_hitSet;

    /// <summary>
    /// Flags read by HitSet. Like castSet, Add replaces the whole value when the incoming one is
    /// nonzero.
    /// </summary>
    public int hitSet {
        get {
            return m_hitSet;
        }
    }

    //24	targetCamp	number	生效阵营
    int m_targetCamp;

    /// <summary>
    /// Replaced by Add when the incoming camp is nonzero.
    /// </summary>
    public int targetCamp {
        get {
            return m_targetCamp;
        }
    }

    //25	actTime	number	控制时间
    float m_actTime;

    public float actTime {
        get {
            return m_actTime;
        }
    }

    //26	actSet	number	控制目标
    int m_actSet;

    /// <summary>
    /// Flags read by ActSet. Add replaces the whole value when the incoming one is nonzero, while
    /// actTime is summed.
    /// </summary>
    public int actSet {
        get {
            return m_actSet;
        }
    }

    //27	rType	SkillRange	范围类型
    SkillRange m_rType;

    /// <summary>
    /// Add replaces rType when the incoming one is not SkillRange.None. rWidth, rArg1 and rArg2 are
    /// summed.
    /// </summary>
    public SkillRange rType {
        get {
            return m_rType;
        }
    }

    //28	rWidth	number	范围宽度
    float m_rWidth;

    public float rWidth {
        get {
            return m_rWidth;
        }
    }

    //29	rArg1	number	范围扩展1
    float m_rArg1;

    public float rArg1 {
        get {
            return m_rArg1;
        }
    }

    //30	rArg2	number	范围扩展2
    float m_rArg2;

    public float rArg2 {
        get {
            return m_rArg2;
        }
    }

    //31	repeat	number	生效次数
    int m_repeat;

    /// <summary>
    /// Summed by Add. Example: 1 merged with 2 gives 3.
    /// </summary>
    public int repeat {
        get {
            return m_repeat;
        }
    }

    //32	playEx	number	效果续持
    float m_playEx;

    /// <summary>
    /// playEx and actVel are both summed by Add.
    /// </summary>
    public float playEx {
        get {
            return m_playEx;
        }
    }

    //33	actVel	number	速度控制
    float m_actVel;

    public float actVel {
        get {
            return m_actVel;
        }
    }

    //34	hitKind	SkillHitKind	控制模式
    SkillHitKind m_hitKind;

    /// <summary>
    /// Add replaces hitKind when the incoming value is not SkillHitKind.None, while hitDist is
    /// summed.
    /// </summary>
    public SkillHitKind hitKind {
        get {
            return m_hitKind;
        }
    }

    //35	hitDist	number	移动距离
    float m_hitDist;

    public float hitDist {
        get {
            return m_hitDist;
        }
    }

    //36	atkBuff	number	攻击方附加状态
    uint m_atkBuff;

    /// <summary>
    /// The single buff id from the table. The copy constructor and Add push nonzero values of it
    /// into atkBuffs, but Add never changes this field itself; hitBuff works the same way with
    /// hitBuffs.
    /// </summary>
    public uint atkBuff {
        get {
            return m_atkBuff;
        }
    }

    //37	hitBuff	number	目标附加状态
    uint m_hitBuff;

    public uint hitBuff {
        get {
            return m_hitBuff;
        }
    }

    //38	atkSp	number	攻击方状态动画
    uint m_atkSp;

    /// <summary>
    /// Neither the copy constructor nor Add transfers atkSp or hitSp, so a copy starts with zero in
    /// both.
    /// </summary>
    public uint atkSp {
        get {
            return m_atkSp;
        }
    }

    //39	hitSp	number	目标状态动画
    uint m_hitSp;

    public uint hitSp {
        get {
            return m_hitSp;
        }
    }

    //40	atkAnimName	string	攻击动作名字
    string m_atkAnimName;

    /// <summary>
    /// The copy constructor copies atkAnimName and atkAnimPost as text. Add merges only the numeric
    /// atkAnim and atkPost, not these names.
    /// </summary>
    public string atkAnimName {
        get {
            return m_atkAnimName;
        }
    }

    //41	atkAnimPost	string	攻击后摇动作名字
    string m_atkAnimPost;

    public string atkAnimPost {
        get {
            return m_atkAnimPost;
        }
    }

    //42	atkCamera	number	攻击相机效果
    uint m_atkCamera;

    /// <summary>
    /// Add replaces atkCamera, hitCamera, ownFx, atkFx, atkSound, atkCv, hitAnim, hitFx and
    /// hitSound whenever the incoming id is nonzero. A zero incoming value keeps the current one.
    /// </summary>
    public uint atkCamera {
        get {
            return m_atkCamera;
        }
    }

    //43	hitCamera	number	命中相机效果
    uint m_hitCamera;

    public uint hitCamera {
        get {
            return m_hitCamera;
        }
    }

    //44	ownFx	number	自己表现效果
    uint m_ownFx;

    public uint ownFx {
        get {
            return m_ownFx;
        }
    }

    //45	ownDelay	number	表现延迟
    float m_ownDelay;

    /// <summary>
    /// Summed by Add, as is atkDelay, while the effect ids beside them are replaced.
    /// </summary>
    public float ownDelay {
        get {
            return m_ownDelay;
        }
    }

    //46	atkFx	number	攻击方表现效果
    uint m_atkFx;

    public uint atkFx {
        get {
            return m_atkFx;
        }
    }

    //47	atkDelay	number	表现延迟
    float m_atkDelay;

    public float atkDelay {
        get {
            return m_atkDelay;
        }
    }

    //48	atkSound	number	攻击方音效
    uint m_atkSound;

    public uint atkSound {
        get {
            return m_atkSound;
        }
    }

    //49	atkCv	number	攻击方语音
    uint m_atkCv;

    public uint atkCv {
        get {
            return m_atkCv;
        }
    }

    //50	hitAnim	number	目标受击反应ID
    int m_hitAnim;

    /// <summary>
    /// Signed, yet Add checks only for nonzero, so a negative incoming value also replaces it.
    /// </summary>
    public int hitAnim {
        get {
            return m_hitAnim;
        }
    }

    //51	hitFx	number	目标表现效果
    uint m_hitFx;

    public uint hitFx {
        get {
            return m_hitFx;
        }
    }

    //52	hitSound	number	目标音效
    uint m_hitSound;

    public uint hitSound {
        get {
            return m_hitSound;
        }
    }

    /// <summary>
    /// There is no default branch: a field name that matches no case leaves every value unchanged.
    /// None of the runtime properties below can be filled here.
    /// </summary>
    public override void SetField(string field, object obj)
    {
        switch (field) {
            case "id":
                m_id = ToUInt32(obj);
                break;
            case "title":
                m_title = ToString(obj);
                break;
            case "pAtkBase":
                m_pAtkBase = ToInt32(obj);
                break;
            case "pAtkPer":
                m_pAtkPer = ToSingle(obj);
                break;
            case "mAtkBase":
                m_mAtkBase = ToInt32(obj);
                break;
            case "mAtkPer":
                m_mAtkPer = ToSingle(obj);
                break;
            case "addTarget":
                m_addTarget = ToInt32(obj);
                break;
            case "addStage":
                m_addStage = ToInt32(obj);
                break;
            case "castStart":
                m_castStart = ToEnum<SkillCastKind>(obj);
                break;
            case "castOffset":
                m_castOffset = ToSingle(obj);
                break;
            case "castEnd":
                m_castEnd = ToEnum<SkillCastKind>(obj);
                break;
            case "castRange":
                m_castRange = ToSingle(obj);
                break;
            case "castAngle":
                m_castAngle = ToInt32(obj);
                break;
            case "castVel":
                m_castVel = ToSingle(obj);
                break;
            case "castMax":
                m_castMax = ToUInt32(obj);
                break;
            case "castGap":
                m_castGap = ToSingle(obj);
                break;
            case "castAi":
                m_castAi = ToEnum<SkillCastAi>(obj);
                break;
            case "castArg":
                m_castArg = ToSingle(obj);
                break;
            case "castSet":
                m_castSet = ToInt32(obj);
                break;
            case "callId":
                m_callId = ToUInt32(obj);
                break;
            case "hitDelay":
                m_hitDelay = ToSingle(obj);
                break;
            case "hitDura":
                m_hitDura = ToSingle(obj);
                break;
            case "hitGap":
                m_hitGap = ToSingle(obj);
                break;
            case "hitSet":
                m_hitSet = ToInt32(obj);
                break;
            case "targetCamp":
                m_targetCamp = ToInt32(obj);
                break;
            case "actTime":
                m_actTime = ToSingle(obj);
                break;
            case "actSet":
                m_actSet = ToInt32(obj);
                break;
            case "rType":
                m_rType = ToEnum<SkillRange>(obj);
                break;
            case "rWidth":
                m_rWidth = ToSingle(obj);
                break;
            case "rArg1":
                m_rArg1 = ToSingle(obj);
                break;
            case "rArg2":
                m_rArg2 = ToSingle(obj);
                break;
            case "repeat":
                m_repeat = ToInt32(obj);
                break;
            case "playEx":
                m_playEx = ToSingle(obj);
                break;
            case "actVel":
                m_actVel = ToSingle(obj);
                break;
            case "hitKind":
                m_hitKind = ToEnum<SkillHitKind>(obj);
                break;
            case "hitDist":
                m_hitDist = ToSingle(obj);
                break;
            case "atkBuff":
                m_atkBuff = ToUInt32(obj);
                break;
            case "hitBuff":
                m_hitBuff = ToUInt32(obj);
                break;
            case "atkSp":
                m_atkSp = ToUInt32(obj);
                break;
            case "hitSp":
                m_hitSp = ToUInt32(obj);
                break;
            case "atkAnimName":
                m_atkAnimName = ToString(obj);
                break;
            case "atkAnimPost":
                m_atkAnimPost = ToString(obj);
                break;
            case "atkCamera":
                m_atkCamera = ToUInt32(obj);
                break;
            case "hitCamera":
                m_hitCamera = ToUInt32(obj);
                break;
            case "ownFx":
                m_ownFx = ToUInt32(obj);
                break;
            case "ownDelay":
                m_ownDelay = ToSingle(obj);
                break;
            case "atkFx":
                m_atkFx = ToUInt32(obj);
                break;
            case "atkDelay":
                m_atkDelay = ToSingle(obj);
                break;
            case "atkSound":
                m_atkSound = ToUInt32(obj);
                break;
            case "atkCv":
                m_atkCv = ToUInt32(obj);
                break;
            case "hitAnim":
                m_hitAnim = ToInt32(obj);
                break;
            case "hitFx":
                m_hitFx = ToUInt32(obj);
                break;
            case "hitSound":
                m_hitSound = ToUInt32(obj);
                break;
        }
    }

    //id
    uint _fid;

    /// <summary>
    /// Runtime value set by callers. The copy constructor takes it only when the source's fid is
    /// nonzero.
    /// </summary>
    public uint fid {
        get {
            return _fid;
        }
        set {
            _fid = value;
        }
    }

    //效果阶段
    int _stage;

    /// <summary>
    /// Runtime stage number, handled like fid by the copy constructor and not touched by Add.
    /// </summary>
    public int stage {
        get {
            return _stage;
        }
        set {
            _stage = value;
        }
    }

    //攻击动作
    int _atkAnim;

    /// <summary>
    /// Numeric animation value set by callers. Add replaces it when the incoming value is nonzero,
    /// and atkPost follows the same rule.
    /// </summary>
    public int atkAnim {
        get {
            return _atkAnim;
        }
        set {
            _atkAnim = value;
        }
    }

    //攻击后摇动作
    int _atkPost;

    public int atkPost {
        get {
            return _atkPost;
        }
        set {
            _atkPost = value;
        }
    }

    //攻击buff列表
    List<uint> _atkBuffs = new List<uint>();

    /// <summary>
    /// Created empty with the object and always returned as the same list, so a caller that adds to
    /// it changes this stage. Add keeps its entries unique.
    /// </summary>
    public List<uint> atkBuffs {
        get {
            return _atkBuffs;
        }
    }

    //命中buff列表
    List<uint> _hitBuffs = new List<uint>();

    public List<uint> hitBuffs {
        get {
            return _hitBuffs;
        }
    }

    /// <summary>
    /// Leaves every value at its default and both buff lists empty, ready for SetField.
    /// </summary>
    public ECsvSkillStage()
    {
    }

    /// <summary>
    /// Builds a fresh stage from other as the starting point for a merge. It copies the table
    /// values field by field, including atkAnim and atkPost. atkBuffs and hitBuffs start from
    /// other's single atkBuff and hitBuff, not from other's lists, so buffs that other gathered
    /// through Add are not carried over. other must not be null.
    /// </summary>
    public ECsvSkillStage(ECsvSkillStage other)
    {
        m_id = other.id;
        m_addTarget = other.addTarget;
        m_castStart = other.castStart;
        m_castOffset = other.castOffset;
        m_castEnd = other.castEnd;
        m_castAngle = other.castAngle;
        m_castVel = other.castVel;
        m_castMax = other.castMax;
        m_castAi = other.castAi;
        m_castRange = other.castRange;
        m_castSet = other.castSet;
        m_castArg = other.castArg;
        m_castGap = other.castGap;
        m_callId = other.callId;
        m_pAtkBase = other.pAtkBase;
        m_pAtkPer = other.pAtkPer;
        m_mAtkBase = other.mAtkBase;
        m_mAtkPer = other.mAtkPer;
        m_hitDelay = other.hitDelay;
        m_hitDura = other.hitDura;
        m_hitGap = other.hitGap;
        m_hitSet = other.hitSet;
        m_targetCamp = other.targetCamp;
        m_actTime = other.actTime;
        m_actSet = other.actSet;
        m_rType = other.rType;
        m_rWidth = other.rWidth;
        m_rArg1 = other.rArg1;
        m_rArg2 = other.rArg2;
        m_repeat = other.repeat;
        m_playEx = other.playEx;
        m_actVel = other.actVel;
        m_hitKind = other.hitKind;
        m_hitDist = other.hitDist;
        m_atkBuff = other.atkBuff;
        m_hitBuff = other.hitBuff;
        m_atkCamera = other.atkCamera;
        m_hitCamera = other.hitCamera;
        m_ownFx = other.ownFx;
        m_ownDelay = other.ownDelay;
        m_atkFx = other.atkFx;
        m_atkDelay = other.atkDelay;
        m_atkSound = other.atkSound;
        m_atkCv = other.atkCv;
        m_hitAnim = other.hitAnim;
        m_hitFx = other.hitFx;
        m_hitSound = other.hitSound;
        atkAnim = other.atkAnim;
        m_atkAnimName = other.atkAnimName;
        atkPost = other.atkPost;
        m_atkAnimPost = other.atkAnimPost;

        // A zero buff id means none and is not listed, so each list starts with zero or one entry.
        if (other.atkBuff != 0) {
            atkBuffs.Add(other.atkBuff);
        }
        if (other.hitBuff != 0) {
            hitBuffs.Add(other.hitBuff);
        }

        // fid and stage are taken only when nonzero. The new object already holds zero for both,
        // so a zero source leaves them at zero.
        if (other.fid != 0) {
            fid = other.fid;
        }
        if (other.stage != 0) {
            stage = other.stage;
        }
    }

    /// <summary>
    /// Folds other into this stage in place; other is only read. For replaced values the last
    /// merged stage that sets one wins, while summed values give the same total in any order.
    /// Example: merging B then C, where both set hitFx, leaves C's hitFx. id, title, addTarget,
    /// addStage, fid and stage stay as they are.
    /// </summary>
    public void Add(ECsvSkillStage other)
    {
        if (other.castStart != SkillCastKind.None) {
            m_castStart = other.castStart;
        }
        // Example: castOffset 0.2 merged with 0.3 gives 0.5.
        m_castOffset += other.castOffset;
        if (other.castEnd != SkillCastKind.None) {
            m_castEnd = other.castEnd;
        }
        m_castAngle += other.castAngle;
        m_castVel += other.castVel;
        m_castMax += other.castMax;
        // Reads other's field directly, which holds the same value the castRange property returns.
        m_castRange += other.m_castRange;
        if (other.castAi != SkillCastAi.None) {
            m_castAi = other.castAi;
        }
        if (other.castSet != 0) {
            m_castSet = other.castSet;
        }
        m_castArg += other.castArg;
        if (other.castGap != 0) {
            m_castGap = other.castGap;
        }
        if (other.callId != 0) {
            m_callId = other.callId;
        }
        m_pAtkBase += other.pAtkBase;
        m_pAtkPer += other.pAtkPer;
        m_mAtkBase += other.mAtkBase;
        m_mAtkPer += other.mAtkPer;
        m_hitDelay += other.hitDelay;
        m_hitDura += other.hitDura;
        m_hitGap += other.hitGap;
        if (other.hitSet != 0) {
            m_hitSet = other.hitSet;
        }
        if (other.targetCamp != 0) {
            m_targetCamp = other.targetCamp;
        }
        m_actTime += other.actTime;
        if (other.actSet != 0) {
            m_actSet = other.actSet;
        }
        if (other.rType != SkillRange.None) {
            m_rType = other.rType;
        }
        m_rWidth += other.rWidth;
        m_rArg1 += other.rArg1;
        m_rArg2 += other.rArg2;
        m_repeat += other.repeat;
        m_playEx += other.playEx;
        m_actVel += other.actVel;
        if (other.hitKind != SkillHitKind.None) {
            m_hitKind = other.hitKind;
        }
        m_hitDist += other.hitDist;
        if (other.atkCamera != 0) {
            m_atkCamera = other.atkCamera;
        }
        if (other.hitCamera != 0) {
            m_hitCamera = other.hitCamera;
        }
        if (other.ownFx != 0) {
            m_ownFx = other.ownFx;
        }
        m_ownDelay += other.ownDelay;
        if (other.atkFx != 0) {
            m_atkFx = other.atkFx;
        }
        m_atkDelay += other.atkDelay;
        if (other.atkSound != 0) {
            m_atkSound = other.atkSound;
        }
        if (other.atkCv != 0) {
            m_atkCv = other.atkCv;
        }
        if (other.hitAnim != 0) {
            m_hitAnim = other.hitAnim;
        }
        if (other.hitFx != 0) {
            m_hitFx = other.hitFx;
        }
        if (other.hitSound != 0) {
            m_hitSound = other.hitSound;
        }
        // The runtime animation values follow the same nonzero rule as the ids above.
        if (other.atkAnim != 0) {
            atkAnim = other.atkAnim;
        }
        if (other.atkPost != 0) {
            atkPost = other.atkPost;
        }

        // The Contains check keeps each buff id once, in the order ids first arrive. Example:
        // starting from {7}, merging stages with atkBuff 0, 7 and 9 gives {7, 9}.
        if (other.atkBuff != 0 && !atkBuffs.Contains(other.atkBuff)) {
            atkBuffs.Add(other.atkBuff);
        }
        if (other.hitBuff != 0 && !hitBuffs.Contains(other.hitBuff)) {
            hitBuffs.Add(other.hitBuff);
        }
    }

    /// <summary>
    /// True when any bit of set is also on in actSet. Example: actSet 5 with a set value of 4 gives
    /// 5 &amp; 4 = 4, so true; with 2 it gives 0, so false. A set value of zero always gives false.
    /// A result whose only bit is the sign bit is negative and also gives false.
    /// </summary>
    public bool ActSet(SkillActSet set)
    {
        if ((actSet & (int)set) > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same bit test as ActSet, made against hitSet.
    /// </summary>
    public bool HitSet(SkillHitSet set)
    {
        if ((hitSet & (int)set) > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same bit test as ActSet, made against castSet. A set value that holds several bits returns
    /// true if any one of them is on.
    /// </summary>
    public bool CastSet(SkillCastSet set)
    {
        if ((castSet & (int)set) > 0) {
            return true;
        }
        return false;
    }
}
