/*
 * Copies actor data into EActor from two sources. Server messages reach UpdateAvatar and Update,
 * which treat a negative field as "leave unchanged" and cast anything else to uint. CSV config
 * records are read by the CsvToEActor methods, which overwrite attributes, appearance, skills and
 * sounds. CsvToEActorAttr should run first, because CsvToEActorAttack picks the roll skill from
 * the career it sets, and CsvToEActorAvatar logs the actorId it sets. The skill methods share the
 * eSkill.active and eSkill.cd dictionaries, keyed by skill id, so a later call replaces earlier
 * entries with the same id.
 */
using System.Collections.Generic;

//角色更新表现类
public class CActor : LSingleton<CActor>
{
    //协议初始化
    public void UpdateAvatar(EActor eActor, SoulProtocol.PAvatar pAvatar)
    {
        // A null message leaves the actor untouched.
        if (null == pAvatar)
        {
            return;
        }
        EAvatar eAvatar = eActor.avatar;
        // A negative value means the field was not sent. With head = -1 the current id stays; with
        // head = 0 the id becomes 0.
        if (pAvatar.head >= 0)
        {
            eAvatar.Head.id = (uint)pAvatar.head;
        }
        if (pAvatar.body >= 0)
        {
            eAvatar.Body.id = (uint)pAvatar.body;
        }
        if (pAvatar.body_level >= 0)
        {
            eAvatar.Body.level = (uint)pAvatar.body_level;
        }
        if (pAvatar.body_advance >= 0)
        {
            eAvatar.Body.advance = (uint)pAvatar.body_advance;
        }
        if (pAvatar.right_hand >= 0)
        {
            eAvatar.RWeapon.id = (uint)pAvatar.right_hand;
        }
        if (pAvatar.right_hand_level >= 0)
        {
            // The right hand's level goes to both weapons. The left hand gets only its own id from
            // the message.
            eAvatar.RWeapon.level = (uint)pAvatar.right_hand_level;
            eAvatar.LWeapon.level = (uint)pAvatar.right_hand_level;
        }
        if (pAvatar.right_hand_advance >= 0)
        {
            // Advance works like level: the right-hand value is copied to both weapons.
            eAvatar.RWeapon.advance = (uint)pAvatar.right_hand_advance;
            eAvatar.LWeapon.advance = (uint)pAvatar.right_hand_advance;
        }
        if (pAvatar.left_hand >= 0)
        {
            eAvatar.LWeapon.id = (uint)pAvatar.left_hand;
        }
        if (pAvatar.pendant >= 0)
        {
            eAvatar.Pendant.id = (uint)pAvatar.pendant;
        }
        // Mount has three cases: a positive id loads the mount model from CSV, 0 clears the mount,
        // and a negative value leaves it as it is.
        if (pAvatar.mount >= 0)
        {
            if (pAvatar.mount > 0)
            {
                ECsvActorAvatar csvAvatar = MCsv.Instance.Get<ECsvActorAvatar>((uint)pAvatar.mount);
                if (null == csvAvatar)
                {
                    LUtil.LogError("CsvToEActorAvatar error , avatar id = " + pAvatar.mount);
                    // Mount is handled last, so this early return only leaves the mount unchanged;
                    // the fields above have already been applied.
                    return;
                }
                EAvatar mountAvatar = eActor.mount;
                mountAvatar.Main.id = csvAvatar.model;
                mountAvatar.Body.id = csvAvatar.body;
            }
            else
            {
                EAvatar mountAvatar = eActor.mount;
                mountAvatar.Main.id = 0;
                mountAvatar.Body.id = 0;
            }
            
        }
    }

