/// <summary>
/// Actor with an optional partner summary plus rankex and vip, both zero by default.
/// </summary>
public class EChallenger : EActor {
    public class Partner {
        public uint actorId;
        public uint combat;
        public string nick;
    }


    public Partner partner;
    public uint rankex = 0;
    public uint vip = 0;
}
