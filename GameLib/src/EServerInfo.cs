/// <summary>
/// Server list entry with address, gate address, status and role flag. merge_id falls back to id
/// while merge_id_ is 0, so unmerged servers report their own id.
/// </summary>
public class EServerInfo {
    public uint merge_id {
        get {
            if (merge_id_ == 0) {
                return id;
            } else return merge_id_;
        }
        set {
            merge_id_ = value;
        }
    }
    public uint id = 0;
    uint merge_id_ = 0; //合区ID
    public string title = "无"; //服务器名字
    public string host = ""; //服务器IP
    public int port = 0; //服务器端口
    public string gateHost = "";
    public int gatePort = 0;
    public int status = (int)EServerStatus.FLUENCY; //流畅
    public string desc = ""; //描述
    public int hasRole = 0; //是否有角色 0没有 1有角色
    public bool isExit = false; //是否过期
}
