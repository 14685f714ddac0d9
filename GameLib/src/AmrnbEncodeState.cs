/// <summary>
/// Kind of frame the encoder sends; every frame it builds is a good speech frame.
/// </summary>
public enum TXFrameType
{
    TX_SPEECH_GOOD = 0,
}

/// <summary>
/// High-pass pre-filter memory: last two inputs and outputs.
/// </summary>
public class PreProcessState
{
    public float x0;
    public float x1;
    public float y1;
    public float y2;
}

/// <summary>
/// State of one frame coder: pre-filter and coder memory.
/// </summary>
public class Speech_Encode_FrameState
{
    public PreProcessState pre_state = new PreProcessState();
    public CodAmrState cod_amr_state = new CodAmrState();
    public int dtx;
}

/// <summary>
/// Whole encoder state kept between frames, with the silence-descriptor counters.
/// </summary>
public class AmrnbEncodeState
{
    public Speech_Encode_FrameState encodeFrameState = new Speech_Encode_FrameState();
    public int sid_update_counter;
    public int sid_handover_debt;
    public TXFrameType prev_ft;
}
