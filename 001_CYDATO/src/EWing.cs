public class EWing
{
    public uint level;
    public uint exp;
    public uint stage;
    public uint showPro;
    public uint days;
	public uint times;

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
    /// A null source only logs an error, leaving every field at 0 instead of throwing.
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

}
