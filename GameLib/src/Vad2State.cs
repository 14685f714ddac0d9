/*
 * Groups counters, energies, flags and three per-channel float arrays. The constructor allocates
 * only those arrays, 16 entries each (32 / 2), so every scalar starts at the language default of
 * zero.
 */
using UnityEngine;

public class Vad2State
{
    public float pre_emp_mem;

    public short update_cnt;

    public short hyster_cnt;

    public short last_update_cnt;

    public float[] ch_enrg_long_db;
    public int Lframe_cnt;

    public float[] ch_enrg;

    public float[] ch_noise;

    public float tsnr;
    public short hangover;
    public short burstcount;
    public short fupdate_flag;
    public float negSNRvar;

    public float negSNRbias;

    public float R0;

    public float Rmax;
    public short LTP_flag;

    public Vad2State()
    {
        ch_enrg_long_db = new float[32 / 2];
        ch_enrg = new float[32 / 2];
        ch_noise = new float[32 / 2];
    }
}
