/*
 * Runs the client heartbeat and the pause kept during a network wait. Each HeartBeat call sends a
 * request at least two seconds after the last one and calls OnTimeOut once no reply time has been
 * refreshed within five seconds. ReviveNet and RefeshHearBeatTime move that reply time forward,
 * and SetPause saves and restores AI and auto-attack state around the wait.
 */
using System;
using ProtoBuf;
using SoulProtocol;

public class CGameNetManager : LSingleton<CGameNetManager>
{
    private const float m_intervalHeartBeat = 2.0f; //每隔2000ms发送一次心跳包
    private const float m_heartBeatTimeOut = 5f; //没收到心跳回复的超时时间
    /// <summary>
    /// Static and starting at DateTime.MinValue, so the first eligible call sends a request at
    /// once.
    /// </summary>
    private static DateTime m_lastRequest;
    private static DateTime m_lastReport;
    private bool m_PreFightPause = false;
    private bool m_PreAutoAttack = false;
    private bool m_isHaveRole = false;
    private bool m_WaittingPause = false;

    public void HeartBeat()
    {
        DateTime now = DateTime.Now;
        // While closed, sceneless, paused or loading, the reply time keeps moving forward, so the
        // timeout starts counting afresh once heartbeats resume.
        if (LSingleton<CGateServer>.Instance.GameNetState == NetState.Closed)
        {
            RefeshHearBeatTime();
            return;
        }

        if (LSingleton<MScene>.Instance.CurScene == null
            || LSingleton<CGateServer>.Instance.State == ServerState.Init
			|| Main.Instance.IsPause
            || Main.Instance.SceneLoader.IsSceneLoading)
        {
            RefeshHearBeatTime();
            return;
        }

        if ((now - m_lastRequest).TotalSeconds >= m_intervalHeartBeat)
        {
            m_lastRequest = now;
            LSingleton<CGateServer>.Instance.ReqHeartBeat();
        }

        // E.g. a last reply at 10.0 s and a call at 15.1 s exceed 5; the reset before OnTimeOut
        // keeps it from firing on every later call.
        if ((now - m_lastReport).TotalSeconds > m_heartBeatTimeOut)
        {
            RefeshHearBeatTime();
            LSingleton<CGateServer>.Instance.OnTimeOut();
        }
    }


    public void RefeshHearBeatTime()
    {
        m_lastReport = DateTime.Now;
    }

    /// <summary>
    /// Any reply counts; leaving Waitting also clears its counter, removes the loading overlay and
    /// unpauses.
    /// </summary>
    public void ReviveNet()
    {
        m_lastReport = DateTime.Now;
        if (LSingleton<CGateServer>.Instance.GameNetState == NetState.Waitting)
        {
            LSingleton<CGateServer>.Instance.ClearWattingCount();
            LSingleton<CGateServer>.Instance.SetNetState = NetState.Connected;
            LSingleton<UIMomentLoad>.Instance.DestoryUI();
            SetPause(false);
        }
    }

    public void SetPause(bool isPause)
    {
        // m_WaittingPause guards the snapshot, so a second pause keeps the values saved by the
        // first.
        if (isPause && !m_WaittingPause)
        {
            m_PreFightPause = LSingleton<CAI>.Instance.isPause;
            if (LSingleton<MRole>.Instance.eRole == null || LSingleton<MRole>.Instance.eRole.ctrl == null)
            {
                m_isHaveRole = false;
            }
            else
            {
                m_isHaveRole = true;
                m_PreAutoAttack = LSingleton<MRole>.Instance.eRole.ctrl.IsAutoAttack;
            }
            Main.Instance.SetFingerActive(false);
            LSingleton<CAI>.Instance.PauseAll(true);
            m_WaittingPause = true;
        }
        else if (!isPause)
        {
            if (m_WaittingPause)
            {
                Main.Instance.SetFingerActive(true);
                LSingleton<CAI>.Instance.isPause = m_PreFightPause;
                if (m_isHaveRole)
                {
                    LSingleton<MRole>.Instance.eRole.ctrl.IsAutoAttack = m_PreAutoAttack;
                }
                m_WaittingPause = false;
            }
        }
    }
}
