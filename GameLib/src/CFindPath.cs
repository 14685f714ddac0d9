/*
 * Drives automatic pathing toward a target scene, NPC or point. GoToScene stores the callback,
 * argument and back UI, then either acts inside the current scene or, for another scene, saves the
 * target in goToWhere and the next hop in findPathNextScene and starts a move chosen by the
 * current scene type. After each scene change, ContinueFindPath calls GoToScene again once the
 * current scene equals that hop, so a trip across several scenes runs as a chain of single hops.
 * Moves report back through OnStopMoveCallBack, which fires OnFinded for an in-scene arrival or
 * calls ClearData when the move is broken off.
 */
using System.Collections.Generic;
using CYDATO;
using UnityEngine;

/// <summary>
/// Destination saved across scene changes; npc stays 0 and area null when the trip targets only the
/// scene.
/// </summary>
public class EGoToArea
{
    public uint scene = 0;
    public uint npc = 0;
    public FVector3 area = null;
    public EStageDegree degree = EStageDegree.None;
    public FUIManage mBackUi = null;
    public object mBackUiArg = null;
}

public class CFindPath : LSingleton<CFindPath>
{
	/// <summary>
	/// 寻路完成时的回调
	/// </summary>
	public delegate void OnFinish(EGoToArea where,object arguments);	 
	public OnFinish mOnFinded;
	private object mArgument;
	
	public EGoToArea	goToWhere = null;
	
	private uint findPathNextScene = 0;// 下一个寻路目标(考虑在副本的情况)
	
	public uint moveToDoorId = 0;// 当前要移动到哪个传送门.不一定左侧和跳转场景一致(例如在社会城市,我们左侧是去一个副本,我们需要先找到要去社会门再说)
	
	public FUIManage mBackUi = null;
	public object mBackUiArg = null;
	
	private bool isFinded = false; // 表示是否是寻路后的收的(为了框架流程的一致性而设置的变量)
	
	private bool isShowMainTask = true; // 是否显示主界面上的任务指针
	
	/// <summary>
	/// Overload for callers that need only a scene and a UI to reopen; it passes no area, callback,
	/// argument or NPC.
	/// </summary>
	public void GoToScene(FUIManage backUi,object backUiArg,uint sceneId, EStageDegree degree = EStageDegree.None)
	{
		GoToScene(sceneId,degree,null,null,null,0,backUi,backUiArg);
	}
	
