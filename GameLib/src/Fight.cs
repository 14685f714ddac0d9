/*
 * Runs the battle clock and the AI loop as a single component reached through Instance. After
 * StartClockTick sets the battle time, Update calls ClockTick at most every half second. ClockTick
 * refreshes skill cooldowns, then counts down the death timer if it is running, otherwise the
 * battle time, and stops ticking when the running one reaches zero. StartThink and StopThink start
 * and stop a coroutine that calls CAI.Instance.Think every LUtil.InvokeGap seconds.
 */
using System.Collections;
using UnityEngine;
using CYDATO;

public class Fight : MonoBehaviour {
    private static Fight fight;
    public static Fight Instance { get { return fight; } }

    bool isTick = false;
    bool isThink = false;

    //记录Fight脚本的调用时机 
    static float lastTickTime = 0f;
    float deltaTime;

    void Start() {
        DontDestroyOnLoad(gameObject);
        fight = gameObject.GetComponent<Fight>();
        // Unity does not call Update on a disabled component, so the clock cannot tick until the
        // component is enabled again.
        fight.enabled = false;
    }

    void Update() {
        // Parsed as (Main exists and is paused) or (ticking is off); either one skips the frame.
        if (Main.Instance != null && Main.Instance.IsPause || !isTick)
            return;
        deltaTime = Time.time - lastTickTime;
        if (deltaTime < 0.5f)
            return;
        lastTickTime = Time.time;
        ClockTick();
    }

    public void StartClockTick(float second) {
        isTick = true;
        lastTickTime = Time.time;
        MBattle.Instance.battleTime = second;
    }

    void ClockTick() {
        //CD
        UIBattle.Instance.SkillCD();
        //倒计时
        if (MBattle.Instance.dieCD > 0) {
            // Subtracts the real time since the previous tick, 0.5 s or more, so a slow frame
            // still counts in full.
            MBattle.Instance.dieCD -= deltaTime;
            UIBattleDie.Instance.Refresh();
            if (MBattle.Instance.dieCD <= 0) {
                isTick = false;
            }
        } else if (MBattle.Instance.battleTime > 0) {
            MBattle.Instance.battleTime -= deltaTime;
            UIBattle.Instance.RefreshTime();
            if (MBattle.Instance.battleTime <= 0) {
                isTick = false;
            }
        }
    }

    public IEnumerator Think() {
        while (isThink) {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            CAI.Instance.Think();
        }
    }

    public void StartThink() {
        if (!isThink) {
            isThink = true;
            StartCoroutine(Think());
        }
    }

    public void StopThink() {
        if (isThink) {
            isThink = false;
            // Stops every coroutine on this component, not just Think.
            StopAllCoroutines();
        }
    }
}
