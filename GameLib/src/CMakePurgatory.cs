/*
 * Checks whether a purgatory dungeon may be entered, and exchanges init, enter and state messages
 * with the gate server. Register must run first so that the dispatcher routes the two replies to
 * OnInit and OnState. IsCanEnterScene reads the player's progress from MMakePurgatory and the
 * current battle level from MBattle. It returns a localized refusal, or an empty string when
 * nothing blocks entry. OnInit stores the reply in MMakePurgatory before the window is refreshed,
 * so the window draws from the updated data.
 */
using ProtoBuf;
using SoulProtocol;

public class CMakePurgatory : LSingleton<CMakePurgatory>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PPurgatoryOnInit, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PPurgatoryOnState, OnState);
    }

    /// <summary>
    /// 当前是否可以进入此副本
    /// </summary>
    /// <param name="csvId">副本Id</param>
    public string IsCanEnterScene(uint csvId)
    {
        // Stays empty unless a check below fails, so an empty result means entry is allowed. Every
        // refusal uses the same text key with a different argument.
        string retMsg = "";
        ECsvPurgatory csv = null;

        // ---------------------------------------------------------------------------
        // 副本进入
        // ---------------------------------------------------------------------------

        //炼狱表的等级检测
        if (csvId != 1 && LSingleton<MMakePurgatory>.Instance.CurCsvId < (csvId - 1))
        {
            // Any entry after the first needs the previous one cleared. For csvId 5 and CurCsvId
            // 3, 3 < 4 blocks entry, and the message names row 4 by its title followed by its
            // limit_lv.
            string prev = "";
            if (LSingleton<MCsv>.Instance.TryGetValue(csvId - 1, out csv)) prev = csv.title + csv.limit_lv;

            retMsg = LSingleton<MCsv>.Instance.Str("Purgatoty_error_2", prev);
        }
        //场景限制的检测
        else if (LSingleton<MCsv>.Instance.TryGetValue(csvId, out csv))
        {
            //炼狱表里的限制地图是黄金城的话
            if (csv.limit_scene == 2012)
            {
                //关卡在1008和2000 之间
                if (LSingleton<MBattle>.Instance.CurLevel / 10 <= 1008
                    || (LSingleton<MBattle>.Instance.CurLevel / 10 > 2000
                        && LSingleton<MBattle>.Instance.CurLevel / 10 < csv.limit_scene))
                {
                    // With limit_scene 2012, a level is refused when its scene part (CurLevel /
                    // 10) is at most 1008, or lies from 2001 to 2011. So 10085 gives 1008 and is
                    // refused, 15000 gives 1500 and passes, and 20110 gives 2011 and is refused.
                    string mapName = "";
                    ECsvScene sceneCsv = null;
                    // The scene name stays empty when limit_scene has no scene row, and the
                    // refusal is still returned.
                    if (LSingleton<MCsv>.Instance.TryGetValue((uint)csv.limit_scene, out sceneCsv)) mapName = sceneCsv.name;

                    retMsg = LSingleton<MCsv>.Instance.Str("Purgatoty_error_2", mapName);
                }
            }
            else
            {
                // For any other limit, CurLevel is split into scene = CurLevel / 10 and stage =
                // CurLevel % 10. A scene below limit_scene is refused and a scene above it passes.
                if (LSingleton<MBattle>.Instance.CurLevel / 10 < csv.limit_scene)
                {
                    string mapName = "";
                    ECsvScene sceneCsv = null;
                    if (LSingleton<MCsv>.Instance.TryGetValue((uint)csv.limit_scene, out sceneCsv)) mapName = sceneCsv.name;

                    retMsg = LSingleton<MCsv>.Instance.Str("Purgatoty_error_2", mapName);
                }
                else if (LSingleton<MBattle>.Instance.CurLevel / 10 == csv.limit_scene)             //到了当前战胜的副本，可以进入
                {
                    // On the limit scene itself, a nonzero stage passes. Stage 0 (for example
                    // CurLevel 30010 against limit 3001) passes only when LevelState is 2;
                    // otherwise entry is refused.
                    if (LSingleton<MBattle>.Instance.CurLevel % 10 == 0                             //如果是0关
                        && LSingleton<MBattle>.Instance.LevelState == 2)                            //胜利了就不拦截
                    { }
                    else if (LSingleton<MBattle>.Instance.CurLevel % 10 != 0) { }                   //大于0关，直接能打
                    else
                    {
                        string mapName = "";
                        ECsvScene sceneCsv = null;
                        if (LSingleton<MCsv>.Instance.TryGetValue((uint)csv.limit_scene, out sceneCsv)) mapName = sceneCsv.name;

                        retMsg = LSingleton<MCsv>.Instance.Str("Purgatoty_error_2", mapName);
                    }
                }
            }
        }

        // A csvId with no table row skips the scene checks, so only the order check above can
        // refuse it.
        return retMsg;
    }

    #region deliver message

    public void ReqInit()
    {
        PPurgatoryReqInit req = new PPurgatoryReqInit();
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PPurgatoryInit);

        // The window is created and its events are hooked right after the request is sent, without
        // waiting for the reply.
        CYDATO.MainSingleton<UIPurgatory>.Instance.CreateUI();
        CYDATO.MainSingleton<UIPurgatory>.Instance.MakeEvent();
    }

    public void PPurgatoryReqEnter(uint csvId)
    {
        PPurgatoryReqEnter req = new PPurgatoryReqEnter();
        req.id = csvId;
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PPurgatoryEnter);
    }

    #endregion

    #region response

    public void OnInit(byte[] msg)
    {
        PPurgatoryOnInit init = ProtobufNet.Deserialize<PPurgatoryOnInit>(msg);
        // Progress is stored before the refresh so that RefreshBuilding reads the new haveCount
        // and curId. The refresh is skipped when the window is not active.
        LSingleton<MMakePurgatory>.Instance.OnInit(init.haveCount, init.curId);
        if (CYDATO.MainSingleton<UIPurgatory>.Instance.IsActive)
        {
            CYDATO.MainSingleton<UIPurgatory>.Instance.RefreshBuilding();
        }
    }

    public void OnState(byte[] msg)
    {
        PPurgatoryOnState state = ProtobufNet.Deserialize<PPurgatoryOnState>(msg);
        // Only two states produce a message; any other state value is ignored.
        switch ((global::MMakePurgatory.State)state.state)
        {
            case global::MMakePurgatory.State.HasNoCount:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_no_count"), true);
                    break;
                }
            case global::MMakePurgatory.State.PrevNotOk:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_player_canot_pur"), true);
                    break;
                }
        }
    }

    #endregion
}
