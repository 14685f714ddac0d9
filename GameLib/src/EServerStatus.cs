/// <summary>
/// Integer server status codes from 1 to 5, stored in EServerInfo.status.
/// </summary>
public class EServerStatus {
    public const int FLUENCY = 1;
    public const int RECOMMEND = 2;
    public const int HOT = 3;
    public const int CROWDED = 4;
    public const int MAINTAIN = 5; //维护
}
