/*
 * Steers a spawned effect toward a target, then spawns a finishing effect on arrival.
 * CreateCallBack attaches the component after a successful load, and Update moves the effect each
 * frame.
 */
using UnityEngine;

public class UITrackTarget : MonoBehaviour 
{
	public class Info {
		public uint overId;
		public float speed;
		public Transform target;	
	}
	
	Info info;
	Transform xform;
	AssetHandler hanlder;
	public static void CreateCallBack(AssetHandler hanlder)
	{
		if (hanlder.IsSucc()) {
			UITrackTarget ut = hanlder.GO.AddComponent<UITrackTarget>();
			// Info arrives as the load request's creation parameter.
			ut.info = (Info)hanlder.CreateParam;
			ut.xform = hanlder.Xform;
			ut.hanlder = hanlder;
			if(ut.info.target == null)
				AssetManager<FxManager>.Instance.ReqDespawn(hanlder);
		}
	}
	public static void DestroyCallBack(AssetHandler hanlder)
	{
		AssetManager<FxManager>.Instance.ReqDespawn(((UITrackTarget)hanlder.CreateParam).hanlder);
	}
	
	void Update()
	{
		if (info.target != null) {
			// The aim point is one unit above the target's position.
			Vector3 delta = info.target.position + Vector3.up - xform.position;
			xform.forward = delta.normalized;
			if(delta.magnitude > 0.5f)
				xform.position = Vector3.MoveTowards(xform.position, info.target.position + Vector3.up, info.speed * Time.deltaTime);
			else {
				// Passing this lets DestroyCallBack reach the flying effect's handler and despawn
				// it along with the finishing effect.
				AssetManager<FxManager>.Instance.ReqEasySpawn(info.overId, xform.position, Vector3.zero, null, DestroyCallBack, this);
				enabled = false;
			}
				
		}
		else
			AssetManager<FxManager>.Instance.ReqDespawn(hanlder);
	}


	
}
