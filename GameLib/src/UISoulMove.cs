/*
 * Counts down two seconds from Init while the actor's IsStaticMove is set, then calls its
 * staticMoveCallBack every frame, because the timer is never reset.
 */
using UnityEngine;

//点击样本移动动画
public class UISoulMove : MonoBehaviour {
    public EActor eActor;
    public float time;
    public void Init(EActor actor) {
        eActor = actor;
        time = 2f;
    }
    void Update() {
        if (eActor.IsStaticMove) {
            StaticMove();
        }
    }
    //静止移动！
    private void StaticMove() {
        if (!eActor.IsStaticMove) { return; }
        time -= Time.deltaTime;
        if (time < 0) {
            if (eActor.staticMoveCallBack != null) {
                eActor.staticMoveCallBack(eActor);
            }
        }
    }
};
