/*
 * Runs one timed, sine-shaped camera shake at a time and reports it through callbacks.
 * ShakeCameraPosition stores the amplitude, speed, duration, delay and callbacks, and Update
 * advances the shake on each frame. Each axis offset is sin(speed * elapsed) * amplitude, rotated
 * by the camera's local rotation and passed to the update callback; the camera is not moved here.
 * A new call replaces the state and callbacks of any shake still running.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]

public class CameraCtrl : MonoBehaviour
{
	public delegate void OnCameraShakePosition(Vector3 offset);

    public delegate void OnCameraShakeFinish();

    private static CameraCtrl mInst = null;

    Vector3 mShakeVal;
    Vector3 mShakeSpd;
    float mShakeTime;
    float mShakePassTime;
    float mShakeDelay;
    Camera mShakeCamera = null;
    bool mIsRun = false;

	OnCameraShakePosition mShakeUpdateCallBack = null;
    OnCameraShakeFinish mShakeFinishCallBack = null;

    /// <summary>
    /// Finds the component on Main.Instance's game object on first use, adding it if it is absent,
    /// and caches the result in mInst.
    /// </summary>
    public static CameraCtrl Inst
    {
        get
        {
            if (mInst == null)
            {
                mInst = Main.Instance.GetComponent<CameraCtrl>();
                if (mInst == null)
                    mInst = Main.Instance.gameObject.AddComponent<CameraCtrl>();
            }
            return mInst;
        }
    }

    public void ShakeCameraPosition(Vector3 val, Vector3 spd, float t, float delay, OnCameraShakePosition updateCallBack, OnCameraShakeFinish finishCallBack = null)
    {
        // A non-positive duration returns before any state changes, which also keeps t out of the
        // division below.
        if (t <= 0)
            return;

        mShakeVal = val;
        // Scales spd so that it counts half-cycles over the duration: with spd.x = 4 and t = 0.5
        // the speed is 8π, so x makes two full oscillations by the end.
        mShakeSpd = Mathf.PI * spd / t;
        mShakeTime = t;
        mShakePassTime = 0f;
        mShakeDelay = delay;
        mIsRun = true;
        mShakeUpdateCallBack = updateCallBack;
        mShakeFinishCallBack = finishCallBack;
    }

    void UpdateShakePosition()
    {
        if (!mIsRun)
            return;

		// Each step is the frame time divided by LSingleton<CCutBoss>.Instance.TimeScale; with
		// deltaTime 0.02 and a scale of 0.5 the step is 0.04.
		float delay = Time.deltaTime / LSingleton<CCutBoss>.Instance.TimeScale;


		// The delay is used up first, and the frame that brings it to zero or below produces no
		// offset.
		if (mShakeDelay > 0f)
        {
			mShakeDelay -= delay;
		}
		else
		{
			mShakePassTime += delay;

			// Axes with zero amplitude skip the sine and stay at 0.
			Vector3 offset = new Vector3(
                mShakeVal.x == 0f ? 0f : Mathf.Sin(mShakeSpd.x * mShakePassTime) * mShakeVal.x,
                mShakeVal.y == 0f ? 0f : Mathf.Sin(mShakeSpd.y * mShakePassTime) * mShakeVal.y,
                mShakeVal.z == 0f ? 0f : Mathf.Sin(mShakeSpd.z * mShakePassTime) * mShakeVal.z
					);
            if (mShakeCamera == null)
				mShakeCamera = Main.Instance.camera;

            Quaternion cameraRotation = mShakeCamera.transform.localRotation;
            // The offset is rotated so that its axes follow the camera's orientation.
            offset = cameraRotation * offset;

            if (mShakeUpdateCallBack != null)
                mShakeUpdateCallBack(offset);

            // The shake ends only after elapsed time passes the duration plus this frame's
            // deltaTime. A final zero offset is sent before the finish callback.
            if (mShakePassTime > mShakeTime + Time.deltaTime)
            {
                mIsRun = false;
                if (mShakeUpdateCallBack != null)
                    mShakeUpdateCallBack(Vector3.zero);

                if (mShakeFinishCallBack != null)
                    mShakeFinishCallBack();
            }
        }
    }

    void Update()
    {
        UpdateShakePosition();
    }
}
