using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using CYDATO;

/// <summary>
/// 聊天: sends the player's lines (world, private, guild, team, horn, GM command, voice) and
/// files the lines the server sends into MChat, then refreshes the chat views (UIChat, the chat
/// strip of UIMain, the team window). Recruit links and voice are ordinary lines with a
/// [rh|..], [rp|..], [rg|..] or [v|..] token that UIChat.MakeLine draws as a button.
/// </summary>
public class CChat : LSingleton<CChat>
{
    /// <summary>
    /// Channels. The ones before count_ get a tab in UIChat (caption "chat_view_" + name);
    /// horn lines (fly) show under all and world.
    /// </summary>
    public enum CHANNEL_TYPE
    {
        all = 0,        //全部
        world,          //世界
        private_talk,   //私聊
        union,          //公会
        team,           //队伍
        friend,         //好友
        system,         //系统
        count_,
        fly,            //喇叭
    }

    public enum TALK_TYPE
    {
        KEYBOARD,   //文字
        SPEAK,      //语音
    }

    /// <summary>
    /// Seconds between two lines of the player on the world channel, between two private lines,
    /// and between two voice messages.
    /// </summary>
    public const float WORLD_GAP = 10f;
    public const float PRIVATE_GAP = 2f;
    public const float VOICE_GAP = 5f;

