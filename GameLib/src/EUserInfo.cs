/// <summary>
/// Four login strings for an account, each defaulting to empty.
/// </summary>
public class EUserInfo {
    public string account = "";
    public string password = "";
    public string token = "";
    public string uid = "";
}
