/*
 * Holds a prompt's tips type, a confirm flag and a timed wait. WaitSecond records the start time
 * and interval and shows the waiting UI, and CheckWaitEnd turns true once more than interval
 * seconds pass.
 */
using UnityEngine;
using System;

public class DownLoadSure
{
    public TipsType tipsType;
    public bool isSure;
    public int interval;
    public bool isWait;
    public DateTime waitTime = DateTime.Now;

    public DownLoadSure(TipsType pTipsType)
    {
        tipsType = pTipsType;
        isSure = false;
    }

    public void WaitSecond(int second)
    {
        interval = second;
        isWait = true;
        waitTime = DateTime.Now;
        UIWaitting.Instance.Create(second);
    }

    public bool CheckWaitEnd()
    {
        if ((DateTime.Now - waitTime).TotalSeconds > interval)
        {
            return true;
        }
        return false;
    }
}
