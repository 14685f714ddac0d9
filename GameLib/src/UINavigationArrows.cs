/*
 * Turns a UI arrow toward the next waypoint of a path from the battle actor to a target, easing
 * the arrow at mSpeed degrees per second. Init stores the arrow objects and adds a ping-pong alpha
 * tween once, and Reset plans a new path through CScene.FindPath and snaps the arrow to it. Update
 * then turns the arrow each frame along the shorter way and dequeues the next waypoint once the
 * actor is within distance of the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UINavigationArrows : MonoBehaviour
{
    public float distance = 4f;
    public float mSpeed = 100f;

    public Vector3 mTarget;

    private float mPreDegree = 0;

    private Queue<Vector3> QueuePoints;


    GameObject mArrowsParentObj;
    FUISprite mArrowsObj;
    TweenAlpha mArrowsTa = null;

    public float mTo = 0f;

    private void Update()
    {
        if (Main.Instance.SceneLoader.IsSceneLoading)
            return;

        Vector3 dic = mTarget - LSingleton<MBattle>.Instance.eActor.xform.localPosition;

        Vector2 forward = new Vector2(dic.x, dic.z);
        float targetDegree = CalcDegree(ref forward);
        // Maps angles to (0, 360]: -30 becomes 330, and 0 becomes 360.
        targetDegree = targetDegree > 0 ? targetDegree : targetDegree + 360;

        // When the arrow is already aligned, only the waypoint advance is done.
        if (targetDegree == mPreDegree)
        {
            if (forward.magnitude < distance && QueuePoints.Count > 0)
                mTarget = QueuePoints.Dequeue();
            return;
        }

        float deltaRotation = targetDegree - mPreDegree;

        //保证旋转的方向正确
        if (deltaRotation > 180)
        {
            deltaRotation = deltaRotation - 360;
        }
        if (deltaRotation < -180)
        {
            deltaRotation = deltaRotation + 360;
        }

        float offsetDegree = Time.deltaTime * mSpeed;
        //处理交界时计算不准确问题
        if (Mathf.Abs(deltaRotation) < offsetDegree)
        {
            mPreDegree = targetDegree;
        }
        else
        {
            offsetDegree = deltaRotation > 0 ? offsetDegree : -offsetDegree;
            mPreDegree += offsetDegree;

            mPreDegree = mPreDegree < 0 ? mPreDegree + 360 : mPreDegree > 360 ? mPreDegree - 360 : mPreDegree;
        }

        mArrowsParentObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, mPreDegree));

        //获取下一个目标点
        if (forward.magnitude < distance)
        {
            if (QueuePoints.Count > 0)
                mTarget = QueuePoints.Dequeue();
        }
    }

    /// <summary>
    /// 根据传入向量计算出指向该向量的旋转角度
    /// </summary>
    /// <param name="forward"></param>
    /// <returns></returns>
    private static float CalcDegree(ref Vector2 forward)
    {
        // The vector goes through LUtil.AxesTransfer2 with 45 before its angle is taken.
        Vector2 dircetion = LUtil.AxesTransfer2(forward, 45);
        Vector2 vector = dircetion.normalized;

        // Asin gives -90..90; mirroring negative x into 90..270 covers the full circle, and
        // subtracting 90 gives a result in [-180, 180].
        float rotation = Mathf.Asin(vector.y) * 57.29578f;

        if (vector.x < 0)
            rotation = 180 - rotation;

        rotation -= 90;

        return rotation;
    }

    public void SetActiveFlash(bool isFlash)
    {
        float from = isFlash ? 1 : 0;
        // Since the tween's `to` is 0, false makes both ends 0, which holds the arrow at alpha 0.
        if (mArrowsTa != null)
            mArrowsTa.from = from;
    }

    public void Init(GameObject arrowsParentObj, FUISprite arrowsObj, Vector3 target)
    {
        mArrowsParentObj = arrowsParentObj;
        mArrowsObj = arrowsObj;
        // The tween is added only on the first Init, so repeated calls do not stack tweens.
        if (mArrowsTa == null) mArrowsTa = AddTweenAlpha(mArrowsObj.transform.gameObject, 1, 0, 0.5f, UITweener.Style.PingPong);
        Reset(target);
    }

    TweenAlpha AddTweenAlpha(GameObject gameObj, float from, float to, float duration, UITweener.Style style)
    {
        TweenAlpha ts = gameObj.AddComponent<TweenAlpha>();
        ts.from = from;
        ts.to = to;
        ts.duration = duration;
        ts.style = style;

        return ts;
    }

    public void Reset(Vector3 target)
    {
        InitArrowsData(target);

        Vector3 dic = mTarget - LSingleton<MBattle>.Instance.eActor.xform.localPosition;

        Vector2 forward = new Vector2(dic.x, dic.z);
        float targetDegree = CalcDegree(ref forward);
        // Snaps without easing; a negative angle here is handled by Update's wrap of the
        // difference.
        mPreDegree = targetDegree;

        mArrowsParentObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, mPreDegree));

        SetActiveFlash(true);
    }

    private void InitArrowsData(Vector3 target)
    {
        QueuePoints = new Queue<Vector3>();

        // If FindPath fails, the queue holds only the target itself, so the arrow points straight
        // at it.
        if (!LSingleton<CScene>.Instance.FindPath(LSingleton<MBattle>.Instance.eActor.xform.localPosition, target, ref QueuePoints))
        {
            QueuePoints.Enqueue(target);
            LUtil.LogError("InitArrowsData point error!!!" + target, false);
        }

        // The first point is taken right away as the current target.
        mTarget = QueuePoints.Dequeue();
    }
}
