/*
 * Handles the client side of the Pata feature. Register binds each server reply id to an On*
 * handler, and the To* methods send requests through CGateServer. Each handler deserializes a
 * protobuf reply, stores the data on the MPata singleton, and refreshes the matching UIPata page
 * only when the UI is open and showing that page. ToChallenge and OnChallenge share
 * _challengeLevelTmp, so the level that was sent is the one applied when the reply arrives. A
 * level-update message also runs a timed chain: an actor spawns beside the player, plays
 * animations, then fades out and is despawned.
 */
using System;
using UnityEngine;
using SoulProtocol;
using CYDATO;

public class CPata : LSingleton<CPata>
{
    public const uint PATA_SCENE = 4;

    public const int DEFAULT_CHALLENGE_COUNT = 3;

    /// <summary>
    /// 注册监听
    /// </summary>
    public void Register()
    {
        // Each reply id is bound to its handler here, so this has to run before the matching To*
        // requests are sent.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONCHALLENGE, OnChallenge);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONINFO, OnInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONUPDATE_LEVEL, OnUpdateLevel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONLEVELINFO, OnLevelInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONTARGETREWARDINFO, OnTargetRewardInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONRANKLIST, OnRankList);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONRANKREWARD_INFO, OnRankRewardInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_PATA_ONARRIVE_TIP, OnArriveTip);
    }

    /// <summary>
    /// 请求基本信息
    /// </summary>
    public void ToGetInfo()
    {
        // Sends no body; the reply is handled by OnInfo.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_PATA_GETINFO);
    }

    /// <summary>
    /// 请求基本信息回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnInfo(byte[] msg)
    {
        PataInfoRsp rsp = ProtobufNet.Deserialize<PataInfoRsp>(msg);
        LSingleton<MPata>.Instance.PassTime = (float)rsp.pass_time;
        LSingleton<MPata>.Instance.CurLevel = (int)rsp.cur_level;
        // A server level of 0 is shown as level 1, so the UI never displays a level 0.
        if (LSingleton<MPata>.Instance.CurLevel == 0)
            LSingleton<MPata>.Instance.CurLevel = 1;

        LSingleton<MPata>.Instance.MyRank = (int)rsp.rank;
        LSingleton<MPata>.Instance.YtdHightest = (int)rsp.ytd_hightest;
        // Any nonzero value counts as already collected.
        LSingleton<MPata>.Instance.YtdGot = rsp.ytd_got != 0;
        LSingleton<MPata>.Instance.DayHightest = (int)rsp.day_hightest;

        LSingleton<MPata>.Instance.MaxLevel = (int)rsp.max_level;
        // When the UI is closed the values only stay on MPata, and the next open reads them from
        // there.
        if (UISingleton<UIPata>.Instance.IsActive)
        {
            UISingleton<UIPata>.Instance.Refresh();
        }
    }

    /// <summary>
    /// Carries the requested level from ToChallenge to OnChallenge. A second ToChallenge before the
    /// reply overwrites it, so the later level is the one applied.
    /// </summary>
    private int _challengeLevelTmp = 0;

    /// <summary>
    /// 请求层级信息
    /// </summary>
    /// <param name="level"></param>
    public void ToGetLevelInfo(int level)
    {
        // UI input stays disabled until OnLevelInfo re-enables it.
        UISingleton<UIPata>.Instance.Enable(false);
        PataLevelMsg msg = new PataLevelMsg();
        msg.level = level;
        LSingleton<CGateServer>.Instance.RequestT<PataLevelMsg>(msg, SMsgDefine.MSG_PATA_GETLEVELINFO);
    }

