/*
 * Chat message record built from a channel and either plain text or a world or private network
 * message. ToString joins every field into one line for logging.
 */
using System;
using SoulProtocol;

public class EChat {
    public System.DateTime date;
    public CChat.CHANNEL_TYPE type = CChat.CHANNEL_TYPE.world;
    public uint id = 0;
    public uint vipbadgelv = 0;
    public string nick = "";
    public string txt = "";
    public int voiceIndex = -1;
    public uint toID = 0;
    public uint tovipbadgelv = 0;
    public bool isRead = false;

    public EChat(CChat.CHANNEL_TYPE _type, string _txt) {
        type = _type;
        txt = _txt;
    }

    public EChat(CChat.CHANNEL_TYPE _type, WorldMsg msg) {
        type = _type;
        id = msg.id;
        nick = msg.nick;
        txt = msg.txt;
        vipbadgelv = msg.vipbadgelv;
        // A zero timestamp leaves date at DateTime's default value, which ToString still prints as
        // a time.
        if (msg.t != 0) date = LUtil.UnixTime2DateTime(msg.t);
    }

    public EChat(CChat.CHANNEL_TYPE _type, TalkSingleMsg msg) {
        type = _type;
        id = msg.id;
        nick = msg.nick;
        vipbadgelv = msg.vipbadgelv;
        // Private messages also carry the receiver's id and badge level.
        toID = msg.toid;
        tovipbadgelv = msg.tovipbadgelv;
        txt = msg.txt;
        if (msg.t != 0) date = LUtil.UnixTime2DateTime(msg.t);
    }

    public override string ToString() {
        return type + ",t=" + date.ToShortTimeString() + ",id=" + id  + ",nick=" + nick+",vip =" + vipbadgelv+",toID =" + toID+",tovip=" + tovipbadgelv+ ",txt=" + txt;
    }
}
