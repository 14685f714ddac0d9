/*
 * Holds one actor's active buffs grouped by check set and buff id, the bonuses per attribute, and
 * the post-battle states per key. Clear despawns each buff's effects before emptying all three
 * tables, and IsUnctrlStateState reports the first listed control state present.
 */
using System.Collections.Generic;

public class EBuff {
    public class BuffInfo {
        public uint stackTimes = 1;
        public uint checkTimes = 0;
        public uint times = 0;
        public uint hurt = 0;
        public float time;
        public float checkTime;
        public AssetHandler[] fxs;
        public EActor eFrom;
        public ECsvBuffLv buff;

        /// <summary>
        /// checkTime starts equal to time and stackTimes starts at 1.
        /// </summary>
        public BuffInfo(float _time, ECsvBuffLv _buff, uint _hurt) {
            time = _time;
            checkTime = _time;
            buff = _buff;
            hurt = _hurt;
        }
    }
    //战斗内是增减
    public Dictionary<BuffCheckSet, Dictionary<uint, BuffInfo>> buffs = new Dictionary<BuffCheckSet, Dictionary<uint, BuffInfo>>();
    //每重新计算一次属性对应属性列表 作为评分计算的依据 加成有多个buf
    public Dictionary<CsvKey, Dictionary<uint, float>> bonus = new Dictionary<CsvKey, Dictionary<uint, float>>();

    //战斗结束后判定状态
    public Dictionary<CsvKey, List<uint>> state = new Dictionary<CsvKey, List<uint>>();

    //都是debuff
    //免疫控制buff列表
    public static CsvKey[] UnctrlState = { CsvKey.Stun, CsvKey.Taunt, CsvKey.Escape };

    public void Clear() {
        foreach (var i in buffs.Values) 
        {
            foreach(var j in i.Values) 
            {
                // Nulling fxs after despawn leaves the info holding no released handles.
                if(j.fxs!=null) {
                    AssetManager<FxManager>.Instance.ReqDespawnArray(j.fxs, 0f);
                    j.fxs = null;
                }
            }
        }

        buffs.Clear();
        bonus.Clear();
        state.Clear();        
    }

    public bool IsBuffState(CsvKey key) {
        return state.ContainsKey(key);
    }

    //是否在控制状态 buff状态
    public CsvKey IsUnctrlStateState() {
        // Checks in array order and returns the first match, so Stun wins over Taunt and Escape
        // when several are set; none comes back when no listed key is present.
        for (int i = 0; i < EBuff.UnctrlState.Length; i++) {
            var key = EBuff.UnctrlState[i];
            if (IsBuffState(key)) {
                return key;
            }
        }
        return CsvKey.none;
    }       
}