    //协议更新
    public void Update(EActor eActor,SoulProtocol.PActorAttr info)
    {
        // A null actor is ignored.
        if (null == eActor)
        {
            return;
        }
        // Each field follows the same rule: a negative value means no change, and 0 or more
        // overwrites the stored value.
        if (info.exp >= 0) eActor.exp = (uint)info.exp;
        if (info.hpmax >= 0) eActor.BaseAttr.hpmax = (uint)info.hpmax;
        if (info.mpmax >= 0) eActor.BaseAttr.mpmax = (uint)info.mpmax;
        if (info.spmax >= 0) eActor.BaseAttr.spmax = (uint)info.spmax;
        if (info.patk >= 0) eActor.BaseAttr.patk = (uint)info.patk;
        if (info.pdef >= 0) eActor.BaseAttr.pdef = (uint)info.pdef;
        if (info.matk >= 0) eActor.BaseAttr.matk = (uint)info.matk;
        if (info.mdef >= 0) eActor.BaseAttr.mdef = (uint)info.mdef;
        if (info.weakatk >= 0) eActor.BaseAttr.weakatk = (uint)info.weakatk;
        if (info.weakdef >= 0) eActor.BaseAttr.weakdef = (uint)info.weakdef;
        if (info.natureatk >= 0) eActor.BaseAttr.natureatk = (uint)info.natureatk;
        if (info.naturedef >= 0) eActor.BaseAttr.naturedef = (uint)info.naturedef;
        if (info.holyatk >= 0) eActor.BaseAttr.holyatk = (uint)info.holyatk;
        if (info.holydef >= 0) eActor.BaseAttr.holydef = (uint)info.holydef;
        if (info.darkatk >= 0) eActor.BaseAttr.darkatk = (uint)info.darkatk;
        if (info.darkdef >= 0) eActor.BaseAttr.darkdef = (uint)info.darkdef;
        if (info.crit >= 0) eActor.BaseAttr.crit = (uint)info.crit;
        if (info.parry >= 0) eActor.BaseAttr.parry = (uint)info.parry;
        if (info.hit >= 0) eActor.BaseAttr.hit = (uint)info.hit;
        if (info.dodge >= 0) eActor.BaseAttr.dodge = (uint)info.dodge;
        if (info.level >= 0) eActor.level = (uint)info.level;
        if (info.speed >= 0) eActor.BaseAttr.speed = (uint)info.speed;
        if (info.hp >= 0) eActor.BaseAttr.hp = (uint)info.hp;
        if (info.mp >= 0) eActor.BaseAttr.mp = (uint)info.mp;
        if (info.sp >= 0) eActor.BaseAttr.sp = (uint)info.sp;

        // The main UI is refreshed only when the updated actor is the player's own role.
        if (MRole.Instance.IsRole(eActor.id))
        {
            CYDATO.MainSingleton<UIMain>.Instance.Refresh();
        }
    }

