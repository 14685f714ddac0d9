/*
 * Runs callbacks after a delay measured in real time. A single iTimer component, created on the
 * main camera's object when first needed, scans a static list each frame. It calls and removes
 * entries whose delay has passed, and disables itself once the list is empty; Delay re-enables it
 * through Make. DoAtTime converts a wall-clock target into such a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class iTimer : MonoBehaviour
{
    public delegate void OnDelay(object arg);
    class TimerDelay
    {
        public float delay;
        public OnDelay on;
        public object arg;
        /// <summary>
        /// Taken from realtimeSinceStartup, so the delay ignores Time.timeScale and keeps counting
        /// while it is 0.
        /// </summary>
        float startTime;

        public TimerDelay(float _delay, OnDelay _on, object _arg)
        {
            delay = _delay;
            on = _on;
            arg = _arg;
            startTime = Time.realtimeSinceStartup;
        }

        public bool IsOver()
        {
            var now = Time.realtimeSinceStartup;
            return now - startTime > delay;
        }

        public void CallBack()
        {
            if (on != null) on(arg);
        }
    }

    static iTimer mInst;
    public static iTimer Inst
    {
        get
        {
            // The component is added to the object of Main.Instance.camera, which must exist at
            // this point.
            if (mInst == null)
                mInst = Main.Instance.camera.gameObject.AddComponent<iTimer>();
            else
                mInst.enabled = true;

            return mInst;
        }
    }

    public static void Make()
    {
        if (mInst == null)
            mInst = Main.Instance.camera.gameObject.AddComponent<iTimer>();

        if (!mInst.enabled)
            mInst.enabled = true;
    }

    #region 延时回调（Delay，DoAtTime）

    static List<TimerDelay> mDelays = new List<TimerDelay>();

    public static void Delay(float time, OnDelay on, object arg = null)
    {
        Make();

        if (mDelays == null) return;
        mDelays.Add(new TimerDelay(time, on, arg));
    }

    public static void DoAtTime(System.DateTime time, OnDelay on, bool isCBWhenPass = false, object arg = null)
    {
        System.DateTime now = System.DateTime.Now;
        // A target already in the past runs the callback immediately, and only if isCBWhenPass is
        // set. Otherwise the gap becomes seconds; a target 90 seconds ahead gives Delay(90).
        if (time < now)
        {
            if (isCBWhenPass && on != null)
                on(arg);
        }
        else
            Delay((float)(time - now).TotalSeconds, on, arg);
    }

    void Update()
    {
        int i = 0;
        // Each callback runs before its entry is removed, and the i-- followed by i++ keeps the
        // index on the item that slid into the removed slot.
        while (i < mDelays.Count)
        {
            TimerDelay td = mDelays[i];
            if (td != null)
            {
                if (td.IsOver())
                {
                    td.CallBack();
                    mDelays.RemoveAt(i);
                    i--;
                    if (mDelays.Count == 0)
                    {
                        // Stops Update until the next Delay call, whose Make re-enables the
                        // component.
                        this.enabled = false;
                        break;
                    }
                }
                else
                {
                }
            }
            else
            {
                mDelays.RemoveAt(i);
                i--;
            }
            i++;
        }
    }
    #endregion

}
