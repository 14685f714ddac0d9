/*
 * Holds the stage-select data the server sends. OnNetBack replaces stageInfoDic with StageInfo
 * entries and refreshes the selection UI. GetStageInfo fills gaps with closed placeholders,
 * CheckStageOpen combines a stage's state with the player's level, and CurrentStageDropList builds
 * and caches the drop list of the stage selected through CurrentStageId. Stage ids encode both the
 * scene and the difficulty, and a PlayerPrefs counter scoped to server and role is kept alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;

// 副本关卡选关界面
public class MBattleChoose : LSingleton<MBattleChoose>
{
    public class StageInfo
    {
        public uint id;
        public int[] target;
        public ELevelState state;
        public int count;
        public int maxCount;
        public int lvlLimit;
        public int buyEliteCount;
        public int buyEliteCountMax;
        /// <summary>
        /// A null target list becomes an empty array. lvlLimit comes from the instance table and
        /// stays 0 when the stage has no row there.
        /// </summary>
        public StageInfo(uint _id, List<int> _target, ELevelState _state, int _count, int _maxCount, int _buyEliteCount = 0, int _buyEliteCountMax = 0)
        {
            id = _id;
            if (_target != null)
            {
                target = _target.ToArray();
            }
            else
            {
                target = new int[] { };
            }
            state = _state;
            count = _count;
            maxCount = _maxCount;
            buyEliteCount = _buyEliteCount;
            buyEliteCountMax = _buyEliteCountMax;

            ECsvInstance ecsv = LSingleton<MCsv>.Instance.Get<ECsvInstance>(id);
            if (ecsv != null)
            {
                lvlLimit = ecsv.lvl_limit;
            }
        }
    }
    #region
    // from net
    public Dictionary<uint, StageInfo> stageInfoDic = new Dictionary<uint, StageInfo>();
    /// <summary>
    /// Drop lists per stage id, built on demand and emptied by Clear.
    /// </summary>
    private Dictionary<uint, Dictionary<uint, int>> stageDropListMap = new Dictionary<uint, Dictionary<uint, int>>();
    public int practiseNum = 0;
    public int practiseMax = 0;

    // Local
    private uint currentStageId = 0;
    private bool isNetBack = false;

    // NPC ID
    public static uint NPC_ID = 100001;

    #endregion
    public void Clear()
    {
        stageInfoDic.Clear();
        stageDropListMap.Clear();
    }

    public uint CurrentStageId
    {
        get { return currentStageId; }
        set
        {
            currentStageId = value;
        }
    }


    #region Net BACK
    // PVE, GVE
    public void OnNetBack(uint id, IList<PStageInfo> infoList, int num, int max)
    {
        // The dictionary is cleared first, so stages missing from this message are forgotten,
        // including placeholders created by GetStageInfo.
        stageInfoDic.Clear();
        foreach (PStageInfo info in infoList)
        {
            StageInfo stageInfo = new StageInfo(info.id, info.target, (ELevelState)info.state, info.count, info.max_count, info.buy_elite, info.buy_elite_max);
            stageInfoDic[stageInfo.id] = stageInfo;
        }

        practiseNum = num;
        practiseMax = max;

        isNetBack = true;

        CYDATO.UISingleton<UIBattleChoose>.Instance.Refresh();
    }

    #endregion
    #region public methods
    public bool IsNetBack
    {
        get
        {
            return isNetBack;
        }
        set
        {
            isNetBack = value;
        }
    }
    // 当前choose 关卡掉落列表
    public Dictionary<uint, int> CurrentStageDropList()
    {
        // Every value is 1, so the dictionary works as a set of item ids. The table's list is
        // chosen by career: Knight uses drop_list1, Runner drop_list2 and Warrior drop_list4; any
        // other career gets an empty list.
        Dictionary<uint, int> stageDropList;
        if(stageDropListMap.TryGetValue(CurrentStageId, out stageDropList))
        {
            return stageDropList;
        }

        stageDropList = new Dictionary<uint, int>();
        ECsvInstance ecsv = LSingleton<MCsv>.Instance.Get<ECsvInstance>(CurrentStageId);
        if (ecsv != null)
        {
            uint[] des = null;
			 switch (MRole.Instance.eActor.career)
			{
				case CareerType.Knight:
						des = ecsv.drop_list1;
						break;
				case CareerType.Runner:
						des = ecsv.drop_list2;
						break;
				case CareerType.Warrior:
						des = ecsv.drop_list4;
						break;
			}
            
            if (des != null)
            {
                for (int i = 0; i < des.Length; ++i)
                {
                    uint index = des[i];
                    stageDropList[index] = 1;
                }
            }
            // Only stages with a table row are cached. A missing row returns a fresh empty
            // dictionary on each call.
            stageDropListMap[CurrentStageId] = stageDropList;
        }
        return stageDropList;
    }


    /// <summary>
    /// Unknown ids get a Close placeholder, which is stored, so later calls return that same object
    /// until OnNetBack replaces it.
    /// </summary>
    public StageInfo GetStageInfo(uint stageId)
    {
        if (stageInfoDic.ContainsKey(stageId))
        {
            return stageInfoDic[stageId];
        }
        else
        {
            StageInfo info = new StageInfo(stageId, null, ELevelState.Close, 0, 0, 0, 0);
            stageInfoDic[stageId] = info;
            return info;
        }
    }

    public uint StageByScene(uint sceneId, EStageDegree degree)
    {
        // None is treated as Common.
        if (degree == EStageDegree.None) degree = EStageDegree.Common;
        Dictionary<EStageDegree, uint> degree2StageDict = LSingleton<MCsv>.Instance.GetSceneInstance(sceneId);
        if (degree2StageDict == null)
        {
            LUtil.LogError("StageByScene fail!!!! " + sceneId);
            return 0;
        }
        uint result = 0;
        // A missing difficulty is logged, and 0 is returned.
        if (!degree2StageDict.TryGetValue(degree, out result))
        {
            LUtil.LogError("StageByScene fail!!!! " + sceneId + "  " + degree);
        }
        return result;
    }

    /// <summary>
    /// The last decimal digit of a stage id is its difficulty. Example: stage 10023 gives degree 3
    /// here and scene 1002 in SceneByStage.
    /// </summary>
    public EStageDegree StageDegreeByStage(uint stageId)
    {
        return (EStageDegree)(stageId % 10);
    }

    // 这个方法已经失效， 多难度需要stage
    public Dictionary<EStageDegree, uint> StageByScene(uint sceneId)
    {
        Dictionary<EStageDegree, uint> degree2StageDict = LSingleton<MCsv>.Instance.GetSceneInstance(sceneId);
        if (degree2StageDict == null)
        {
            LUtil.LogError("StageByScene fail!!!! " + sceneId);
        }
        return degree2StageDict;
    }

    public uint SceneByStage(uint stageId)
    {
        return stageId / 10;
    }

    public string NpcTitle()
    {
        ECsvNpc ecsv = LSingleton<MCsv>.Instance.Get<ECsvNpc>(NPC_ID);
        if (ecsv == null)
        {
            LUtil.LogError(" csv npc id: " + NPC_ID + " is null ");
            // A missing NPC row is logged and gives an empty title.
            return "";
        }
        return ecsv.name;
    }


    //判断关卡是否开启
    public bool CheckStageOpen(uint tmpStageId)
    {
        // Writes its result back into the stored StageInfo. Example: with lvlLimit 20 and player
        // level 15, an open stage is marked LvlLimit and false is returned; at level 20 the same
        // call sets it back to Open and returns true. A Close stage stays false whatever the
        // level.
        StageInfo stageInfo = GetStageInfo(tmpStageId);
        if (stageInfo.state != ELevelState.Close)
        {
            if (stageInfo.lvlLimit > LSingleton<MRole>.Instance.eActor.level)
            {
                stageInfo.state = ELevelState.LvlLimit;
                return false;
            }
            if (stageInfo.state == ELevelState.LvlLimit) stageInfo.state = ELevelState.Open;
            return true;
        }
        return false;
    }
    //获取通知后台玩家玩本次数
    public int GetToFailTipsCount(string key)
    {
        // The PlayerPrefs key is key followed by the current server id and role id, each left out
        // when unknown. SetToFailTipsCount builds the key the same way, so both must see the same
        // server and role to share a value. A missing key returns 0.
        string result = key;
        EServerInfo ei = MCenterServer.Instance.GetCurServerInfo();
        if (ei != null)
        {
            result += ei.id.ToString();
        }
        if (MRole.Instance.eRole != null)
        {
            result += MRole.Instance.eRole.id.ToString();
        }
        if (PlayerPrefs.HasKey(result))
        {
            return PlayerPrefs.GetInt(result);
        }
        return 0;
    }

    public void SetToFailTipsCount(string key, int count)
    {
        string result = key;
        EServerInfo ei = MCenterServer.Instance.GetCurServerInfo();
        if (ei != null)
        {
            result += ei.id.ToString();
        }
        if (MRole.Instance.eRole != null)
        {
            result += MRole.Instance.eRole.id.ToString();
        }
        PlayerPrefs.SetInt(result, count);
    }
    #endregion
}