    private float mLastPrivateTime = -100f;
    private float mLastVoiceTime = -100f;
    // Length in seconds of the voice message being sent, for its [v|..] token.
    private int mVoiceSeconds = 0;
    private uint mVoiceTarget = 0;

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_WORLD, OnWorld);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_PRIVATE, OnPrivate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_GUILD, OnGuild);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_TEAM, OnTeam);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_FLY, OnFly);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_AD, OnSystem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_ADVERTISE, OnSystem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_VOICE, OnVoiceSent);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHAT_SPEAK, OnVoiceData);
    }

    #region 发送

    public void Speak_World(string txt, bool checkLimit)
    {
        if (checkLimit && !IsLvEnough(MChat.LIMIT_LV))
            return;
        SendLine(txt, SMsgDefine.MSG_CHAT_WORLD);
    }

    public void Speak_Guild(string txt)
    {
        SendLine(txt, SMsgDefine.MSG_CHAT_GUILD);
    }

    public void Speak_Team(string txt, bool checkLimit)
    {
        if (checkLimit && !IsLvEnough(MChat.LIMIT_LV))
            return;
        SendLine(txt, SMsgDefine.MSG_CHAT_TEAM);
    }

    /// <summary>
    /// 喇叭: a line every player sees.
    /// </summary>
    public void Speak_Fly(string txt)
    {
        SendLine(txt, SMsgDefine.MSG_CHAT_FLY);
    }

    public void Speak_Private(uint toId, string toNick, string txt, uint toVipBadgeLv)
    {
        TalkSingleMsg msg = new TalkSingleMsg();
        msg.toid = toId;
        msg.nick = toNick;
        msg.txt = txt;
        msg.tovipbadgelv = toVipBadgeLv;
        mLastPrivateTime = Time.time;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_CHAT_PRIVATE);

        // The server does not send the line back to its sender: it is kept here the way UIChat
        // draws it (the player as id, the recipient as nick and toID).
        EChat echo = new EChat(CHANNEL_TYPE.private_talk, txt);
        echo.id = LSingleton<MRole>.Instance.eActor.id;
        echo.nick = toNick;
        echo.toID = toId;
        echo.tovipbadgelv = toVipBadgeLv;
        echo.vipbadgelv = LSingleton<MVip>.Instance.mBadgeLv;
        echo.date = DateTime.Now;
        LSingleton<MChat>.Instance.Add(echo);
    }

    /// <summary>
    /// GM command typed after '@' in the chat input (or in the debug console).
    /// </summary>
    public void GMMessage(string cmd)
    {
        LUtil.Log("GMMessage: " + cmd);
        SendLine(cmd, SMsgDefine.MSG_COMMAND);
    }

    /// <summary>
    /// Hunt-devil team recruiting line; UIChat draws [rh|team|text] as a join link.
    /// </summary>
    public void SendRecuritWorldMsg(uint teamId, string txt)
    {
        Speak_World("[rh|" + teamId + "|" + txt + "]", false);
    }

    /// <summary>
    /// Purgatory team recruiting line: [rp|map|team|text].
    /// </summary>
    public void SendPuRecuritWorldMsg(uint mapId, uint teamId, string txt)
    {
        Speak_World("[rp|" + mapId + "|" + teamId + "|" + txt + "]", false);
    }

    /// <summary>
    /// Guild-war team recruiting line on the guild channel: [rg|team|text].
    /// </summary>
    public void SendGuildwarRecuritMsg(uint teamId, string txt)
    {
        Speak_Guild("[rg|" + teamId + "|" + txt + "]");
    }

    private void SendLine(string txt, ushort msgId)
    {
        WorldMsg msg = new WorldMsg();
        msg.txt = txt;
        LSingleton<CGateServer>.Instance.RequestT(msg, msgId);
    }

    /// <summary>
    /// Opens the chat window on the private channel with the given player as target.
    /// </summary>
    public void TalkTo(uint id, string nick, uint vipbadgelv)
    {
        UISingleton<UIChat>.Instance.CreateUI(CHANNEL_TYPE.private_talk, CHANNEL_TYPE.private_talk, id, nick, vipbadgelv);
    }

    #endregion

    #region 语音

    /// <summary>
    /// Ends the recording UIChat started. With send true the clip is encoded (AMR-NB) and sent to
    /// the private target; the reply (RSP_CHAT_VOICE) ends the sending state. False when nothing
    /// was sent.
    /// </summary>
    public bool StopRecord(uint targetId = 0, string targetNick = "", bool send = false)
    {
        if (!Speaker.IsRecording())
            return false;
        AudioClip clip = Speaker.StopRecord();
        if (!send || clip == null || targetId == 0)
            return false;

        short[] samples = AudioConverter.ToShorts(clip);
        if (samples == null || samples.Length == 0)
            return false;

        VoiceMsg msg = new VoiceMsg();
        msg.id = targetId;
        msg.seconds = Mathf.Max(1, Mathf.RoundToInt(clip.length));
        msg.voice = AMRNBEncoder.encode(samples);
        mVoiceSeconds = msg.seconds;
        mVoiceTarget = targetId;
        mLastVoiceTime = Time.time;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_SPEAK_VOICE_ID);
        return true;
    }

    /// <summary>
    /// The server stored the voice (msg.id = speaker, msg.index = its number): the private line
    /// [v|speaker|index|seconds] is sent so the target can play it.
    /// </summary>
    public void OnVoiceSent(byte[] msgByte)
    {
        VoiceMsg msg = ProtobufNet.Deserialize<VoiceMsg>(msgByte);
        if (UISingleton<UIChat>.Instance.IsActive)
            UISingleton<UIChat>.Instance.VoiceSendEnd();
        if (msg == null || mVoiceTarget == 0)
            return;
        Speak_Private(mVoiceTarget, "", "[v|" + msg.id + "|" + msg.index + "|" + mVoiceSeconds + "]", 0);
        mVoiceTarget = 0;
    }

    /// <summary>
    /// Asks the server for a voice message (clicked [v|..] link).
    /// </summary>
    public void PlayVoice(uint speakerId, int voiceIndex)
    {
        VoiceMsg msg = new VoiceMsg();
        msg.id = speakerId;
        msg.index = voiceIndex;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.MSG_SPEAK_ID);
    }

    public void OnVoiceData(byte[] msgByte)
    {
        VoiceMsg msg = ProtobufNet.Deserialize<VoiceMsg>(msgByte);
        if (msg == null || msg.voice == null)
            return;
        // The voice is AMR-NB as StopRecord sent it: decoded to 8 kHz samples and played once.
        short[] pcm = AMRNBDecoder.decode(msg.voice);
        float[] data = new float[pcm.Length];
        for (int i = 0; i < pcm.Length; i++)
            data[i] = pcm[i] / 32768f;
        AudioClip clip = AudioClip.Create("voice", pcm.Length, 1, (int)Define.SAMPLING_FREQUENCY, false, false);
        clip.SetData(data, 0);
        AudioSource.PlayClipAtPoint(clip, Vector3.zero, LSingleton<MAudio>.Instance.VoiceVolume);
        Debug.Log("voice " + msg.id + "/" + msg.index + " plays " + clip.length + "s");
    }

    #endregion

    #region 接收

    public void OnWorld(byte[] msgByte)
    {
        OnLine(CHANNEL_TYPE.world, msgByte);
    }

    public void OnGuild(byte[] msgByte)
    {
        OnLine(CHANNEL_TYPE.union, msgByte);
    }

    public void OnTeam(byte[] msgByte)
    {
        OnLine(CHANNEL_TYPE.team, msgByte);
    }

    public void OnFly(byte[] msgByte)
    {
        OnLine(CHANNEL_TYPE.fly, msgByte);
    }

    public void OnSystem(byte[] msgByte)
    {
        OnLine(CHANNEL_TYPE.system, msgByte);
    }

    private void OnLine(CHANNEL_TYPE type, byte[] msgByte)
    {
        WorldMsg msg = ProtobufNet.Deserialize<WorldMsg>(msgByte);
        if (msg == null)
            return;
        Add(new EChat(type, msg));
    }

    public void OnPrivate(byte[] msgByte)
    {
        TalkSingleMsg msg = ProtobufNet.Deserialize<TalkSingleMsg>(msgByte);
        if (msg == null)
            return;
        // Should the server send the line back to its sender too, Speak_Private has filed it.
        if (msg.id == LSingleton<MRole>.Instance.eActor.id)
            return;
        LSingleton<MChat>.Instance.AddPrivateTalker(msg);
        Add(new EChat(CHANNEL_TYPE.private_talk, msg));
    }

    private void Add(EChat info)
    {
        LSingleton<MChat>.Instance.Add(info);

        if (UISingleton<UIChat>.Instance.IsActive)
        {
            UISingleton<UIChat>.Instance.AddMsg(info);
            UISingleton<UIChat>.Instance.MakeTabTip(info.type == CHANNEL_TYPE.fly ? CHANNEL_TYPE.world : info.type);
        }
        if (MainSingleton<UIMain>.Instance.IsActive)
        {
            MainSingleton<UIMain>.Instance.Refresh();
            MainSingleton<UIMain>.Instance.ChatFlicker();
        }
        if (info.type == CHANNEL_TYPE.team)
        {
            UISingleton<UIMakeTeam>.Instance.OnChatInfo();
        }
    }

    #endregion

    #region 查询

    public List<EChat> GetChannelInfos(CHANNEL_TYPE type)
    {
        return new List<EChat>(LSingleton<MChat>.Instance.GetInfos(type));
    }

    /// <summary>
    /// Up to count recent world speakers (newest first) that are not the player and not already in
    /// the given list, one line each.
    /// </summary>
    public List<EChat> GetSomeWorldTalker(int count, List<EChat> exclude)
    {
        List<EChat> ret = new List<EChat>();
        List<EChat> world = LSingleton<MChat>.Instance.GetInfos(CHANNEL_TYPE.world);
        uint self = LSingleton<MRole>.Instance.eActor.id;
        for (int i = world.Count - 1; i >= 0 && ret.Count < count; i--)
        {
            EChat c = world[i];
            if (c.id == 0 || c.id == self || c.nick == "")
                continue;
            if (exclude != null && exclude.Exists(e => e.id == c.id || e.nick == c.nick))
                continue;
            if (ret.Exists(e => e.id == c.id))
                continue;
            ret.Add(c);
        }
        return ret;
    }

    /// <summary>
    /// Draws one line, without buttons, into a row of another window.
    /// </summary>
    public void Make_Line(FUILeftRowLayout lrl, EChat info)
    {
        if (lrl == null || info == null)
            return;
        UIChat.MakeLine(false, lrl, info);
    }

    public bool IsLvEnough(int lv)
    {
        EActor role = LSingleton<MRole>.Instance.eActor;
        return role != null && role.level >= lv;
    }

    public bool IsInWorldSpeakingGap()
    {
        return LSingleton<MChat>.Instance.LastSpeakChannel == CHANNEL_TYPE.world
            && Time.time - LSingleton<MChat>.Instance.LastSpeakTime < WORLD_GAP;
    }

    public bool IsInPrivateSpenking()
    {
        return Time.time - mLastPrivateTime < PRIVATE_GAP;
    }

    public bool IsInSpeakVoiceGap()
    {
        return Time.time - mLastVoiceTime < VOICE_GAP;
    }

    #endregion
}
