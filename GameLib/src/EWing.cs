/*
 * Stores a wing's six uint progress values, which can be created empty, from values, or as a copy.
 * It implements ISerializable, writing and reading the values in a fixed order through Serializer.
 */
using SoulGame;

public class EWing : ISerializable
{
    public uint level;
    public uint exp;
    public uint stage;
    public uint showPro;
    public uint days;
	public uint times;

    public EWing()
    {
        stage = 0;
        level = 0;
        exp = 0;
        showPro = 0;
        days = 0;
        times = 0;
    }

    /// <summary>
    /// Parameters come in the order level, exp, stage, which differs from the binary order
    /// (ToBinary writes stage first). MWing.Init passes them this way.
    /// </summary>
    public EWing(uint level, uint exp, uint stage, uint showPro, uint days, uint times)
    {
        this.level = level;
        this.exp = exp;
        this.stage = stage;
        this.showPro = showPro;
        this.days = days;
		this.times = times;
    }

    /// <summary>
    /// When other is null this logs an error and returns an object with every field at 0.
    /// </summary>
    public EWing(EWing other)
    {
        if (other != null)
        {
            this.level = other.level;
            this.exp = other.exp;
            this.stage = other.stage;
            this.showPro = other.showPro;
            this.days = other.days;
			this.times = other.times;
        }
        else
        {
            Debugger.LogError("EWing Construct first parameter is null!!!");
        }
    }

    #region ISerializable 成员

    /// <summary>
    /// The write order is stage, level, exp, showPro, days, times. FromBinary must read in exactly
    /// this order, so any new field has to go in the same position in both methods.
    /// </summary>
    public byte[] ToBinary()
    {
        Serializer s = new Serializer();
        s.Put(stage);
        s.Put(level);
        s.Put(exp);
        s.Put(showPro);
        s.Put(days);
        s.Put(times);
        return s.Data;
    }

    /// <summary>
    /// Reads the fields in the order ToBinary wrote them. The data must come from this class's
    /// ToBinary, or the values end up in the wrong fields.
    /// </summary>
    public void FromBinary(byte[] data)
    {
        Serializer s = new Serializer(data);
        s.Get(out stage);
        s.Get(out level);
        s.Get(out exp);
        s.Get(out showPro);
        s.Get(out days);
        s.Get(out times);
    }
    #endregion
}
