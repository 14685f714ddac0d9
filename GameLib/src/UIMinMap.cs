/*
 * Builds a minimap panel rotated 45 degrees. Scene size and world x/z positions are multiplied by
 * 4.5 to get map coordinates. The map holds the player icon, a button for each active NPC whose
 * level limit the player meets, and a legend. OnRoleMove moves the player icon using the same
 * scale. Pressing an NPC button stops the player and passes the NPC id to CNpc. baseMap holds the
 * panel; IsActive tests it, and DestoryUI removes it and tells UIMain.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;
using Pivot = UIWidget.Pivot;

//小地图 管理  每个地图的大小  最大缩放比固定 4.5f 
public class UIMinMap : LSingleton<UIMinMap>
{
	private FUISprite mRoleIcon = null;
	
	/// <summary>
	/// World x becomes map x and world z becomes map y; the icon keeps its z. For example, pos (10,
	/// 0, 20) gives (45, 90).
	/// </summary>
	public void OnRoleMove(Vector3 pos)
	{
		if(null != mRoleIcon && null != mRoleIcon.transform)
		{
			mRoleIcon.transform.localPosition = new Vector3(pos.x * Max_Scale, pos.z* Max_Scale , mRoleIcon.transform.localPosition.z ) ;
		}
	}
	
	const float Max_Scale = 4.5f;
	
	const int Min_Map_Role = 1114;//角色位置
	
	const int Min_Map_Npc = 1115;		//npc位置
	
	const int Min_Map_GoWorld = 1116;
	
	const int Min_Map_GoLevel = 1117;
	
	const int Min_Map_NpcCanAccept = 1113;
	
	const int Min_Map_NpcCanDone = 1112;
	
	const int npc_font = 10102315;
	const int goWorld_font = 10101015;
	const int goLelvel_font = 10101215;
	
	public void CreateUI(GameObject Center)
	{
		// Any open UIFindPath UI is closed before the map is built.
		LSingleton<UIFindPath>.Instance.DestoryUI();
		float map_width = MScene.Instance.CurScene.width * Max_Scale;
		float map_height = MScene.Instance.CurScene.height * Max_Scale;
		
		baseMap = FUITool.GetAPanel(Center, "min map").gameObject;
		// For a scene 100 high, map_height is 450, and the panel sits at y = -450/4*3 + 40 =
		// -297.5.
		baseMap.transform.localRotation = Quaternion.Euler(new Vector3(0,0,45f));
		baseMap.transform.localPosition = new Vector3(0, -map_height/4*3 + 40,30);
		
		// A half-transparent sprite three times the screen size, with a collider, lies under the
		// map; no handler is attached to it here.
		Vector3 destoryBaseScal = FUITool.GetScreenScal() * 3;
		FUISprite destroyBase = FUI.SpriteWithId(baseMap, 5010);
		destroyBase.Alpha = 0.5f;
		destroyBase.LocalScal = destoryBaseScal;
		destroyBase.AddCollider();
		
		// With a bottom-left pivot at the origin, world (0, 0) lands on the map image's corner.
		FUI.SpriteWithId(baseMap, MScene.Instance.CurScene.min_map, Pivot.BottomLeft, new FVector4(map_width,map_height,0,0));
		
		Vector3 roleScalPos = MRole.Instance.eRole.xform.localPosition;
		mRoleIcon = FUI.SpriteWithId(baseMap, Min_Map_Role, Pivot.Center, new FVector4(0, 0, roleScalPos.x * Max_Scale, roleScalPos.z* Max_Scale ));
		mRoleIcon.Name = "role";
		
		// NPC objects that are inactive, or whose level_limit is above the player's level, get no
		// button.
		foreach (KeyValuePair<uint, GameObject> worldNpc in CNpc.Instance.GetAllNpc())
		{
			if(!worldNpc.Value.activeSelf)
			{
				continue;
			}
			uint id = worldNpc.Key ;
			ECsvNpc csv = LSingleton<MCsv>.Instance.Get<ECsvNpc>(id);
			if(csv.level_limit >  (long)MRole.Instance.eRole.level)
			{
				continue;
			}
			FUIButton btn = null;
			
			FVector4 smallBtnPos = new FVector4(0f, 0f, csv.bornPos.x * Max_Scale, csv.bornPos.z * Max_Scale);
			
			switch(csv.type)
			{
			case ENpcType.Npc:
				UINpcShow csvp= worldNpc.Value.GetComponent<UINpcShow>() as UINpcShow;
				int FenceType = Min_Map_Npc;
				// NPCs that can accept or finish a task get their own 50x50 icon; any other state
				// keeps the plain NPC icon.
				switch(csvp.state)
				{
				case ETaskState.Accept:
					FenceType = Min_Map_NpcCanAccept;
					smallBtnPos.X = smallBtnPos.Y = 50f; 
					break;
				case ETaskState.Finish:
				case ETaskState.Story:
					FenceType = Min_Map_NpcCanDone; 
					smallBtnPos.X = smallBtnPos.Y = 50f; 
					break;
				}
				
				btn = FUI.OneSpriteButtonWidthId(baseMap, FenceType, smallBtnPos);
				break;
			case ENpcType.GoWord:
				btn = FUI.OneSpriteButtonWidthId(baseMap, Min_Map_GoWorld, smallBtnPos);
				break;
				
			case ENpcType.GoLevel:
				btn = FUI.OneSpriteButtonWidthId(baseMap, Min_Map_GoLevel, smallBtnPos);
				break;
			}
			if(null != btn)
			{
				// Turning each button by -45 degrees undoes the panel's rotation, so the icons
				// stand upright.
				btn.transform.localRotation = Quaternion.Euler(new Vector3(0,0,- 45f));
				btn.BoxCollider.size = new Vector3(50,50,0);
				btn.Name = csv.name;
				btn.AddEvent(FEventType.OnPress, OnPressNpc, id);
				
			}
			
		}
	
		
		// The legend is also turned back upright, and its rows are 40 apart.
		GameObject tipParent = FUITool.AddEmptyObject(baseMap , "tips base");
		tipParent.transform.localPosition = new Vector3(430,-80,0);
		tipParent.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-45f));
		FUI.SpriteWithId(tipParent, Min_Map_Role, Pivot.Center, new FVector4(30,30,0,0));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_role"), npc_font, Pivot.Left, new FVector2(20,0));
		
		FUI.SpriteWithId(tipParent, Min_Map_Npc, Pivot.Center, new FVector4(30,30,0,-40));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_npc"), npc_font, Pivot.Left, new FVector2(20,-40));
		
		FUI.SpriteWithId(tipParent, Min_Map_NpcCanAccept, Pivot.Center, new FVector4(30,30,0,-80));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_canAccept"), npc_font, Pivot.Left, new FVector2(20,-80));
		
		FUI.SpriteWithId(tipParent, Min_Map_NpcCanDone, Pivot.Center, new FVector4(30,30,0,-120));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_canDone"), npc_font, Pivot.Left, new FVector2(20,-120));
		
		FUI.SpriteWithId(tipParent, Min_Map_GoWorld, Pivot.Center, new FVector4(30,30,0,-160));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_goWord"), npc_font, Pivot.Left, new FVector2(20,-160));
		
		FUI.SpriteWithId(tipParent, Min_Map_GoLevel, Pivot.Center, new FVector4(30,30,0,-200));
		FUI.Label(tipParent,LSingleton<MCsv>.Instance.Str("min_map_goLevel"), npc_font, Pivot.Left, new FVector2(20,-200));
		
		

	}

	
	GameObject baseMap = null;
	public bool IsActive
    {
    	get{return baseMap!=null;}
    }
	/// <summary>
	/// Nothing happens when the map is closed. Clearing baseMap makes IsActive false.
	/// </summary>
	public void DestoryUI()
	{
		if(baseMap != null)
		{
			GameObject.DestroyImmediate(baseMap);
			MainSingleton<UIMain>.Instance.SetMinMapClose();
			baseMap = null;
		}
	}
	
	/// <summary>
	/// A press scales the button up to 4x. The release scales it back, stops the player's movement
	/// and passes the NPC id from the event argument.
	/// </summary>
	void OnPressNpc( object  obj , object arg , object isPress )
	{
		FUIButton noButon = (FUIButton)obj;
		if((bool)isPress)
		{
			noButon.TweenScale(new Vector3(4,4,1) , 0.2f );
		}
		else
		{
			noButon.TweenScale(new Vector3(1,1,1) , 0.1f );
			MRole.Instance.eRole.ctrl.StopMove();
			uint csvId = (uint)arg;
			CNpc.Instance.OnPressNpc(csvId);
		}
	}
}
