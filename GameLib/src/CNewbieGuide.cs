/*
 * Tracks which newbie guide is running and routes start and finish requests between the guide
 * store MNewbieGuide, the guide UI and the server. One guide runs at a time, held in
 * CurrentNewbieGuideId, with 0 meaning none. Guide 120 is handled apart: it only shows or hides a
 * choice marker on the main task UI through HaveTaskArrow, and it is also offered as the fallback
 * when finishing a guide fires no trigger.
 */
using System;
using SoulProtocol;
using System.Collections.Generic;

public class CNewbieGuide : LSingleton<CNewbieGuide>
{
    public int CurrentNewbieGuideId = 0;
    public bool HaveTaskArrow = false;
    /// <summary>
    /// Id of the task-arrow guide; DoNewbieGuide never makes it the running guide.
    /// </summary>
    const int taskArrowNewbieId = 120;

    /// <summary>
    /// Closes any guide UI and forgets the running guide; HaveTaskArrow is left as it is.
    /// </summary>
    public void OnRelogin()
    {
        LUtil.Log("CNewbieGuide.OnRelogin",LUtil.LogType.Normal);
        LSingleton<UINewbieGuide>.Instance.DestoryUI();
        CurrentNewbieGuideId = 0;
    }   

    /// <summary>
    /// 完成新手或常规引导
    /// </summary>
    /// <param name="id"> 新手或常规引导id</param>
    public void DoneGuide(int id)
    {   
        LUtil.Log("~~~~~~~~DoneGuide : " + id, LUtil.LogType.Normal);

        LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Guild_End, id);

        // Finishing the task arrow removes the marker and reports only id 120 to the server; it
        // leaves CurrentNewbieGuideId alone and fires no triggers.
        if (id == taskArrowNewbieId)
        {
            HaveTaskArrow = false;
            LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UIMainTaskDelChoose);
            LSingleton<MNewbieGuide>.Instance.DoneGuide(id);
            DoneGuideReq req = new DoneGuideReq();
            req.ids.Add(taskArrowNewbieId);
            LSingleton<CGateServer>.Instance.RequestT<DoneGuideReq>(req, SMsgDefine.MSG_DONE_NEWBIEGUIDE);
        }
        else
        {
            LSingleton<MNewbieGuide>.Instance.DoneGuide(id);

            // The server is sent the guide's complete list from the table rather than id itself,
            // and nothing is sent when that list is empty.
            ECsvNewbieGuide csvNewbieGuide = LSingleton<MCsv>.Instance.Get < ECsvNewbieGuide > ((uint) id);
            
            if(csvNewbieGuide.complete != null && csvNewbieGuide.complete.Length > 0)
            {
                DoneGuideReq req = new DoneGuideReq();
                req.ids.AddRange(csvNewbieGuide.complete);
                LSingleton<CGateServer>.Instance.RequestT<DoneGuideReq>(req, SMsgDefine.MSG_DONE_NEWBIEGUIDE);
            }

            // The guide UI closes only if this id is the running guide; finishing another id still
            // marks it done locally and still runs the triggers.
            if (id == CurrentNewbieGuideId)
            {
                LSingleton<UINewbieGuide>.Instance.DoneRecycle();

                LSingleton<UINewbieGuide>.Instance.DestoryUI();
                CurrentNewbieGuideId = 0;
            }
            else
            {
                LUtil.Log("the NewbieGuide is not current newbieGuide!! " + id + " CurrentNewbieGuideId: " + CurrentNewbieGuideId, LUtil.LogType.Normal);
            }

            OnNewbieGuideOver(id);
        }
    }

    /// <summary>
    /// 开启新手或常规引导
    /// </summary>
    /// <param name="id"> 新手或常规引导id</param>
    public void DoNewbieGuide(int id)
    {
        // The marker is shown only while guide 120 is not done; once done, the request falls
        // through to the general branch, where IsDone makes it return.
        if(id == taskArrowNewbieId && !LSingleton<MNewbieGuide>.Instance.IsDone(id))
        {
            HaveTaskArrow = true;
            LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UIMainTaskAddChoose);
        }
        else
        {
            // The start action is recorded before the checks below, so it is logged even when the
            // guide is refused.
            LSingleton<CCommon>.Instance.CatchPlayerAction(CCommon.Player_Action.Guild_Start, id);

            if (CurrentNewbieGuideId != 0)
            {
                LUtil.Log("todo newbie guide error!!!" + id + "  there is has newbie guide id doing!!!" + CurrentNewbieGuideId, LUtil.LogType.Normal);
                return;
            }
            else if (LSingleton<MNewbieGuide>.Instance.IsDone(id))
            {
                LUtil.Log("the NewbieGuide is has done!! " + id, LUtil.LogType.Normal);
                return;
            }
            else
            {
                if (CurrentNewbieGuideId == id)
                {
                    LUtil.Log("the NewbieGuide is current newbieGuide!! " + id, LUtil.LogType.Normal);
                    return;
                }
            
                LUtil.Log("start do newguide : " + id, LUtil.LogType.Normal);
                CurrentNewbieGuideId = id;

                // A regular guide replaces the task-arrow marker; when that guide finishes and no
                // trigger fires, OnNewbieGuideOver offers the marker again.
                if (HaveTaskArrow)
                {
                    HaveTaskArrow = false;
                    LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UIMainTaskDelChoose);
                }
                LSingleton<UINewbieGuide>.Instance.CreateUI();
            }
        }
    }

    /// <summary>
    /// Trigger returns the actions fired for this completion; when there are none, the task-arrow
    /// guide is offered instead.
    /// </summary>
    public void OnNewbieGuideOver(int id)
    {
        if (LSingleton<CTrigger>.Instance.Trigger(ETriggerType.NewbieGuideDone, id).Count <= 0)
        {
            DoNewbieGuide(taskArrowNewbieId);
        }
    }

    /// <summary>
    /// Starts a guide without the running or done checks, so it can replace a running guide or
    /// replay a finished one.
    /// </summary>
    public void TestNewbie(int id)
    {
        LUtil.Log("start do newguide : " + id, LUtil.LogType.Normal);
        CurrentNewbieGuideId = id;

        if (HaveTaskArrow)
        {
            HaveTaskArrow = false;
            LSingleton<UINewbieGuide>.Instance.Do(UINewbieGuide.EGuideDo.UIMainTaskDelChoose);
        }
        LSingleton<UINewbieGuide>.Instance.CreateUI();
    }
}
