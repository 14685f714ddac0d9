/*
 * Runs one live hit area for a skill stage: a trigger box or sphere placed relative to its caster,
 * moved along a path, and used to collect the actors it touches. Init caches the transform and
 * both colliders; SetInfo then positions, parents and sizes the area and starts DelayFx and
 * DelayHit. DelayHit waits hitDelay, starts the movement coroutine picked by castAi, and then does
 * one of three things: enables a collider for hitDura, polls with MultiRangeCheck every hitGap, or
 * runs a single RangeCheck. Hits pass through DamageCalcula into Id2Info, which is flushed in
 * batches to CFight.ReqCalcHurt with timeSeed and index. Over stops the coroutines, flushes the
 * batch and despawns the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class UISkillTrigger : MonoBehaviour
{
    /// <summary>
    /// Pitch in degrees added at the start of a Parabola flight; it is scaled down by the fraction
    /// of distance left.
    /// </summary>
    private const int MaxElevation = 60;
    /// <summary>
    /// Record for one hit target: the target's own incremented mIndex and its position at hit time,
    /// sent with the hurt request.
    /// </summary>
    public class HitInfo
    {
        public uint index;
        public Vector3 pos;
        public HitInfo(uint index, Vector3 pos)
        {
            this.index = index;
            this.pos = pos;
        }
    }
    /// <summary>
    /// Pending hits keyed by actor id that have not been sent yet; while a key is present, that
    /// actor cannot be added again to the same batch.
    /// </summary>
    Dictionary<uint, HitInfo> Id2Info = new Dictionary<uint, HitInfo>();
    /// <summary>
    /// Static, so it is shared by every instance; it is set once, on the first SetInfo.
    /// </summary>
    static int layermask;
    private AssetHandler m_FxHanlder;
    private GameObject m_GO;
    private BoxCollider box;
    private SphereCollider sphere;
    /// <summary>
    /// Taken from owner.SetTimeSeed(0) when the first hit of a batch is recorded, and passed with
    /// every ReqCalcHurt for that batch.
    /// </summary>
    private uint timeSeed;
    /// <summary>
    /// Serial number for this cast, drawn from the owner's mIndex counter in SetInfo.
    /// </summary>
    private uint index;
    public EActor target;
    private ECsvSkill skill;
    private ECsvSkillStage skillStage;
    public float startTime;
    public Transform xform;
    public EActor owner;
    public Vector3 dest;
    /// <summary>
    /// Must run before SetInfo, which uses xform, box and sphere; the GameObject needs both a
    /// BoxCollider and a SphereCollider.
    /// </summary>
    public void Init()
    {
        this.xform = this.GetComponent<Transform>();
        this.m_GO = this.xform.gameObject;
        box = m_GO.GetComponent<BoxCollider>();
        sphere = m_GO.GetComponent<SphereCollider>();
        box.isTrigger = true;
        sphere.isTrigger = true;
    }
    /// <summary>
    /// num is this trigger's slot among castMax siblings. Rotation happens before the cast offset,
    /// so the offset follows the fanned-out forward direction.
    /// </summary>
    public void SetInfo(ECsvSkillStage skillStage, EActor owner, Vector3 dest, int num)
    {
        target = null;
        this.dest = dest;
        this.owner = owner;
        this.skillStage = skillStage;
        this.skill = owner.eSkill.infos[skillStage.fid].skill;
        // Both colliders start off; DelayHit switches one on once hitDelay has passed.
        box.enabled = false;
        sphere.enabled = false;
        Id2Info.Clear();
        // Pre-increments the owner's counter, so each trigger cast by the same owner gets a
        // different index.
        index = ++owner.mIndex;
        if (layermask == 0)
        {
            layermask = 3670016;
        }
        SetRotate(num);
        // Rand picks a point near the current position within castOffset; any other kind pushes
        // the trigger forward by castOffset.
        if (skillStage.castStart == SkillCastKind.Rand)
        {
            xform.position = LUtil.RandPos(xform.position, skillStage.castOffset);
        } else {
            xform.position += xform.forward * skillStage.castOffset;
        }
        // Rand randomizes the destination around the already offset position; Dot and SmartDir
        // turn the trigger to face dest.
        if (skillStage.castEnd == SkillCastKind.Rand)
        {
            this.dest = LUtil.RandPos(xform.position, skillStage.castOffset);
        }else if (skillStage.castEnd == SkillCastKind.Dot || skillStage.castEnd == SkillCastKind.SmartDir)
        {
            xform.LookAt(dest);
        }
        // Bind follows the owner's transform. The rotating kinds are parented to owner.origin, and
        // castArg sets their starting yaw.
        if (skillStage.castAi == SkillCastAi.Bind)
        {
            xform.parent = owner.xform;
        }else if(skillStage.castAi == SkillCastAi.RotateAround || skillStage.castAi == SkillCastAi.RotateTrack)
        {
            xform.parent = owner.origin;
            if (skillStage.castArg != 0)
            {
                xform.Rotate(Vector3.up, skillStage.castArg);
            }
        }else if(skillStage.castAi == SkillCastAi.Parabola)
        {
            // maxDist is floored at 1 so Parabola's ratio always has a usable divisor. For castEnd
            // other than Rand or Target, dest is re-placed straight ahead at that distance; for
            // example, a point 5 units away off to the side becomes the point 5 units along
            // forward.
            if(skillStage.castEnd != SkillCastKind.Rand && skillStage.castEnd != SkillCastKind.Target)
            {
                maxDist = Vector3.Distance(this.xform.position, this.dest);
                if (maxDist < 1f)
                {
                    maxDist = 1f;
                }
                this.dest = xform.position + xform.forward * maxDist;
            }
            else
            {
                maxDist = Vector3.Distance(this.xform.position, this.dest);
                if (maxDist < 1f)
                {
                    maxDist = 1f;
                }
            }
        }
        // For Rect, the box is rWidth wide, 2 high and rLen long, centred at half its length so it
        // starts at the origin; with rLen 6 the centre is at z 3 and the box spans z 0 to 6. Cone
        // and Cycl use a sphere of radius rWidth raised by one unit.
        rWidth = skillStage.rWidth;
        rLen = skillStage.rArg1;
        switch (skillStage.rType)
        {
            case SkillRange.None:
                box.size = Vector3.zero;
                box.center = Vector3.zero;
                sphere.radius = 0;
            break;
            case SkillRange.Rect:
                box.size = new Vector3(rWidth, 2, rLen);
                box.center = new Vector3(0, 1.1f, rLen * 0.5f);
                sphere.radius = 0f;
            break;
            case SkillRange.Cone:
            case SkillRange.Cycl:
                box.size = Vector3.zero;
                sphere.radius = rWidth;
                sphere.center = Vector3.up;
            break;
            default:
            LUtil.LogError("SkillStage CSV Error RangeType " + skillStage.rType + ", Id: " + skillStage.id);
            break;
        }
        // Both values at zero mark the cone edges as not computed yet, so AngleCheck rebuilds them
        // from the new forward on first use.
        coneCross1 = coneCross2 = 0;
        if (skillStage.atkFx != 0)
        {
            // Both coroutines are started by name, so StopCoroutineAll can stop them by the same
            // names.
            StartCoroutine("DelayFx");
        }
        StartCoroutine("DelayHit");
        // enabled serves as the live flag checked by DamageCalcula, by Over and by every movement
        // loop.
        enabled = true;
    }
    /// <summary>
    /// Spreads castMax triggers evenly across castAngle. With castAngle 60 and castMax 3, num 0, 1
    /// and 2 give yaws of -30, 0 and 30. With castMax 1 or less, the full castAngle is applied as
    /// one yaw.
    /// </summary>
    void SetRotate(int num)
    {
        if (skillStage.castAngle != 0)
        {
            if (skillStage.castMax > 1)
            {
                float elevation = -skillStage.castAngle / 2 + skillStage.castAngle / (skillStage.castMax - 1) * num;
                xform.Rotate(Vector3.up, elevation);
            }
            else
            {
                xform.Rotate(Vector3.up, skillStage.castAngle);
            }
        }
    }
    /// <summary>
    /// Physics contacts count only when hitDura is nonzero and hitGap is zero, which is the mode
    /// where DelayHit enables the collider; polled modes go through RangeCheck instead.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isLastSkill(false))
        {
            DamageCalcula(other.transform);
        }
    }
    /// <summary>
    /// Cached cone edge directions and their cross signs, plus the query buffers and range sizes
    /// shared with SetInfo.
    /// </summary>
    float coneCross1;
    float coneCross2;
    Vector3 coneDir1;
    Vector3 coneDir2;
    Collider[] cols;
    float rWidth;
    float rLen;
    RaycastHit[] hits;
    /// <summary>
    /// Manual overlap query, used for a one-shot hit and for each MultiRangeCheck tick; everything
    /// it collects goes out in one ReqCalcHurt.
    /// </summary>
    void RangeCheck()
    {
        switch (skillStage.rType)
        {
            case SkillRange.Rect:
            // Query sphere is centered on the box and its radius is half the box diagonal, an outer
            // bound; the box bounds test below then filters the results.
            float v = 0.5f * Mathf.Sqrt(rWidth * rWidth + rLen * rLen + 4f);
            // With rWidth 2 and rLen 4 the radius is 0.5·√24 ≈ 2.45; the 4 under the root is the
            // box height of 2, squared. The box centre is converted to world space.
            Vector3 pos = xform.TransformPoint(box.center);
            cols = Physics.OverlapSphere(pos, v, layermask);
            // The box is enabled only while its bounds are compared, then switched off again.
            box.enabled = true;
            foreach (Collider col in cols)
            {
                if (box.bounds.Intersects(col.bounds))
                {
                    DamageCalcula(col.transform);
                }
            }
            box.enabled = false;
            break;

            case SkillRange.Cone:
            // The query sphere starts one unit behind the trigger and is one unit larger, so
            // targets near the apex still reach AngleCheck.
            cols = Physics.OverlapSphere(m_GO.transform.position - m_GO.transform.forward, rWidth + 1.0f, layermask);
            foreach (Collider col in cols)
            {
                DamageCalcula(col.transform);
            }
            break;

            case SkillRange.Cycl:
            cols = Physics.OverlapSphere(m_GO.transform.position, rWidth, layermask);
            foreach (Collider col in cols)
            {
                DamageCalcula(col.transform);
            }
            break;
        }
        // Sends whatever this pass collected and empties the batch.
        if (Id2Info.Count > 0)
        {
            LSingleton<CFight>.Instance.ReqCalcHurt(owner, skillStage, timeSeed, index, Id2Info);
            Id2Info.Clear();
        }
    }
    bool flag;
    /// <summary>
    /// Finds the actor by parsing the GameObject name as its id; a name that does not parse leaves
    /// id 0. Inactive actors are skipped unless the skill type is Ex. The camp filter and, for
    /// cones, the angle filter come next.
    /// </summary>
    void DamageCalcula(Transform other)
    {
        if (!enabled)
        {
            return;
        }
        uint id;
        uint.TryParse(other.gameObject.name, out id);
        EActor actor = LSingleton<MScene>.Instance.Get(id);
        if (actor == null || (!actor.isActive && skill.type != SkillType.Ex))
        {
            return;
        }
        if (!STag.DamageEffive(owner, actor, skillStage.targetCamp))
        {
            return;
        }
        if (skillStage.rType == SkillRange.Cone && !AngleCheck(other))
        {
            return;
        }
        // The seed is taken only for the first entry, so every hit in one request shares it.
        if (Id2Info.Count <= 0)
        {
            timeSeed = (uint)owner.SetTimeSeed(0);
        }
        // CFight.DamageCalcula runs only for actors not already in the batch. When NeedSendMsg is
        // false, the hit is calculated but adds no entry.
        if (!Id2Info.ContainsKey(actor.id) && CFight.DamageCalcula(owner, actor, skillStage, this))
        {
            if (LSingleton<MBattle>.Instance.NeedSendMsg(owner, actor))
            {
                Id2Info[actor.id] = new HitInfo(++actor.mIndex, actor.xform.position);
            }
            // CastSet Over ends the trigger at the first accepted hit. Otherwise, in
            // collider-event mode, each hit is sent as soon as it happens.
            if (skillStage.CastSet(SkillCastSet.Over))
            {
                Over();
            }
            else if (isLastSkill(false))
            {
                LSingleton<CFight>.Instance.ReqCalcHurt(owner, skillStage, timeSeed, index, Id2Info);
                Id2Info.Clear();
            }
        }
    }
    /// <summary>
    /// Builds two edge directions by turning forward by rArg1 and rArg2. A direction is on the
    /// wrong side of an edge when its cross with that edge has the opposite sign to the cross
    /// between the edges. Targets closer than 2 units always pass.
    /// </summary>
    bool AngleCheck(Transform other)
    {
        if (coneCross1 == 0 && coneCross2 == 0)
        {
            flag = skillStage.rArg1 - skillStage.rArg2 >= 180f ? true : false;
            coneDir1 = LUtil.AxesTransfer(xform.forward, skillStage.rArg1);
            coneDir2 = LUtil.AxesTransfer(xform.forward, skillStage.rArg2);
            coneCross1 = LUtil.Cross(coneDir1, coneDir2);
            coneCross2 = LUtil.Cross(coneDir2, coneDir1);
        }
        Vector3 dir = other.position - xform.position;
        if (dir.magnitude < 2f)
        {
            return true;
        }
        bool result = LUtil.Cross(coneDir1, dir.normalized) * coneCross1 < 0 || LUtil.Cross(coneDir2, dir.normalized) * coneCross2 < 0;
        // When the span is under 180, a target passes only if it is inside both edges; when flag
        // is set, the test is inverted.
        if ((flag && !result) || (!flag && result))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Frame time scaled by timeScale; only Parabola steps with this, while the other loops use
    /// LUtil.InvokeGap.
    /// </summary>
    private float InvokeGap
    {
        get
        {
            return Time.deltaTime * Time.timeScale;
        }
    }
    /// <summary>
    /// Every ten gaps, resets the local position and forward to the values captured at the start,
    /// until the trigger is disabled.
    /// </summary>
    IEnumerator KeepLocation()
    {
        Vector3 pos = xform.localPosition;
        Vector3 dir = xform.forward;
        while (enabled)
        {
            yield return new WaitForSeconds(LUtil.InvokeGap * 10f);
            xform.localPosition = pos;
            xform.forward = dir;
        }
    }
    /// <summary>
    /// dest lies castVel·hitDura ahead, for example 10·0.5 = 5 units; MoveTowards stops at dest
    /// without overshooting.
    /// </summary>
    public IEnumerator RayMove()
    {
        dest = xform.position + skillStage.castVel * xform.forward * skillStage.hitDura;
        while (enabled)
        {
            xform.position = Vector3.MoveTowards(xform.position, dest, skillStage.castVel * LUtil.InvokeGap);
            yield return new WaitForSeconds(LUtil.InvokeGap);
        }
    }
    /// <summary>
    /// Flies out for castArg seconds, turns around, and flies back for hitDura minus castArg. With
    /// castArg 0.3 and hitDura 1, that is 0.3 s out and 0.7 s back. Both loops run on their own
    /// timers rather than on enabled.
    /// </summary>
    public IEnumerator RayBack()
    {
        float sum = skillStage.castArg;
        dest = xform.position + skillStage.castVel * xform.forward * sum;
        while (sum > 0f)
        {
            xform.position = Vector3.MoveTowards(xform.position, dest, skillStage.castVel * LUtil.InvokeGap);
            sum -= LUtil.InvokeGap;
            yield return new WaitForSeconds(LUtil.InvokeGap);
        }
        sum = skillStage.hitDura - skillStage.castArg;
        this.xform.forward = -this.xform.forward;
        dest = xform.position + skillStage.castVel * xform.forward * sum;
        while (sum > 0f)
        {
            xform.position = Vector3.MoveTowards(xform.position, dest, skillStage.castVel * LUtil.InvokeGap);
            sum -= LUtil.InvokeGap;
            yield return new WaitForSeconds(LUtil.InvokeGap);
        }
    }
    /// <summary>
    /// Each frame aims at dest, then pitches up by the share of distance left times 60: 60° at the
    /// start, 30° halfway, near 0° at arrival, which makes the arc. The step is capped at curDist −
    /// 0.1 so it never overshoots, and the loop ends under 0.15.
    /// </summary>
    public IEnumerator Parabola()
    {
        while (enabled)
        {
            xform.LookAt(this.dest);
            curDist = Vector3.Distance(this.xform.position, this.dest);
            float offset = curDist / maxDist * MaxElevation;
            xform.rotation = xform.rotation * Quaternion.Euler(-offset, 0, 0);
            if (curDist < 0.15f)
            {
                break;
            }
            xform.Translate(Vector3.forward * Mathf.Min(skillStage.castVel * InvokeGap, curDist - 0.1f));
            yield return null;
        }
        if (this.skillStage.CastSet(SkillCastSet.Over))
        {
            this.Over();
        }
    }
    /// <summary>
    /// Spins in place at castVel degrees per second.
    /// </summary>
    public IEnumerator Rotate()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            xform.Rotate(Vector3.up, skillStage.castVel * LUtil.InvokeGap);
        }
    }
    /// <summary>
    /// Orbits the owner's position at castVel degrees per second and stops once the owner has no
    /// transform.
    /// </summary>
    public IEnumerator RotateAround()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            if (owner.xform != null)
            {
                xform.RotateAround(owner.xform.position, Vector3.up, skillStage.castVel * LUtil.InvokeGap);
            }
            else
            {
                break;
            }
        }
    }
    /// <summary>
    /// The first loop searches every TrackGap within castArg; the second homes in on the target. If
    /// the target's hp reaches 0 or it loses its transform, the trigger keeps flying along its last
    /// heading.
    /// </summary>
    public IEnumerator TrackTarget()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(LUtil.TrackGap);
            if(owner.ctrl != null)
            {
                target = owner.ctrl.FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, skillStage.castArg, -1);
            }
            if (target != null)
            {
                break;
            }
        }
        while (enabled)
        {
            if (target.FinalAttr.hp > 0 && target.xform != null)
            {
                xform.LookAt(target.xform);
            }
            xform.Translate(skillStage.castVel * xform.forward * LUtil.InvokeGap,Space.World);
            yield return new WaitForSeconds(LUtil.InvokeGap);
        }
    }
    /// <summary>
    /// Orbits until a search finds a target, then unparents and flies at the orbit's linear speed:
    /// castVel degrees per second × π/180 × radius castOffset. For example, 180°/s at radius 2
    /// gives about 6.28 units per second.
    /// </summary>
    public IEnumerator RotateTrack()
    {
        float trackTime = 0;
        while (enabled)
        {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            trackTime += LUtil.InvokeGap;
            if (owner.xform != null)
            {
                xform.RotateAround(owner.xform.position, Vector3.up, skillStage.castVel * LUtil.InvokeGap);
            }
            if (trackTime > LUtil.TrackGap)
            {
                trackTime = 0;
                if (owner.ctrl != null)
                {
                    target = owner.ctrl.FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, skillStage.castArg, -1);
                }
                if (null != target)
                {
                    break;
                }
            }
        }
        float speed = Mathf.Abs(skillStage.castVel * Mathf.PI * skillStage.castOffset / 180);
        xform.parent = null;
        while (enabled)
        {
            if (target.FinalAttr.hp > 0 && target.xform != null)
            {
                xform.LookAt(target.xform);
            }
            xform.Translate(speed * xform.forward * LUtil.InvokeGap, Space.World);
            yield return new WaitForSeconds(LUtil.InvokeGap);
        }
    }
    /// <summary>
    /// Moves the owner to the trigger's position using the end of the path found from the owner. If
    /// no path is found, the owner stays where it is. owner.ctrl must not be null.
    /// </summary>
    void Blink()
    {
        Queue<Vector3> points = new Queue<Vector3>();
        Vector3 source = xform.position;

        if (owner.xform != null)
        {
            source = owner.xform.position;
        }

        dest = xform.position;
        bool flag = LSingleton<CScene>.Instance.CalcPath(source, dest, ref points);
        if (flag)
        {
            Vector3[] vectorArray = points.ToArray();
            dest = vectorArray[vectorArray.Length - 1];
        }
        else
        {
            dest = source;
        }
        owner.ctrl.SetPos(dest);
    }
    /// <summary>
    /// Moves the active collider up one unit for one gap and then back, after the same kind of
    /// wait.
    /// </summary>
    public IEnumerator UpToEnter()
    {
        if (skillStage.rType == SkillRange.Cone || skillStage.rType == SkillRange.Cycl)
        {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            sphere.center += Vector3.up;
            yield return new WaitForSeconds(LUtil.InvokeGap);
            sphere.center -= Vector3.up;
        }
        else
        {
            yield return new WaitForSeconds(LUtil.InvokeGap);
            box.center += Vector3.up;
            yield return new WaitForSeconds(LUtil.InvokeGap);
            box.center -= Vector3.up;
        }
    }
    /// <summary>
    /// StopCoroutine with a name only stops coroutines that were started with that same name.
    /// </summary>
    public void StopInvokeAll()
    {
        StopCoroutine("RayMove");
        StopCoroutine("Rotate");
        StopCoroutine("RotateAround");
        StopCoroutine("TrackTarget");
    }
    public void StopCoroutineAll()
    {
        StopCoroutine("DelayHit");
        StopCoroutine("DelayFx");
        StopCoroutine("MultiRangeCheck");
    }
    /// <summary>
    /// startTime marks the moment hits begin. Triggers that do not hold are removed from the
    /// owner's list here; Bind and None triggers are removed in Over.
    /// </summary>
    public IEnumerator DelayHit()
    {
        yield return new WaitForSeconds(skillStage.hitDelay);
        startTime = Time.time;
        if (!NeedHold())
        {
            owner.ctrl.DelTrigger(skillStage.fid, xform.GetInstanceID());
        }
        // If the trigger was disabled or hidden during the delay, it ends at once.
        if (!enabled || !m_GO.activeInHierarchy)
        {
            Over();
            yield break;
        }
        switch (skillStage.castAi)
        {
            case SkillCastAi.None:
            if (skillStage.castAi != SkillCastAi.Bind)
            {
                StartCoroutine("UpToEnter");
            }
            break;

            case SkillCastAi.RayOut:
            StartCoroutine("RayMove");
            break;

            case SkillCastAi.RayIn:
            xform.position = xform.position + xform.forward * skillStage.castArg;
            xform.forward = -xform.forward;
            StartCoroutine("RayMove");
            break;

            case SkillCastAi.RayBack:
            StartCoroutine("RayBack");
            break;

            case SkillCastAi.Rotate:
            StartCoroutine("Rotate");
            break;

            case SkillCastAi.RotateAround:
            StartCoroutine("RotateAround");
            break;

            case SkillCastAi.Track:
            StartCoroutine("TrackTarget");
            break;

            case SkillCastAi.Parabola:
            StartCoroutine("Parabola");
            break;

            case SkillCastAi.RotateTrack:
            StartCoroutine("RotateTrack");
            break;

            case SkillCastAi.Blink:
            Blink();
            break;
        }

        // A nonzero hitDura either polls every hitGap or enables a collider, and Over runs when
        // hitDura runs out. A zero hitDura does one RangeCheck and ends.
        if (isLastSkill())
        {
            if (skillStage.hitGap > 0)
            {
                StartCoroutine("MultiRangeCheck");
            }
            else
            {
                switch (skillStage.rType)
                {
                    case SkillRange.Cone:
                    case SkillRange.Cycl:
                    sphere.enabled = true;
                    break;

                    case SkillRange.Rect:
                    box.enabled = true;
                    break;

                    default:
                    break;
                }
            }
            yield return new WaitForSeconds(skillStage.hitDura);
            Over();
        }
        else
        {
            RangeCheck();
            Over();
        }
    }
    /// <summary>
    /// Repeats RangeCheck every hitGap until Over disables the trigger.
    /// </summary>
    public IEnumerator MultiRangeCheck()
    {
        while (enabled)
        {
            RangeCheck();
            if (Id2Info.Count > 0)
            {
                LSingleton<CFight>.Instance.ReqCalcHurt(owner, skillStage, timeSeed, index, Id2Info);
                Id2Info.Clear();
            }
            yield return new WaitForSeconds(skillStage.hitGap);
        }
    }
    /// <summary>
    /// Does nothing when SConfig.IsFightFx is off. With the Cross flag, the owner's collider is
    /// switched off; Over switches it back on.
    /// </summary>
    public IEnumerator DelayFx()
    {
        if (!SConfig.IsFightFx)
        {
            yield break;
        }

        yield return new WaitForSeconds(skillStage.atkDelay);
        BulletFxCreate(skillStage.atkFx);
        if (skillStage.ActSet(SkillActSet.Cross))
        {
            if(owner.ctrl != null)
            {
                owner.ctrl.collider.enabled = false;
            }
        }
    }
    /// <summary>
    /// A following effect is parented to the trigger with its local offset1. Otherwise the offset
    /// is turned into a world point, the trigger's rotation is copied, and no parent is set.
    /// </summary>
    public void BulletFxCreate(uint id)
    {
        if (id == 0)
        {
            return;
        }
        ECsvFx extra = LSingleton<MCsv>.Instance.Get<ECsvFx>(id);
        if (extra == null)
        {
            LUtil.LogError("FxCsv Missing Id " + id);
            return;
        }
        Transform parent = null;
        Vector3 offset = extra.offset1;
        Vector3 rotate = Vector3.zero;
        if (extra.follow)
        {
            parent = xform;
        }
        else
        {
            offset = xform.position + xform.TransformDirection(offset);
            rotate = xform.eulerAngles;
        }
        m_FxHanlder = AssetManager<FxManager>.Instance.ReqEasySpawn(id, offset, rotate, parent, new AssetHandler.AssetHandlerCallBack(AssetManager<FxManager>.Instance.OnAvatarFxCallBack), owner.avatar);
    }
    /// <summary>
    /// The enabled guard makes repeat calls do nothing. Unless force is set, Next starts
    /// stages[skillStage.stage] at this trigger's position and rotation when the list has that many
    /// entries.
    /// </summary>
    public void Over(bool force = false)
    {
        if (!enabled)
        {
            return;
        }
        if (!force)
        {
            if (owner.ctrl != null && skillStage.CastSet(SkillCastSet.Next) && owner.eSkill.infos[skillStage.fid].stages.Count > skillStage.stage)
            {
                owner.ctrl.StartCoroutine(owner.ctrl.BulletDelayGoSkill(owner.eSkill.infos[skillStage.fid].stages[skillStage.stage], xform.position, xform.rotation));
            }
        }
        if (skillStage.ActSet(SkillActSet.Cross))
        {
            if (owner.ctrl != null)
            {
                owner.ctrl.collider.enabled = true;
            }
        }
        StopInvokeAll();
        StopCoroutineAll();
        box.enabled = false;
        sphere.enabled = false;
        if (m_FxHanlder != null)
        {
            // The despawn delay comes from the stage timings: atkDelay − hitDelay − hitDura.
            AssetManager<FxManager>.Instance.ReqSkillDespawn(m_FxHanlder, skillStage.atkDelay - skillStage.hitDelay - skillStage.hitDura);
            m_FxHanlder = null;
        }
        if (NeedHold())
        {
            owner.ctrl.DelTrigger(skillStage.fid, xform.GetInstanceID());
        }
        // A request is sent even with no hits when the stage has atkBuffs to apply.
        if (Id2Info.Count > 0 || skillStage.atkBuffs.Count > 0)
        {
            LSingleton<CFight>.Instance.ReqCalcHurt(owner, skillStage, timeSeed, index, Id2Info);
        }
        Id2Info.Clear();
        // The object is returned to SkillManager before enabled goes false, which ends every loop
        // still running.
        LSingleton<SkillManager>.Instance.Despawn(xform);
        enabled = false;
    }
    /// <summary>
    /// With includeMulti, any nonzero hitDura counts; without it, hitGap must also be zero, which
    /// is the collider-event mode.
    /// </summary>
    bool isLastSkill(bool includeMulti = true)
    {
        if (includeMulti)
        {
            return skillStage.hitDura != 0;
        }
        else
        {
            return skillStage.hitDura != 0 && skillStage.hitGap == 0;
        }
    }
    /// <summary>
    /// Bind and None triggers stay registered with the owner's controller until Over.
    /// </summary>
    bool NeedHold()
    {
        return skillStage.castAi == SkillCastAi.Bind || skillStage.castAi == SkillCastAi.None;
    }
    /// <summary>
    /// Parabola's remaining and starting distances; maxDist is set in SetInfo.
    /// </summary>
    private float curDist;
    private float maxDist;
    private float atkDist;
}
