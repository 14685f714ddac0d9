/*
 * Stores per-role "don't show again" choices for tips as a bit mask in PlayerPrefs, one bit per
 * NoMoreTipType value, and clears them when the day changes. Both keys end in the current role id,
 * so each role has its own mask and day stamp. init loads both values, and SetNoMoreTip and
 * CheckPlayTip first roll the day with Update and then Save.
 */
using System;
using UnityEngine;

public class MSettingData : LSingleton<MSettingData>
{
    /// <summary>
    /// Bit n stands for tip type n; C# masks an int shift count to five bits, so only types 0 to 31
    /// get their own bit.
    /// </summary>
    int mNoMoreTipFlag = 0;
    string mFlagStr = "NoMoreTipFlag";
    string mTimeFlagStr = "NoMoreTipTime";

    int mTodayTime;

    public string FlagStr
    {
        get { return mFlagStr + LSingleton<MCenterServer>.Instance.currentRoleId; }
    }

    public string TimeFlagStr
    {
        get { return mTimeFlagStr + LSingleton<MCenterServer>.Instance.currentRoleId; }
    }

    public void init()
    {
        if (PlayerPrefs.HasKey(FlagStr))
        {
            mNoMoreTipFlag = PlayerPrefs.GetInt(FlagStr);
        }

        if (PlayerPrefs.HasKey(TimeFlagStr))
        {
            mTodayTime = PlayerPrefs.GetInt(TimeFlagStr);
        }
        else
        {
            mTodayTime = System.DateTime.Now.DayOfYear;
        }

        //一天清零一次
        if (System.DateTime.Now.DayOfYear != mTodayTime)
        {
            // Only the mask is cleared here; the next Update sets the day to today.
            mNoMoreTipFlag = 0;
        }
    }
    public void SetNoMoreTip(NoMoreTipType tipType, bool flag = true)
    {
        Update();
        if (flag)
        {
            // Example: tipType 3 sets bit value 8.
            mNoMoreTipFlag |= 1 << (int)tipType;
        }
        else
        {
            int tmpFlag = 1 << (int)tipType;
            mNoMoreTipFlag &= ~tmpFlag;
        }

        Save();
    }

    public bool CheckPlayTip(NoMoreTipType tipType)
    {
        Update();
        Save();
        int tmpFlag = 1 << (int)tipType;
        int temp = mNoMoreTipFlag & tmpFlag;
        if (temp == 0)
        {
            // A clear bit means the tip should still be shown.
            return true;
        }

        return false;
    }

    private void Update()
    {
        // Only the day of the year is compared.
        if (System.DateTime.Now.DayOfYear != mTodayTime)
        {
            mNoMoreTipFlag = 0;
            mTodayTime = System.DateTime.Now.DayOfYear;
        }
    }

    private void Save()
    {
        PlayerPrefs.SetInt(FlagStr, mNoMoreTipFlag);
        PlayerPrefs.SetInt(TimeFlagStr, mTodayTime);
    }

}