    /// <summary>
    /// 请求层级信息回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnLevelInfo(byte[] msg)
    {
        UISingleton<UIPata>.Instance.Enable(true);
        PataLevelInfoMsg rsp = ProtobufNet.Deserialize<PataLevelInfoMsg>(msg);
        // A level of 0 or below is stored under key 1, so it replaces the entry for level 1.
        if (rsp.level <= 0)
            rsp.level = 1;

        // Replaces any cached LevelInfo for that level rather than merging into it.
        LSingleton<MPata>.Instance.Levels[rsp.level] = new MPata.LevelInfo(rsp);

        if (UISingleton<UIPata>.Instance.IsActive)
        {
            // Only the challenge page is redrawn immediately; other pages must read Levels from
            // MPata themselves.
            if (UISingleton<UIPata>.Instance.GetCurPage() == PATA_PAGE.CHALLENGE)
            {
                UIPata_challenge page = UISingleton<UIPata>.Instance.GetPage(PATA_PAGE.CHALLENGE) as UIPata_challenge;
                page.RefreshInfo(rsp.level);
            }
        }
    }

    /// <summary>
    /// 请求挑战
    /// </summary>
    /// <param name="level"></param>
    public void ToChallenge(int level)
    {
        // OnChallenge does not re-enable the UI here; its reply moves the player to another scene
        // instead.
        UISingleton<UIPata>.Instance.Enable(false);
        _challengeLevelTmp = level;
        PataLevelMsg msg = new PataLevelMsg();
        msg.level = level;
        LSingleton<CGateServer>.Instance.RequestT<PataLevelMsg>(msg, SMsgDefine.MSG_PATA_CHALLENGE);
    }

    /// <summary>
    /// 请求挑战回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnChallenge(byte[] msg)
    {
        // Both fields take the level stored by ToChallenge before the transfer to scene PATA_SCENE
        // (4).
        LSingleton<MPata>.Instance.ChallengeLevel = _challengeLevelTmp;
        LSingleton<MPata>.Instance.EnterLevel = _challengeLevelTmp;
        LSingleton<CScene>.Instance.TransferScene(PATA_SCENE);
    }