	public void GoToScene(uint sceneId, EStageDegree degree = EStageDegree.None, FVector3 area = null, OnFinish onFinded = null, object arguments = null, uint npcId = 0, FUIManage backUi = null, object backUiArg = null)
	{
		mBackUi = backUi;
		mBackUiArg = backUiArg;
		mOnFinded = onFinded;
		mArgument = arguments;
		moveToDoorId = 0; //强行清空,避免有上一次的干扰
		goToWhere = null;//强行清空,避免有上一次的干扰
		
		// The path dialog is opened only while UIMinMap is not active.
		if(LSingleton<UIMinMap>.Instance.IsActive == false){
			LSingleton<UIFindPath>.Instance.CreateUI();// 开启寻址对话框
		}	
		
		// Reset before branching: only the same-scene branch sets isFinded, so a move toward a
		// door or over the world map never fires the finish callback when it stops.
		isFinded = false;
		MainSingleton<UIMain>.Instance.TaskState(false);
		
		// Same-scene case: an NPC target takes priority over an area; with neither, the trip
		// finishes at once through OnFinded without moving.
		if(sceneId == LSingleton<MScene>.Instance.SceneId)
		{
			isFinded = true;
			
			if(npcId != 0)
			{
				// With isShowMainTask false, the stop callback calls OnlySetTraceStateFase instead
				// of SetTaskTraceStateFalse.
				isShowMainTask = false;
				LSingleton<CNpc>.Instance.OnPressNpc(npcId, OnStopMoveCallBack);
			}
			else
			{
				if(area != null){
					isShowMainTask = true;
					LSingleton<MRole>.Instance.StartMoveTo(new Vector3(area.X, area.Y, area.Z), IMove.Run, OnStopMoveCallBack);
				}
				else
				{
					isShowMainTask = true;
					LSingleton<CTask>.Instance.SetTaskTraceStateFalse();//发寻路协议前,需要先把 CTask对象里面的 _nStartPos 清掉
					OnFinded();
				}
			}
		}else {
			// Cross-scene case: the full target is saved so that ContinueFindPath can replay it
			// after the next scene loads.
			goToWhere = new EGoToArea();
			goToWhere.scene = sceneId;
			goToWhere.area = area;
			goToWhere.npc = npcId;
			goToWhere.degree = degree;
			goToWhere.mBackUi = backUi;
			goToWhere.mBackUiArg = backUiArg;
			
			ECsvScene thisScene = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneId);
			switch(LSingleton<MScene>.Instance.SceneType)
			{
			case ESceneType.City:
				// From a city whose scene is the target's fId, the next hop is the target itself,
				// entered through its enter_id door; otherwise findPathNextScene is set to 1 and
				// the city's first GoWord NPC is used as the door.
				if(thisScene.fId == LSingleton<MScene>.Instance.SceneId)
				{
					findPathNextScene = sceneId;
				
					moveToDoorId = thisScene.enter_id;
					
					UISingleton<UIBattleChoose>.Instance.IsTaskTarck = true;
					LSingleton<MBattleChoose>.Instance.CurrentStageId = LSingleton<MBattleChoose>.Instance.StageByScene(thisScene.id, degree);
					
				}
				else
				{
					findPathNextScene = 1;
					
					List<uint> npcIds = LSingleton<MCsv>.Instance.GetNpc_BySenceType(LSingleton<MScene>.Instance.SceneId,ENpcType.GoWord);
					if(npcIds != null && npcIds.Count > 0)
					{
						ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npcIds[0]);
						moveToDoorId = npc.id;
					}else{
						// With no such NPC the error is logged and break leaves the switch before
						// OnPressNpc, so no move starts.
						LUtil.LogError("Find path of go world door error !!!" + LSingleton<MScene>.Instance.SceneId);
						break;
					}
					
				}
				isShowMainTask = true;
				LSingleton<CNpc>.Instance.OnPressNpc(moveToDoorId,OnStopMoveCallBack);
				
				break;
			// From a PVE stage the next hop is the target's fId scene; this branch only sends
			// ReqStageOver and starts no move itself.
			case ESceneType.PVE:
				findPathNextScene = thisScene.fId;
				// 单纯的关卡根本不允许有在线的情况(因为寻路走非正常路线 认为没有完成关卡)
				LSingleton<CScene>.Instance.ReqStageOver();
				
				break;
			// From the world map, a City target is reached directly and a PVE target through its
			// fId scene; for any other type findPathNextScene keeps its previous value.
			case ESceneType.World:
				if(thisScene.type == ESceneType.City)
					findPathNextScene = sceneId;
				else if(thisScene.type == ESceneType.PVE){
					findPathNextScene = thisScene.fId;
				}
				
				isShowMainTask = true;
				
				LSingleton<CScene>.Instance.OnPressWorldMap(findPathNextScene,OnStopMoveCallBack);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns true only when a saved destination exists and the player now stands in the expected
	/// hop scene, replaying the saved target with the current callback and argument.
	/// </summary>
	public bool ContinueFindPath()
	{
		if(goToWhere != null && LSingleton<MScene>.Instance.SceneId == findPathNextScene)
		{
			GoToScene(goToWhere.scene, goToWhere.degree, goToWhere.area, mOnFinded, mArgument, goToWhere.npc);
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 移动停止后的回调
	/// </summary>
	private void OnStopMoveCallBack(bool isStop, bool isFromFinger)
	{
		// isStop true means the move reached its end; otherwise the trip is dropped and, when
		// isFromFinger is set, the stored back UI is reopened with its argument.
		if(isStop)
		{
			LSingleton<UIFindPath>.Instance.DestoryUI(); // 关闭寻址对话框
			
			if(isFinded)
			{
				if(isShowMainTask)
					LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
				else
					LSingleton<CTask>.Instance.OnlySetTraceStateFase();
				
				OnFinded();// 外部完成寻路(不需要走任何演示路线然后触发这个外部回调)
			}
			else
			{
				LSingleton<CTask>.Instance.SetTaskTraceStateFalse();//发寻路协议前,需要先把 CTask对象里面的 _nStartPos 清掉
				
				// 可能在巡路过程中,中断(这个是正常时候发生)
			}
		}
		else 
		{
			ClearData();
			if(isFromFinger){
				if(mBackUi != null)
					mBackUi.DoJumpUi(mBackUiArg);
			}
			
		}
	}
	
	/// <summary>
	/// 清除相关数据
	/// </summary>
	public void ClearData()
	{
		// Resets the path state and the NPC choice and shows the main-screen task display again,
		// which GoToScene hid; mBackUi and isFinded are left unchanged.
		UISingleton<UIBattleChoose>.Instance.IsTaskTarck = false;
		LSingleton<UIFindPath>.Instance.DestoryUI(); 
		LSingleton<CFindPath>.Instance.mOnFinded = null;
		LSingleton<CFindPath>.Instance.goToWhere = null;
		LSingleton<CFindPath>.Instance.moveToDoorId = 0;

		LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
		LSingleton<CNpc>.Instance.currentChooseNpc = null;
		MainSingleton<UIMain>.Instance.TaskState(true);
		LSingleton<CFight>.Instance.IsWaitingLevelInfo = false;// 清空自动格斗世界boss状态
	}
	
	private void OnFinded()
	{
		LSingleton<UIFindPath>.Instance.DestoryUI(); // 关闭寻址对话框
		
		// The destination and door are cleared only when a callback was set; without one,
		// goToWhere keeps its value.
		if(mOnFinded != null)	// 有可能没有设置回调
		{
			mOnFinded(goToWhere,mArgument);	// 回调 
			mOnFinded = null;
			goToWhere = null;
			moveToDoorId = 0;
		}
	}

	/// <summary>
	/// 寻找点击NPC位置
	/// </summary>
	/// <param name="npcId"></param>
	/// <param name="onFinded"></param>
	/// <param name="arguments"></param>
	public void GoToNpc(uint npcId, OnFinish onFinded = null, object arguments = null,FUIManage backUi = null, object backArg = null)
	{
		// The NPC's own scene_id becomes the target scene, so an NPC in the current scene is
		// handled by the same-scene branch of GoToScene.
		ECsvNpc npc = LSingleton<MCsv>.Instance.Get<ECsvNpc>(npcId);
		if(npc != null)
			GoToScene((uint)npc.scene_id,EStageDegree.None,null,onFinded,arguments,npc.id,backUi,backArg);
		else
			LUtil.LogError("find npc error!!!" + npcId);
	}
	
	/// <summary>
	/// 用于生成Npc附近的一个随机正负的值
	/// </summary>
	/// <returns></returns>
	private int range(){
		// The integer Random.Range excludes its upper bound, so a is 1 to 9: the four even values
		// give +1 and the five odd ones give -1.
		int a = UnityEngine.Random.Range(1,10);
		a = a%2;
		int n = 1;
		if(a == 0){
			n = 1;
		}else{
			n = -1;
		}
		return n;
	}
	/// <summary>
	/// 获取路人附近随机坐标
	/// </summary>
	/// <param name="from"></param>
	/// <param name="to"></param>
	/// <returns></returns>
	public FVector3 GetRoundPos(float from = 1f , float to = 2.5f){
		// Y stays 0; X and Z each take a size between from and to and an independent random sign,
		// e.g. 1.8 times -1 gives -1.8.
		return new FVector3(0,0,0){
			X = UnityEngine.Random.Range(from , to) * range() ,
			Z = UnityEngine.Random.Range(from , to) * range() ,
		};
			
	}
}
