/// <summary>
/// Holds a voice clip's bytes with sender id, nick, badge level and lastSec, all set by its single
/// constructor.
/// </summary>
public class ESpeakerVoice {
    public byte[] data;
    public uint id;
    public string nick;
    public uint vipbadgelv;
    public int lastSec;

    public ESpeakerVoice(uint _id, string _nick,uint _vipbadgelv,int _lastSec, byte[] _data) {
        id = _id;
        lastSec = _lastSec;
        data = _data;
        nick = _nick;
        vipbadgelv = _vipbadgelv;
    }
}
