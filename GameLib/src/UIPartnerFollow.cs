/*
 * Makes a companion actor trail its owner. Init places the companion near the owner and starts a
 * repeating 0.2 s check in SelectAction. When the owner is more than 1.5 units away on the ground
 * plane, SelectAction picks a new destination on a ring around the owner and sets Follow as the
 * per-frame action. Update runs that action every frame. Follow moves and turns the companion
 * toward desPos and clears the action on arrival, which leaves it idling.
 */
using UnityEngine;

public class UIPartnerFollow : UMecAnimCtrl
{
    private const float dist2meet = 1.5f;
    private static float checkTime = 0.2f;

    private delegate void Action();

    private EActor owner;
    private EActor eActor;
    private float dist;
    private float idleTime = 0f;
    private float followTime = 0f;
    private float hightOffset = 1.8f;
    /// <summary>
    /// Static, so both curves are built by the first Init and then shared by every instance.
    /// </summary>
    private static AnimationCurve[] speedCurve;

    /// <summary>
    /// Null means the companion is not following; SelectAction sets it and Follow clears it on
    /// arrival.
    /// </summary>
    private Action mAction;
    private float speedFix;

    public void Init(EActor eActor, EActor owner)
    {
        Init();
        this.owner = owner;
        this.eActor = eActor;
        eActor.type = ActorType.Hero;
        // Starts on the 1.5 ring around the owner, 2.3 units above it.
        eActor.curPos = LUtil.RingPos(owner.curPos, dist2meet) + Vector3.up * 2.3f;
        eActor.xform.position = eActor.curPos;
        eActor.BaseAttr.speed = owner.BaseAttr.speed * 2;
        LSingleton<CBuff>.Instance.Figure(eActor, false);
        // Actor 201 is placed at terrain height with no lift; every other actor floats 1.8 above
        // the terrain.
        if (eActor.actorId == 201)
            hightOffset = 0f;
        else 
            hightOffset = 1.8f;

        if (speedCurve == null)
        {
            speedCurve = new AnimationCurve[2];
            Keyframe[] keys;
            keys = new Keyframe[4] { 
                new Keyframe(0f, 0.5f), 
                new Keyframe(1.4f, 0.8f),
                new Keyframe(2f, 0.5f),
                new Keyframe(2.5f, 1f) 
            };
            speedCurve[0] = new AnimationCurve(keys);
            keys = new Keyframe[4] { 
                new Keyframe(0f, 1f), 
                new Keyframe(1f, 1.5f), 
                new Keyframe(2f, 2.5f), 
                new Keyframe(2.5f, 1.5f) 
            };
            speedCurve[1] = new AnimationCurve(keys);
        }

        // The first check runs after 1 s and then every checkTime seconds, independent of the
        // frame rate.
        InvokeRepeating("SelectAction", 1f, checkTime);
        RegisterAnimEvent(UState.Show, false, _OnShowEnd);
    }

    private void _OnShowEnd(AnimData animData)
    {
        // Ignores the event until the show clip has fully played.
        if (animData.NormalizedTime < 1.0) 
            return;

        switch ((UShow)animData.Act)
        {
            case UShow.Greet:
                PlayIdle();
                break;
            case UShow.Appear:
                PlayIdle(UIdle.Appear);
                break;
            default:
                LUtil.LogError("UShow error type" + (UShow)animData.Act);
                break;
        }
    }

    public void SetDest(Vector3 dest, bool sendMsg = true)
    {
        // The destination's height comes from the terrain plus the offset, so a y value from the
        // caller is discarded.
        dest.y = LSingleton<MScene>.Instance.GetTerrainHeight(dest, 0f) + hightOffset;
        eActor.desPos = dest;
        // Direction is taken from the current position, and Follow turns toward it.
        eActor.dir = (dest - eActor.xform.position).normalized;
    }

    private void SelectAction()
    {
        if (owner.xform == null || eActor.xform == null)
            return;

        var pos1 = eActor.xform.position;
        pos1.y = 0;
        var pos2 = owner.xform.position;
        pos2.y = 0;
        dist = Vector3.Distance(pos1, pos2);

        // A check over 1.5 starts Follow with followTime 0 unless it is already running, so the
        // speed curve keeps advancing while the owner stays away.
        if (dist > dist2meet)
        {
            SetDest(LUtil.RingPos(owner.xform.position, dist2meet));
            // PlayMove and the timer reset happen only when no follow is running, so repeated
            // checks don't restart the speed curve.
            if (mAction == null)
            {
                PlayMove();
                followTime = 0;
            }
            mAction = Follow;
        }
    }

    void Update()
    {
        if (mAction != null)
            mAction();
    }

    private void Follow()
    {
        if (owner.xform == null || eActor.xform == null)
            return;

        followTime += Time.deltaTime;
        var pos1 = eActor.xform.position;
        pos1.y = 0;
        var pos2 = eActor.desPos;
        pos2.y = 0;
        dist = Vector3.Distance(pos1, pos2);

        // Distance is measured to desPos, so the companion snaps to desPos and
        // idles once it is within 0.1 of it on the ground plane.
        if (dist < 0.1f)
        {
            eActor.xform.position = eActor.desPos;
            PlayIdle();
            mAction = null;
        }
        else
        {
            // setup speed curve
            if (followTime > 2.5f)
            {
                // After 2.5 s the second curve repeats every 2.5 s; followTime 3.1 samples it at
                // 0.6, a factor between 1 and 1.5 of runspeed.
                speedFix = speedCurve[1].Evaluate(followTime % 2.5f) * eActor.FinalAttr.runspeed;
            }
            else
            {
                speedFix = speedCurve[0].Evaluate(followTime) * eActor.FinalAttr.runspeed;
            }

            // MoveTowards never overshoots desPos, so the step ends at most on the target.
            var nPos = Vector3.MoveTowards(eActor.xform.position, eActor.desPos, speedFix * Time.deltaTime);
            nPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(nPos, hightOffset);
            eActor.xform.position = nPos;

            // rotation follow actor's direction
            var angle = Vector3.Angle(eActor.xform.forward, eActor.dir);
            if (angle > .5f && eActor.dir != Vector3.zero)
            {
                // Turns only a fraction of the way each frame, and skips small angles or a zero
                // direction.
                eActor.xform.localRotation = Quaternion.Lerp(eActor.xform.rotation, Quaternion.LookRotation(eActor.dir), Time.deltaTime * 2.5f);
            }
        }
    }
}
