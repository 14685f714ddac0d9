/// <summary>
/// Stores 23 uint attribute slots, holding maxima, combat stats and current hp/mp/sp, plus three
/// derived movement speeds. Getters and Get read slot (int)key - 1 after a range check. The named
/// setters write fixed literal slots, so each getter and setter pair relies on the CsvKey numbering
/// matching those literals. Writing speed also recomputes walk, run and turn speed, and Set sends
/// speed through that setter for the same reason.
/// </summary>
public class EAttr
{
    #region 静态属性
    private uint[] mAttrs;

    public uint hpmax
    {
        get { return Get(CsvKey.hpmax); }
        set { mAttrs[0] = value; }
    }
    public uint mpmax
    {
        get { return Get(CsvKey.mpmax); }
        set { mAttrs[1] = value; }
    }
    public uint patk
    {
        get { return Get(CsvKey.patk); }
        set { mAttrs[2] = value; }
    }
    public uint pdef
    {
        get { return Get(CsvKey.pdef); }
        set { mAttrs[3] = value; }
    }
    public uint matk
    {
        get { return Get(CsvKey.matk); }
        set { mAttrs[4] = value; }
    }
    public uint mdef
    {
        get { return Get(CsvKey.mdef); }
        set { mAttrs[5] = value; }
    }
    public uint crit
    {
        get { return Get(CsvKey.crit); }
        set { mAttrs[6] = value; }
    }
    public uint parry
    {
        get { return Get(CsvKey.parry); }
        set { mAttrs[7] = value; }
    }
    public uint weakatk
    {
        get { return Get(CsvKey.weakatk); }
        set { mAttrs[9] = value; }
    }
    public uint weakdef
    {
        get { return Get(CsvKey.weakdef); }
        set { mAttrs[8] = value; }
    }
    public uint natureatk
    {
        get { return Get(CsvKey.natureatk); }
        set { mAttrs[10] = value; }
    }
    public uint naturedef
    {
        get { return Get(CsvKey.naturedef); }
        set { mAttrs[11] = value; }
    }
    public uint holyatk
    {
        get { return Get(CsvKey.holyatk); }
        set { mAttrs[12] = value; }
    }
    public uint holydef
    {
        get { return Get(CsvKey.holydef); }
        set { mAttrs[13] = value; }
    }
    public uint darkatk
    {
        get { return Get(CsvKey.darkatk); }
        set { mAttrs[14] = value; }
    }
    public uint darkdef
    {
        get { return Get(CsvKey.darkdef); }
        set { mAttrs[15] = value; }
    }
    public uint hit
    {
        get { return Get(CsvKey.hit); }
        set { mAttrs[17] = value; }
    }
    public uint dodge
    {
        get { return Get(CsvKey.dodge); }
        set { mAttrs[18] = value; }
    }
    public uint speed
    {
        get { return Get(CsvKey.speed); }
        // The stored value is in thousandths. Example: 6000 gives run 6.0, walk 2.1 (×0.35) and
        // turn 9.0 (×1.5).
        set { mAttrs[16] = value; mSpeeds[1] = value / 1000f; mSpeeds[0] = mSpeeds[1] * 0.35f; mSpeeds[2] = mSpeeds[1] * 1.5f; }
    }
    public uint spmax
    {
        get { return Get(CsvKey.spmax); }
        set { mAttrs[19] = value; }
    }
    public uint hp
    {
        get { return Get(CsvKey.hp); }
        set { mAttrs[20] = value; }
    }
    public uint mp
    {
        get { return Get(CsvKey.mp); }
        set { mAttrs[21] = value; }
    }
    public uint sp
    {
        get { return Get(CsvKey.sp); }
        set { mAttrs[22] = value; }
    }
    #endregion

    private float[] mSpeeds = new float[3];
    public float walkspeed { get { return mSpeeds[0]; } }
    public float runspeed { get { return mSpeeds[1]; } }
    public float turnspeed { get { return mSpeeds[2]; } }

    /// <summary>
    /// Index 0 is walk, 1 is run and 2 is turn; any other index throws IndexOutOfRangeException.
    /// </summary>
    public float Speed(int index) { return mSpeeds[index]; }

    public EAttr()
    {
        int l = 23;
        mAttrs = new uint[l];
        for (int i = 0; i < l; ++i)
        {
            mAttrs[i] = 0;
        }
    }

    /// 获取
    public uint Get(CsvKey key)
    {
        // Keys outside hpmax..sp are logged and read as 0 instead of indexing out of range.
        if (key < CsvKey.hpmax || key > CsvKey.sp)
        {
            LUtil.LogError("Get error attr CsvKey:" + key, false);
            return 0;
        }
        return mAttrs[(int)key - 1];
    }

    /// 设置
    public void Set(CsvKey key, uint value)
    {
        if (key < CsvKey.hpmax || key > CsvKey.sp)
        {
            LUtil.LogError("Set error attr CsvKey:" + key, false);
            return;
        }
        if (key == CsvKey.speed)
        {
            speed = value;
        }
        else
        {
            mAttrs[(int)key - 1] = value;
        }
    }
    
    /// 减少，attr减少value
    public void Sub(CsvKey key, uint value)
    {
        // Only current-value keys hp..sp are accepted. The value is not clamped: in an unchecked
        // context 5 - 8 wraps to 4294967293.
        if (key < CsvKey.hp || key > CsvKey.sp)
        {
            LUtil.LogError("Sub error attr CsvKey:" + key, false);
            return;
        }
        mAttrs[(int)key - 1] -= value;
    }

    /// 当前值
    public uint Max2Cur(CsvKey key)
    {
        // Maps a maximum key to its current value; other keys are logged and give 0. Cur2Max below
        // is the inverse.
        switch (key)
        {
            case CsvKey.hpmax: return hp;
            case CsvKey.mpmax: return mp;
            case CsvKey.spmax: return sp;
        }
        LUtil.LogError("error Max2Cur:" + key, false);
        return 0;
    }

    /// 最大值
    public uint Cur2Max(CsvKey key)
    {
        switch (key)
        {
            case CsvKey.hp: return hpmax;
            case CsvKey.mp: return mpmax;
            case CsvKey.sp: return spmax;
        }
        LUtil.LogError("error Cur2Max:" + key, false);
        return 0;
    }
}