    /// <summary>
    /// 请求目标奖励信息
    /// </summary>
    public void ToGetTargetRewardInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_PATA_GETTARGETREWARDINFO);
    }

    /// <summary>
    /// 请求目标奖励信息回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnTargetRewardInfo(byte[] msg)
    {
        PataTargetRewardMsg rsp = ProtobufNet.Deserialize<PataTargetRewardMsg>(msg);
        // The whole list is replaced. The page receives it together with CurLevel, which OnInfo
        // keeps at 1 or above.
        LSingleton<MPata>.Instance.TargetRewards = rsp.levels;

        if (UISingleton<UIPata>.Instance.IsActive)
        {
            if (UISingleton<UIPata>.Instance.GetCurPage() == PATA_PAGE.TARGET_REWARD)
            {
                UIPata_targetreward page = UISingleton<UIPata>.Instance.GetPage(PATA_PAGE.TARGET_REWARD) as UIPata_targetreward;
                page.RefreshReward(LSingleton<MPata>.Instance.TargetRewards, LSingleton<MPata>.Instance.CurLevel);
            }
        }
    }

    /// <summary>
    /// 请求目标奖励
    /// </summary>
    /// <param name="level"></param>
    public void ToGetTargetReward(int level)
    {
        PataLevelMsg msg = new PataLevelMsg();
        msg.level = level;
        LSingleton<CGateServer>.Instance.RequestT<PataLevelMsg>(msg, SMsgDefine.MSG_PATA_GETTARGETREWARD);
    }

    /// <summary>
    /// 请求排行榜
    /// </summary>
    /// <param name="page"></param>
    public void ToGetRankList(int page)
    {
        PataReqPageRankMsg msg = new PataReqPageRankMsg();
        msg.page = page;
        LSingleton<CGateServer>.Instance.RequestT<PataReqPageRankMsg>(msg, SMsgDefine.MSG_PATA_GETRANKLIST);
    }

    /// <summary>
    /// 请求排行榜回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnRankList(byte[] msg)
    {
        // The rank list is not cached: if the rank page is not showing, the reply is dropped.
        PataRankListMsg rsp = ProtobufNet.Deserialize<PataRankListMsg>(msg);

        if (UISingleton<UIPata>.Instance.IsActive)
        {
            if (UISingleton<UIPata>.Instance.GetCurPage() == PATA_PAGE.RANK)
            {
                UIPata_rank page = UISingleton<UIPata>.Instance.GetPage(PATA_PAGE.RANK) as UIPata_rank;
                page.RefreshList(rsp.rank_list);
            }
        }
    }

    /// <summary>
    /// 外部不要用ToGetRankRewardInfo,如果没有奖励不会有返回
    /// </summary>
    public void ToGetRankRewardInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_PATA_GETRANKREWARD_INFO);
    }

    /// <summary>
    /// 排名奖励信息回复
    /// </summary>
    /// <param name="msg"></param>
    public void OnRankRewardInfo(byte[] msg)
    {
        PataRankRewardMsg rsp = ProtobufNet.Deserialize<PataRankRewardMsg>(msg);
        // Stored before the UI check, so RankRewardCsvId holds the latest reply even when no page
        // is open.
        LSingleton<MPata>.Instance.RankRewardCsvId = rsp.csv_id;

        if (UISingleton<UIPata>.Instance.IsActive)
        {
            if (UISingleton<UIPata>.Instance.GetCurPage() == PATA_PAGE.RANK_REWARD)
            {
                UIPata_rankreward page = UISingleton<UIPata>.Instance.GetPage(PATA_PAGE.RANK_REWARD) as UIPata_rankreward;
                page.RefreshReward(rsp.csv_id, rsp.is_got);
            }
        }
    }

    /// <summary>
    /// 领取排名奖励
    /// </summary>
    /// <param name="csvID"></param>
    public void ToGetRankReward(uint csvID)
    {
        PataRankRewardMsg msg = new PataRankRewardMsg();
        msg.csv_id = csvID;
        LSingleton<CGateServer>.Instance.RequestT<PataRankRewardMsg>(msg, SMsgDefine.MSG_PATA_GETRANKREWARD);
    }

    /// <summary>
    /// 请求领取昨日奖励
    /// </summary>
    public void ToGetYesterdayReward()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_PATA_GETYESTERDAYREWARD);
    }

    /// <summary>
    /// 显示主界面
    /// </summary>
    public void ToShowUI(int level = -1, CYDATO.FUIManage backUi = null, object backArg = null)
    {
        // The default of -1 is rendered by MakeLevelDesc as the "pata_6" string instead of a
        // number.
        LSingleton<MPata>.Instance.ChallengeLevel = level;
        UISingleton<UIPata>.Instance.CreateUI(backUi, backArg);
        // The info request is sent after CreateUI, so OnInfo can refresh the newly created UI when
        // it reports active.
        ToGetInfo();
    }

    public uint MakeZoneID(uint sceneID)
    {
        // Scene 4 gives zone 40001.
        return sceneID * 10000 + 1;
    }

    public static string MakeLevelDesc(int level) 
    {
        // Level 12 gives "12" followed by the "layer" string.
        return level == -1 ? LSingleton<MCsv>.Instance.Str("pata_6") : level.ToString() + LSingleton<MCsv>.Instance.Str("layer");
    }
    
    /// <summary>
    /// Only the Minutes and Seconds components are shown, and fractions are truncated. For example,
    /// 65.9 gives 1 min 5 sec, and 3725 (1 h 2 min 5 s) gives 2 min 5 sec.
    /// </summary>
    public static string ConvertTimeToString(double time)
    {
        if (time <= 0)
            return LSingleton<MCsv>.Instance.Str("not_pass");

        TimeSpan span = TimeSpan.FromSeconds(time);
        return span.Minutes + LSingleton<MCsv>.Instance.Str("min") + span.Seconds + LSingleton<MCsv>.Instance.Str("sec");
    }
    
    /// <summary>
    /// The actor currently spawned by ShowAthena, or null when none exists.
    /// </summary>
    private EActor mAthena;
    private float tAthenaShow = 0f;

    /// <summary>
    /// 收到协议更新目标层消息
    /// </summary>
    /// <param name="msg"></param>
    public void OnUpdateLevel(byte[] msg)
    {
        PataLevelMsg lvMsg = ProtobufNet.Deserialize<PataLevelMsg>(msg);
        LSingleton<MPata>.Instance.ChallengeLevel = lvMsg.level;
        ShowAthena();
    }

    public void ShowAthena()
    {
        // The previous actor is despawned first, so only one exists at a time. Its pending fade
        // stops through the identity check in UpdateAthenaAlpha.
        if (mAthena != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mAthena);
            mAthena = null;
        }

        // The start point is 3 units along x and z from the role, at height 10.
        mAthena = new EActor(7049, false);
        mAthena.curPos = LSingleton<MRole>.Instance.eRole.xform.localPosition;
        mAthena.curPos.y = 10f;
        mAthena.curPos.z += 3f; ;
        mAthena.curPos.x += 3f;

        AssetManager<ActorManager>.Instance.ReqSpawn(mAthena, ActorCallBack);
    }

    void ActorCallBack(EActor eActor, System.Object param)
    {
        // Runs once the spawn completes. The position is set again here on the transform, then the
        // actor is tweened down to the role's height over 1 second.
        eActor.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        eActor.ctrl.Init(eActor, true);

        Vector3 sPos = LSingleton<MRole>.Instance.eRole.xform.localPosition;
        sPos.y = 10f;
        sPos.z += 3f;
        sPos.x += 3f;
        eActor.xform.localPosition = sPos;
        eActor.xform.localRotation = Quaternion.Euler(0, 200, 0);
        eActor.xform.localScale *= 1.5f;
        // Keeps the offset x and z but drops to the role's y, so the tween moves the actor
        // straight down.
        sPos.y = LSingleton<MRole>.Instance.eRole.xform.localPosition.y;
        iTween.MoveTo(eActor.xform.gameObject, sPos, 1);

        // The 1-second delay matches the tween duration, so the animation starts after landing.
        iTimer.Delay(1, OnTimeToPlayHelf);
    }

    private void OnTimeToPlayHelf(object arg)
    {
        // Plays three clips in order and calls AnimCallBack when they finish. Effect 1412 is
        // spawned on the role and also on the partner if one exists.
        mAthena.ctrl.PlayForce(new string[] { "Skill.ShieldA", "Skill.ShieldB", "Skill.ShieldC" }, AnimCallBack);
        AssetManager<FxManager>.Instance.ReqEasySpawn(1412, LSingleton<MRole>.Instance.eRole.xform);
        EActor partner = LSingleton<MScene>.Instance.GetPartner(LSingleton<MRole>.Instance.eRole.id);
        if (partner != null)
            AssetManager<FxManager>.Instance.ReqEasySpawn(1412, partner.xform);
    }

    private void AnimCallBack(bool isCut)
    {
        // The shader is swapped and emission set to 0 before the fade starts from alpha 1.
        LUtil.ChangeTransformShader(mAthena.xform, Shader.Find("DrasaLia/Role/NormalShade"));

        LUtil.SetTransformMaterialParamF(mAthena.xform, "_EmissionLM", 0);
        UpdateAthenaAlpha(new object[] { mAthena, 1f });
    }

    private void UpdateAthenaAlpha(System.Object arg)
    {
        object[] args = (object[])arg;
        EActor actor = (EActor)args[0];
        // A chain started for an actor that ShowAthena has since replaced or cleared stops here.
        if (actor != mAthena)
            return;
        float newA = (float)args[1];
        // Each step lowers alpha by 0.1 every 0.1 s, so the fade lasts about a second before the
        // despawn.
        newA -= 0.1f;
        if (newA <= 0.0f)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mAthena);
            mAthena = null;
        }
        else
        {
            // Maps alpha to the "_A" parameter: 0.9 gives 0.8, 0.5 gives 0, and 0.1 gives -0.8.
            LUtil.SetTransformMaterialParamF(mAthena.xform, "_A", newA / 0.5f - 1f);
            iTimer.Delay(0.1f, UpdateAthenaAlpha, new object[] { actor, newA });
        }
    }

    /// <summary>
    /// 收到推到高层提示
    /// </summary>
    /// <param name="msg"></param>
    public void OnArriveTip(byte[] msg)
    {
        PataLevelMsg lvMsg = ProtobufNet.Deserialize<PataLevelMsg>(msg);
        // Shows scene label 623 with the reached level as its only argument.
        LSingleton<UISceneLabel>.Instance.ShowByIntId(623, new string[]{lvMsg.level.ToString()});
    }
}
