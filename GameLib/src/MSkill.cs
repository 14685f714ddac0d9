/*
 * Holds the local player's skill state: equip slots, cooldowns and rune ids. GetSetSkill reads
 * slots from the role's actor instead.
 */
using System.Collections.Generic;

public class MSkill : LSingleton<MSkill>
{
    //key = index value = skill
    public Dictionary<int, int> equipActive = new Dictionary<int, int>();
    //技能冷却时间
    public Dictionary<int, float> cd = new Dictionary<int, float>();
    public int roll;
    public int power;
    public List<int> active;
    public Dictionary<int, CDInfo> id2cd;
    public List<int> Runes = new List<int>();
    public bool IsUISkillCanPress = true;      //false就是UI界面打开，不触发技能

    public uint GetSetSkill(int index)
    {
        uint skillId = 0;
        // UI index 0 reads slot 1; an empty slot leaves skillId at 0.
        LSingleton<MRole>.Instance.eActor.eSkill.equipActive.TryGetValue((uint)(index + 1), out skillId);

        return skillId;
    }

    public struct CDInfo
    {
        public int cdType;
        public float cdMax;
        public CDInfo(int _cdType, float _cdMax)
        {
            this.cdType = _cdType;
            this.cdMax = _cdMax;
        }
    }
}
