/*
 * Card states and a per-card record of state, creator, start time, table id and team id; new cards
 * start closed and empty.
 */
using UnityEngine;

public enum HDT_CARD_STATE
{
    CLOSE,
    CREATING,
    OPEND,
    FIGHTING,               //战斗中
    FINISHED,               //已完成
}

public class EHuntdevilCard
{
	public HDT_CARD_STATE State = HDT_CARD_STATE.CLOSE;
	public string Creater = "";
	public uint StartTime = 0;
	public uint CsvID = 0;
	public uint TeamId = 0;
}
