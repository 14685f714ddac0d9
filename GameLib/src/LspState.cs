/*
 * Holds three ten-entry LSP history arrays, all allocated by the constructor.
 */
using UnityEngine;

public class LspState
{
    public float[] lsp_old;
    public float[] lsp_old_q;

    public float[] past_rq;

    public LspState()
    {
        lsp_old = new float[10];
        lsp_old_q = new float[10];
        past_rq = new float[10];
    }
}
