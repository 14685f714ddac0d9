/*
 * Holds the player's suit records and counts completed suits.
 */
using System.Collections.Generic;

public class MSuit : LSingleton<MSuit>
{
    public Dictionary<uint, uint> mEuipmentRecord = new Dictionary<uint, uint>();
    public Dictionary<uint, Suit> mSuitDetail = null;
    public uint mSuitId = 0;

    public class Suit
    {
        public uint id = 0;
        public uint showId = 0;
        public uint totalNum = 0;
        public uint fetchNum = 0;
        public string name = "";
        public Dictionary<uint, uint>[] equipmentDic = new Dictionary<uint, uint>[6];
        public uint[] showid = new uint[6];
        public bool[] finish = new bool[6];
    }

    /// <summary>
    /// Counts suits with fetchNum equal to totalNum; a suit with 0 of 0 counts too, and a null
    /// mSuitDetail gives 0.
    /// </summary>
    public int ActiveSuitCount()
    {
        int ret = 0;
        if (mSuitDetail != null)
        {
            foreach (var suit in mSuitDetail.Values)
            {
                if (suit.fetchNum == suit.totalNum) ret++;
            }
        }
        return ret;
    }
}
