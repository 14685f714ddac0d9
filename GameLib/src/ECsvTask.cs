/*
 * Holds one task row and derives two lookup tables from it. SetField converts each column through
 * the ECsvBase helpers: enum columns through ToEnum, the position through ToFVector3, and the info
 * and per-career reward columns stay as LitJson data. The c_info and c_reward properties build
 * dictionaries from that JSON on first access and cache them in public fields. The tables reflect
 * whatever SetField had stored at that moment, and c_reward also depends on the actor's career
 * when it is built.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;


/// <summary>
/// 任务数据csv对象
/// </summary>
public class ECsvTask : ECsvBase
{
    #region 主数据字段
    private uint m_id; //!< 编号
    private int m_level_limit; //!< 接取等级限制
    private ETaskType m_type; //!< 任务类型，0是引导，1是主线，2是支线，6是日常
    private int m_section; //!< 段位
    private ETaskKinds m_kinds; //!< 任务涉及类型，0普通，1通缉，2接送，3运镖，4送信，5日常
    private int m_accept_npc; //!< 接取任务NPC编号
    private int m_done_npc; //!< 提交任务NPC编号
    private int m_scene; //!< 任务追踪所在场景ID
    private CYDATO.FVector3 m_pos; //!< 任务追踪所在位置前面是编号，后面是坐标
    private string m_title; //!< 任务标题
    private string m_name; //!< 任务名
    private string m_describe; //!< 描述内容
    private string m_progress_des; //!< 任务提交
    /// <summary>
    /// c_info reads this as an array whose elements each carry integer obj and num members.
    /// </summary>
    private LitJson.JsonData m_info; //!< 信息，从0开始存储
    private EStageDegree m_degree; //!< 任务视角类型，0c，1a，2b；视角0正常，1快速，1慢速，2不旋转
    private int m_accept_story; //!< 接受剧情
    private int m_process_story; //!< 进行剧情, 废弃
    private int m_finish_story; //!< 完成剧情
    private int m_done_story; //!< 提交剧情
    private int m_fail_state; //!< 任务是否会失败,0不会,1会
    /// <summary>
    /// c_reward picks one of the three reward columns by career: reward1 for Knight, reward2 for
    /// Runner and reward4 for Warrior. Each is read as an array of objects with id and num members.
    /// </summary>
    private LitJson.JsonData m_reward1; //!< 战士奖励
    private LitJson.JsonData m_reward2; //!< 游侠奖励
    private LitJson.JsonData m_reward4; //!< 强盾奖励
    private int m_gold; //!< 金币奖励
    private int m_exp; //!< 经验奖励
    private int m_cycle; //!< 任务是否有冷却时间
    private int m_cycle_num; //!< 一天可以做几次
    private int m_past_time; //!< 任务经过时间
    #endregion
    #region 缓存字段
    /// <summary>
    /// Both cache fields are public, and the getters rebuild only while a field is null. Assigning
    /// null discards the cached table, and assigning a dictionary makes that dictionary the
    /// returned result.
    /// </summary>
    public Dictionary<int, int> m_c_info; //!< 任务信息
    public Dictionary<uint, int> m_c_reward; //!< 金币，经验以及物品奖励
    #endregion

    //!< 编号
    public override uint id { get { return m_id; } }
    public int level_limit { get { return m_level_limit; } } //!< 接取等级限制
    public ETaskType type { get { return m_type; } } //!< 任务类型，0是引导，1是主线，2是支线，6是日常
    public int section { get { return m_section; } } //!< 段位
    public ETaskKinds kinds { get { return m_kinds; } } //!< 任务涉及类型，0普通，1通缉，2接送，3运镖，4送信，5日常
    public int accept_npc { get { return m_accept_npc; } } //!< 接取任务NPC编号
    public int done_npc { get { return m_done_npc; } } //!< 提交任务NPC编号
    public int scene { get { return m_scene; } } //!< 任务追踪所在场景ID
    public CYDATO.FVector3 pos { get { return m_pos; } } //!< 任务追踪所在位置前面是编号，后面是坐标
    public string title { get { return m_title; } } //!< 任务标题
    public string name { get { return m_name; } } //!< 任务名
    public string describe { get { return m_describe; } } //!< 描述内容
    public string progress_des { get { return m_progress_des; } } //!< 任务提交
    public JsonData info { get { return m_info; } } //!< 信息，从0开始存储
    public EStageDegree degree { get { return m_degree; } } //!< 任务视角类型，0c，1a，2b；视角0正常，1快速，1慢速，2不旋转
    public int accept_story { get { return m_accept_story; } } //!< 接受剧情
    public int process_story { get { return m_process_story; } } //!< 进行剧情
    public int finish_story { get { return m_finish_story; } } //!< 完成剧情
    public int done_story { get { return m_done_story; } } //!< 提交剧情
    public int fail_state { get { return m_fail_state; } } //!< 任务是否会失败,0不会,1会
    public JsonData reward1 { get { return m_reward1; } } //!< 战士奖励
    public JsonData reward2 { get { return m_reward2; } } //!< 游侠奖励
    public JsonData reward4 { get { return m_reward4; } } //!< 强盾奖励
    public int gold { get { return m_gold; } } //!< 金币奖励
    public int exp { get { return m_exp; } } //!< 经验奖励
    public int cycle { get { return m_cycle; } } //!< 任务是否有冷却时间
    public int cycle_num { get { return m_cycle_num; } } //!< 一天可以做几次
    public int past_time { get { return m_past_time; } } //!< 任务经过时间


    /// <summary>
    /// 更具字段赋值
    /// </summary>
    public override void SetField(string field, object obj)
    {
        // Nothing here resets the cached dictionaries, so a column set after c_info or c_reward
        // was first read does not reach them. Unmatched names are ignored.
        switch (field)
        {
            case "id": m_id = ECsvBase.ToUInt32(obj); break;
            case "level_limit": m_level_limit = ECsvBase.ToInt32(obj); break;
            case "type": m_type = ECsvBase.ToEnum<ETaskType>(obj); break;
            case "section": m_section = ECsvBase.ToInt32(obj); break;
            case "kinds": m_kinds = ECsvBase.ToEnum<ETaskKinds>(obj); break;
            case "accept_npc": m_accept_npc = ECsvBase.ToInt32(obj); break;
            case "done_npc": m_done_npc = ECsvBase.ToInt32(obj); break;
            case "scene": m_scene = ECsvBase.ToInt32(obj); break;
            case "pos": m_pos = ECsvBase.ToFVector3(obj); break;
            case "title": m_title = ECsvBase.ToString(obj); break;
            case "name": m_name = ECsvBase.ToString(obj); break;
            case "describe": m_describe = ECsvBase.ToString(obj); break;
            case "progress_des": m_progress_des = ECsvBase.ToString(obj); break;
            case "info": m_info = ECsvBase.ToJsonData(obj); break;
            case "degree": m_degree = ECsvBase.ToEnum<EStageDegree>(obj); break;
            case "accept_story": m_accept_story = ECsvBase.ToInt32(obj); break;
            case "process_story": m_process_story = ECsvBase.ToInt32(obj); break;
            case "finish_story": m_finish_story = ECsvBase.ToInt32(obj); break;
            case "done_story": m_done_story = ECsvBase.ToInt32(obj); break;
            case "fail_state": m_fail_state = ECsvBase.ToInt32(obj); break;
            case "reward1": m_reward1 = ECsvBase.ToJsonData(obj); break;
            case "reward2": m_reward2 = ECsvBase.ToJsonData(obj); break;
            case "reward4": m_reward4 = ECsvBase.ToJsonData(obj); break;
            case "gold": m_gold = ECsvBase.ToInt32(obj); break;
            case "exp": m_exp = ECsvBase.ToInt32(obj); break;
            case "cycle": m_cycle = ECsvBase.ToInt32(obj); break;
            case "cycle_num": m_cycle_num = ECsvBase.ToInt32(obj); break;
            case "past_time": m_past_time = ECsvBase.ToInt32(obj); break;
        }
    }

    public override ECsvData this[string key]
    {
        get
        {
            // type, kinds and degree are wrapped as their enum values, and info and the reward
            // columns as the JsonData objects themselves. Unknown keys return null.
            switch(key)
            {
                case "id": return new ECsvData(m_id);
                case "level_limit": return new ECsvData(m_level_limit);
                case "type": return new ECsvData(m_type);
                case "section": return new ECsvData(m_section);
                case "kinds": return new ECsvData(m_kinds);
                case "accept_npc": return new ECsvData(m_accept_npc);
                case "done_npc": return new ECsvData(m_done_npc);
                case "scene": return new ECsvData(m_scene);
                case "pos": return new ECsvData(m_pos);
                case "title": return new ECsvData(m_title);
                case "name": return new ECsvData(m_name);
                case "describe": return new ECsvData(m_describe);
                case "progress_des": return new ECsvData(m_progress_des);
                case "info": return new ECsvData(m_info);
                case "degree": return new ECsvData(m_degree);
                case "accept_story": return new ECsvData(m_accept_story);
                case "process_story": return new ECsvData(m_process_story);
                case "finish_story": return new ECsvData(m_finish_story);
                case "done_story": return new ECsvData(m_done_story);
                case "fail_state": return new ECsvData(m_fail_state);
                case "reward1": return new ECsvData(m_reward1);
                case "reward2": return new ECsvData(m_reward2);
                case "reward4": return new ECsvData(m_reward4);
                case "gold": return new ECsvData(m_gold);
                case "exp": return new ECsvData(m_exp);
                case "cycle": return new ECsvData(m_cycle);
                case "cycle_num": return new ECsvData(m_cycle_num);
                case "past_time": return new ECsvData(m_past_time);

                default: return null;
            }
        }
    }

    public Dictionary<int, int> c_info
    {
        get
        {
            // The first read creates and stores the dictionary, and every later read returns that
            // same instance.
            if (m_c_info == null)
            {
                m_c_info = new Dictionary<int, int>();
                // A null info column gives an empty dictionary instead of an exception.
                int count = info == null ? 0 : info.Count;
                for (int i = 0; i < count; ++i)
                {
                    // Each element maps its obj value to its num value, and a repeated obj keeps
                    // the last num. For example, [{obj:7,num:2},{obj:7,num:5}] gives {7:5}.
                    m_c_info[info[i]["obj"].ToInt32()] = info[i]["num"].ToInt32();
                }
            }
            return m_c_info;
        }
    }

    public Dictionary<uint, int> c_reward
    {
        get
        {
            // Built once. The career and the exp, gold and reward columns are read only now, so
            // later changes to any of them are not reflected until the cache field is set to null.
            if (m_c_reward == null)
            {
                m_c_reward = new Dictionary<uint, int>();
                // exp and gold are added under fixed keys only when positive, so a zero or
                // negative amount adds no entry.
                if (exp > 0) { m_c_reward[1300600001u] = exp;}
                if (gold > 0) { m_c_reward[1300600000u] = gold; }
                JsonData reward = null;
                // The career comes from eActor on the shared MRole instance.
                CareerType career = LSingleton<MRole>.Instance.eActor.career;
                switch (career)
                {
                    case CareerType.Knight: reward = m_reward1; break;
                    case CareerType.Runner: reward = m_reward2; break;
                    case CareerType.Warrior: reward = m_reward4; break;
                }
                // Careers other than the three matched ones leave reward null, so the result holds
                // only the exp and gold entries.
                if (reward != null)
                {
                    int size = reward.Count;
                    for (int i = 0; i < size; ++i)
                    {
                        // Reward entries are written after exp and gold, so an entry whose id
                        // equals one of the fixed keys replaces that amount, and a repeated id
                        // keeps the last num. For example, exp 100, gold 0 and a Knight with
                        // reward1 [{id:5,num:3}] give {1300600001:100, 5:3}.
                        m_c_reward[reward[i]["id"].ToUInt32()] = reward[i]["num"].ToInt32();
                    }
                }
            };
            return m_c_reward;
        }
    }
}
