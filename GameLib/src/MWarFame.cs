/*
 * Stores ranking state: the player ids in the top three places, last request times, past leaders,
 * course replies keyed by pid, and challenge reports. GetWarFameSpId maps a top-three pid to a
 * fixed id.
 */
using UnityEngine;
using System.Collections.Generic;
using SoulProtocol;

public class MWarFame : LSingleton<MWarFame>
{
	public uint first = 0;												//第一pid
	public uint two = 0;												//第二pid
	public uint three = 0;												//第三pid

	public uint mLastBeforeTime = 0;									//历届榜首上次请求时间
	public uint mLastReportTime = 0;									//战报上次请求时间
	public List<PWarFameBeforeRsp.LastTitle> mBeforeTitles = null;		//历代榜首

	public Dictionary<uint, PWarFameCourseRsp> mCourses = new Dictionary<uint, PWarFameCourseRsp>();	//pid对历程

	public List<PReport> mReports = new List<PReport>();				//主动挑战战报

	public bool mIsToFight = false;
	/// <summary>
	/// Checks first, then two, then three, so the first matching slot wins. Any other pid gives 0.
	/// </summary>
	public int GetWarFameSpId(uint playerId)
	{
		if(playerId == first)
		{
			return 3231;
		}
		else if(playerId == two)
		{
			return 3232;
		}
		else if(playerId == three)
		{
			return 3233;
		}
		return 0;
	}
}
