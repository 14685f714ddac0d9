using UnityEngine;

/// <summary>
/// Memory for silence-descriptor parameters, covering eight frames.
/// </summary>
public class DtxEncState
{
    /* SID parameters */
    public float[] lsp_hist; /* inter frame lsp memory                          */


    public float[] log_en_hist; /* log-energy inter frame memory                   */

    public int init_lsf_vq_index; /* init LSF  VQ stuff for VAD                      */

    public short hist_ptr; /* pointer to inter frame memory                   */
    public short log_en_index; /* log-energy quantization index                   */

    public short[] lsp_index; /* initial lsf quantization stuff                  */

    public short dtxHangoverCount; /* counter controlling extended SID transmission   */

    public short decAnaElapsedCount; /* counter for determining SID update interval 2+1d*/


    /* Constructor */

    public DtxEncState()
    {
        // 8 frames x 10 LSPs, laid out frame by frame as frame * M + index.
        lsp_hist = new float[80];
        // One log-energy value for each of the eight history frames.
        log_en_hist = new float[8];
        lsp_index = new short[3];
        dtxHangoverCount = 0;
        decAnaElapsedCount = 0;
    }
}
