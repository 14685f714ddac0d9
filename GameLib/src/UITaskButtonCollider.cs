using UnityEngine;
using CYDATO;

public class UITaskButtonCollider : MonoBehaviour
{
    public TaskButtonType sprite;
    public int taskId;
    public string tips;

    void OnTriggerEnter(Collider collider)
    {
        var go = collider.gameObject;

        if (go.layer == (int)eRoleLayer.PlayerAir)
        {
            UITaskButton.Instance.Show(sprite, OnButtonPress, taskId);

            //屏蔽碰撞体      
            gameObject.SetActive(false);
            enabled = false;
        }
    }

    void OnButtonPress(object obj, object arg, object type)
    {
        if (!string.IsNullOrEmpty(tips))
        {
            UIErrorTips.Instance.CreateMessageWindow(tips, false, 1.5f);
        }

        // arg is the taskId that was passed to UITaskButton.Show, boxed as an int.
        int taskId = (int)arg;
        ECsvTask taskData = MTask.Instance.GetTask(taskId);
        if (taskData == null)
        {
            LUtil.Log("task id error!!!:" + taskId, LUtil.LogType.Normal, false);
        }
        else
        {
            // A task with both done_npc and done_story above 0 is finished; any other task is
            // marked done.
            if (taskData.done_npc > 0 && taskData.done_story > 0)
            {
                CTask.Instance.ReqFinish((uint)taskId);
            }
            else
            {
                CTask.Instance.ReqDone((uint)taskId);
            }
        }

        ///开启人物移动
        AssetManager<ActorManager>.Instance.SetActive(true);
    }

    public static void AddUseItemCollider(
        ETodoAddUseItemCollider co)
    {
        GameObject go = new GameObject("use item collider");
        var transform = go.transform;
        transform.localPosition = co.pos;
        transform.localRotation = Quaternion.Euler(co.rot);
        var collider = go.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.center = Vector3.zero;
        collider.size = co.size;
        // The box is created with no parent, so co.pos is its world position, and it is placed on
        // the Door layer.
        collider.gameObject.layer = (int)LayerType.Door;
        var com = go.AddComponent<UITaskButtonCollider>();
        com.sprite = co.sprite;
        com.taskId = co.taskId;
        com.tips = co.tips;
    }
}
