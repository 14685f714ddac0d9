/*
 * Holds the remaining count and current table id that OnInit sets. MaxBattleCount reads
 * battle_times from function row 16 and keeps that row after the first access.
 */
using UnityEngine;

public class MMakePurgatory : LSingleton<MMakePurgatory> 
{
	public enum State
	{
		PrevNotOk = 1,
		HasNoCount = 2,
	}

	public const int MAX_BUILDING = 7;


    private uint mRemainCnt = 0;

    private uint mCurCsvId = 0;

	private ECsvFunction mCsvFunction = null;

	public uint RemainCnt
	{
		get
		{
			return mRemainCnt;
		}
	}

	public uint CurCsvId
	{
		get
		{
			return mCurCsvId;
		}
	}

    public void OnInit(uint haveHitCnt, uint curCsvId)
    {
        mRemainCnt = haveHitCnt;
        mCurCsvId = curCsvId;
    }

	public int MaxBattleCount
	{
		get
		{
			if(mCsvFunction == null)
				mCsvFunction = LSingleton<MCsv>.Instance.Get<ECsvFunction>(16, true);
			return mCsvFunction.battle_times;
		}
	}

}