    //csv到EActor
    public void CsvToEActorAttr(EActor eActor, ECsvActor actor)
    {
        eActor.actorId = actor.id;
        eActor.title = actor.title;
        eActor.rank = actor.rank;
        eActor.career = actor.job;
        eActor.level = actor.level;
        eActor.aiId = actor.aiId;
        // Max and current values are given the same CSV value, so the actor starts with full HP,
        // MP and SP.
        eActor.BaseAttr.hpmax = eActor.BaseAttr.hp = actor.hp;
        eActor.BaseAttr.mpmax = eActor.BaseAttr.mp = actor.mp;
        eActor.BaseAttr.spmax = eActor.BaseAttr.sp = actor.sp;
        eActor.BaseAttr.patk = actor.patk;
        eActor.BaseAttr.pdef = actor.pdef;
        eActor.BaseAttr.matk = actor.matk;
        eActor.BaseAttr.mdef = actor.mdef;
        eActor.BaseAttr.crit = actor.crit;
        eActor.BaseAttr.parry = actor.parry;
        eActor.BaseAttr.weakatk = actor.weakatk;
        eActor.BaseAttr.weakdef = actor.weakdef;
        eActor.BaseAttr.natureatk = actor.natureatk;
        eActor.BaseAttr.naturedef = actor.naturedef;
        eActor.BaseAttr.holyatk = actor.holyatk;
        eActor.BaseAttr.holydef = actor.holydef;
        eActor.BaseAttr.darkatk = actor.darkatk;
        eActor.BaseAttr.darkdef = actor.darkdef;
        eActor.BaseAttr.dodge = actor.dodge;
        eActor.BaseAttr.hit = actor.hit;
        eActor.BaseAttr.speed = actor.speed;

        //PVE场景中的boss需要播掉血动画 
        if (eActor.rank == ActorRank.Boss && LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
        {
            eActor.needCut = true;
        }
    }

    //csv到EActor
    public void CsvToEActorAvatar(EActor eActor, ECsvActor actor)
    {
        ECsvActorAvatar csvAvatar = MCsv.Instance.Get<ECsvActorAvatar>(actor.avatar);
        if (null == csvAvatar)
        {
            // When the avatar config is missing, the error is logged and the actor's appearance
            // stays unchanged.
            LUtil.LogError("CsvToEActorAvatar error , avatar id = " + actor.avatar + " actor id:" + eActor.actorId);
            return;
        }
        eActor.avatar.size = csvAvatar.size;
        eActor.avatar.scale = csvAvatar.scale;
        eActor.avatar.uiScale = csvAvatar.uiScale;
        eActor.avatar.height = csvAvatar.height;
        // The collision radius comes from the config's width column.
        eActor.avatar.radius = csvAvatar.width;

        eActor.avatar.Main.id = csvAvatar.model;
        eActor.avatar.Head.id = csvAvatar.head;
        eActor.avatar.Body.id = csvAvatar.body;
        eActor.avatar.RWeapon.id = csvAvatar.right;
        eActor.avatar.LWeapon.id = csvAvatar.left;
        eActor.avatar.Pendant.id = csvAvatar.pendent;
    }

    //csv到EActor
    public void CsvToEActorAttack(EActor eActor, ECsvActor actor)
    {
        //普通攻击
        if (null != actor.attack)
        {
            // The normal-attack array is sized to the CSV attack list, and its order is kept. Each
            // attack gets its own active map with itself at level 1, plus CD info built from its
            // level-1 skill-level id.
            eActor.eSkill.normal = new uint[actor.attack.Length];
            for (int i = 0; i < actor.attack.Length; i++)
            {
                uint skillId = actor.attack[i];
                eActor.eSkill.normal[i] = skillId;
                eActor.eSkill.active[skillId] = new Dictionary<uint, uint>();
                eActor.eSkill.cd[skillId] = new ESkill.CDInfo(MCsv.Instance.GetSkillLvId(skillId, 1));
                eActor.eSkill.active[skillId][skillId] = 1;
            }
        }

        //翻滚技能
        uint rollId = 0;
        // The roll skill depends on career, which CsvToEActorAttr must already have set. Other
        // careers keep rollId 0 and get no roll skill.
        switch (eActor.career)
        {
            case CareerType.Warrior:
                rollId = 3105;
                break;
            case CareerType.Runner:
                rollId = 2105;
                break;
            case CareerType.Knight:
                rollId = 1105;
                break;
        }
        // The roll skill is registered like a normal attack: at level 1, with its own CD entry.
        if (rollId != 0)
        {
            eActor.eSkill.roll = rollId;
            eActor.eSkill.active[rollId] = new Dictionary<uint, uint>();
            eActor.eSkill.cd[rollId] = new ESkill.CDInfo(MCsv.Instance.GetSkillLvId(rollId, 1));
            eActor.eSkill.active[rollId][rollId] = 1;
        }
    }

    //csv到EActor
    public void CsvToEActorSkill(EActor eActor, ECsvActor actor)
    {
        // A record with no skills leaves eSkill.equipActive as it was.
        if (null != actor.skill)
        {
            ECsvSkill csvSkill;
            uint idx = 0;
            // equipActive is rebuilt with slots 0, 1, 2 and so on, in the order actor.skill
            // enumerates, which maps slot index to skill id.
            eActor.eSkill.equipActive = new Dictionary<uint, uint>();
            foreach (var kvp in actor.skill)
            {
                eActor.eSkill.active[kvp.Key] = new Dictionary<uint, uint>();
                // kvp.Value is the skill's level. It is used both to find the level-specific CD
                // data and as the level stored in the active map.
                eActor.eSkill.cd[kvp.Key] = new ESkill.CDInfo(MCsv.Instance.GetSkillLvId(kvp.Key, kvp.Value));
                eActor.eSkill.active[kvp.Key][kvp.Key] = kvp.Value;
                eActor.eSkill.equipActive[idx] = kvp.Key;
                csvSkill = MCsv.Instance.Get<ECsvSkill>(kvp.Key);
                // Every nonzero stage id is stored under its parent skill at the parent's level.
                // Zero entries are skipped. Example: skill 500 at level 3 with stageIds {501, 0,
                // 502} gives active[500] = {500:3, 501:3, 502:3}.
                foreach (uint id in csvSkill.stageIds)
                {
                    if(id == 0)
                    {
                        continue;
                    }
                    eActor.eSkill.active[kvp.Key][id] = kvp.Value;
                }
                idx++;
            }
        }
    }

    //初始化战斗声效配置
    public void CsvToEActorSound(EActor eActor, ECsvActor actor)
    {
        // The hit and death voice settings are copied from the CSV record as they are.
        eActor.hitcv = actor.hitCv;
        eActor.diecv = actor.dieCv;
    }
}
