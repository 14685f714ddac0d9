/*
 * Slides its object each frame toward a fixed local point at mSpeed units per second and destroys
 * it on arrival, also calling mDoNextStage when mAlways is set.
 */
using CYDATO;
using UnityEngine;

// 使用于进度条动画，动画播放结束回调
public class UIHerosoulMergeCtrl : MonoBehaviour
{
    public delegate void OnNextStage( Transform transfrom );

    public Transform mTransForm;
    public Vector3 mDestination = default( Vector3 );
    public float mSpeed = 0; 
    public bool mAlways = false;
    public OnNextStage mDoNextStage = null;
    private void Awake()
    {
        mTransForm = transform;
        // The target keeps the object's own depth.
        mDestination = new Vector3( -286, 138, mTransForm.localPosition.z);
    }

    private void Update()
    {
        var tempVector = Vector3.MoveTowards( mTransForm.localPosition, mDestination, mSpeed * Time.deltaTime );
        mTransForm.localPosition = tempVector;
        // Being within 0.1 units counts as arrived. Unity defers Destroy to the end of the frame,
        // so mDoNextStage still gets a live transform.
        if ( ( mTransForm.localPosition - mDestination ).magnitude <= 0.1 )
        {
            if ( !mAlways ) Destroy( gameObject );
            else
            {
                Destroy( gameObject );
                mDoNextStage( mTransForm );
            }
        }
    }

}
