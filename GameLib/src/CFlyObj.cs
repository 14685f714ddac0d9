/// <summary>
/// 该类用来给需要相对精灵移动的飞行物
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class CFlyObj : LSingleton<CFlyObj> {

    #region 数据
    /// <summary>
    /// Incremented before use, so the first burst gets ID 2; every dictionary below is keyed by
    /// this burst ID.
    /// </summary>
    private int ID = 1;
    private Dictionary<int, int> flyObjNum = new Dictionary<int, int>();
    private Dictionary<int, int> flyCurrentIndex = new Dictionary<int, int>();
    private Dictionary<int, int> flyDoneNum = new Dictionary<int, int>();
    private Dictionary<int, int> flyObjIcon = new Dictionary<int, int>();
    private Dictionary<int, float> xOffset = new Dictionary<int, float>();
    private Dictionary<int, float> yOffset = new Dictionary<int, float>();
    private Dictionary<int, uint> flyAnimation = new Dictionary<int, uint>();
    private Dictionary<int, bool> IsFlyDisappear = new Dictionary<int, bool>();
    private Dictionary<int, GameObject> parentObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// For each burst, its spawned objects keyed by spawn index.
    /// </summary>
    private Dictionary<int, Dictionary<int, GameObject>> flyObjDictionary = new Dictionary<int, Dictionary<int, GameObject>>();   
    #endregion

    #region 对外接口
    /// <summary>
    /// 给对象增加奖励动画
    /// </summary>
    /// <param name="anchorobj">基点对象</param>
    /// <param name="Icon">飞行物的图片</param>
    /// <param name="num"></param>
    /// <param name="xoffset">x偏移</param>
    /// <param name="yoffest">y偏移</param>
    /// <param name="animation">动画风格</param>
    /// <param name="disappear">飞行物是否消失</param>
    public void FlyObj(GameObject anchorobj , int Icon , byte num ,
        float xoffset , float yoffest , uint animation , bool disappear)
    {
        if (anchorobj == null) return ;
        
        // Each call starts a new burst; the ever-rising ID keeps the Add calls below from meeting
        // an existing key.
        ID ++;
        flyObjNum.Add(ID , num);
        flyObjIcon.Add(ID , Icon);
        xOffset.Add(ID , xoffset);
        yOffset.Add(ID , yoffest);
        flyAnimation.Add(ID , animation);
        IsFlyDisappear.Add(ID , disappear);
        flyCurrentIndex.Add(ID , 0);
        flyDoneNum.Add(ID , 0);
        GameObject temp = FUITool.AddEmptyObject(anchorobj, "flyObj_parent"+ID);//用来定时器更新飞行物发射
        temp.transform.localPosition = new Vector3(xoffset , yoffest , 0f);
        // The burst ID travels as the event argument, so FlyObjEvent can look up this burst's
        // settings.
        IFOnUpdate timer = FUITool.AddEvent(temp,FEventType.OnUpdate,FlyObjEvent,ID) as IFOnUpdate;
        timer.Times = 0.2f;
        parentObj.Add(ID, temp);
        flyObjDictionary[ID] = new Dictionary<int, GameObject>();
    }
    #endregion

    #region 事件
    /// <summary>
    /// 定时器事件
    /// </summary>
    /// <param name="ReceiveObj"></param>
    /// <param name="Arguments"></param>
    /// <param name="backArg"></param>
    private void FlyObjEvent(object ReceiveObj , object Arguments , object backArg)
    {
        // Each timer tick spawns at most one object until flyCurrentIndex reaches num; e.g. num 3
        // spawns objects 0, 1 and 2 on three ticks, and later ticks return at once.
        int tempID = (int)Arguments;
        if (!flyObjNum.ContainsKey(tempID))//队列没有该索引
        { 
            return;
        }
        if (flyCurrentIndex[tempID] == flyObjNum[tempID])
        {
            return;
        }
        GameObject p = parentObj[tempID];
        GameObject temp = FUITool.AddEmptyObject(p , "flyObj" + flyCurrentIndex[tempID]);
        FUI.SpriteWithId(temp, flyObjIcon[tempID], UIWidget.Pivot.TopLeft);
        // The tween's finish callback gets the burst ID rather than the object, so OnFlyTweenDone
        // counts finished tweens per burst.
        FUITool.UIAnimation(temp.transform, flyAnimation[tempID], new UITweener.OnFinished(OnFlyTweenDone), tempID);
        flyObjDictionary[tempID].Add(flyCurrentIndex[tempID] , temp);
        flyCurrentIndex[tempID]++;
    }

    /// <summary>
    /// 飞行物飞完之后的回调
    /// </summary>
    /// <param name="tween"></param>
    /// <param name="arg"></param>
    private void OnFlyTweenDone(UITweener tween, object arg)
    {        
        // Calls for a burst whose data is gone are ignored.
        int tempID = (int)arg;
        if (!flyObjNum.ContainsKey(tempID))
        {
            return;
        }
        // Cleanup happens once every spawned object's tween has ended.
        flyDoneNum[tempID]++;
        if (flyDoneNum[tempID] == flyObjNum[tempID]) //飞行物执行完毕
        {                 
            IFOnUpdate timer = parentObj[tempID].GetComponent<IFOnUpdate>();//隔了一会儿时间再删定时器
            if (timer != null)
            {
                timer.enabled = false;
                UnityEngine.Object.Destroy(timer);
            }         
            // Destroying the holder also removes the spawned objects beneath it; only the object
            // map is emptied, while the other per-burst entries stay.
            UnityEngine.Object.Destroy(parentObj[tempID] , 0);
            flyObjDictionary[tempID].Clear();
            return;
           
        }        
        // While tweens are still running and disappear is set, the object stored at the burst's
        // current spawn index, if there is one, is destroyed right away.
        if (IsFlyDisappear[tempID]) 
        {
            if (flyObjDictionary[tempID].ContainsKey(flyCurrentIndex[tempID]))
            {
                GameObject del = flyObjDictionary[tempID][flyCurrentIndex[tempID]];
                UnityEngine.Object.Destroy(del, 0);//清除该飞行物
            }
        }
    }


    #endregion
}
