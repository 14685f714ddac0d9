/// <summary>
/// One arena ranking history entry.
/// </summary>
public class EQualifyingLog {
    public uint logType = 0; //类型 1：战胜了可能排名发生变化 2：被挑战失败
    public uint time = 0; //时间
    public uint rank = 0; //排名
    public uint id = 0;  //id
    public RankDir dir = RankDir.Stable; //0不变 1上升 2下降
    public string target = ""; //名称
    public uint index = 0; //本服排名
}
