/// <summary>
/// Stores the animation last applied to an actor: state, act index, animator name hash and
/// normalized playback time. Set replaces the first three and resets the time to zero, so
/// SetNormalizedTime only keeps a value given after the latest Set.
/// </summary>
public class AnimData {
    /// <summary>
    /// Name hashes of states set without UMecAnimCtrl.Play (same names as UMecAnimCtrl.InitHashs).
    /// </summary>
    public static class Hash {
        public static readonly int Fight = UnityEngine.Animator.StringToHash("Idle_" + UIdle.Fight);
    }

    public UState State { get { return mState; } }
    public int Act { get { return mAct; } }
    public float NormalizedTime { get { return mNormalizedTime; } }
    public int NameHash { get { return mNameHash; } }

    private UState mState = UState.Idle;
    private int mAct = 0;
    private float mNormalizedTime = 0;
    private int mNameHash = 0;


    public void Set(UState state, int act, int nameHash) {
        mState = state;
        mAct = act;
        mNameHash = nameHash;
        mNormalizedTime = 0;
    }
    public void SetNormalizedTime(float value) {
        mNormalizedTime = value;
    }
};
