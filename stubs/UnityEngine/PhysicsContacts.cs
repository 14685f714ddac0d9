// Stands in for the Unity engine: trigger contacts. There is no physics simulation; each frame,
// before Update, a behaviour with OnTriggerStay on an object whose enabled collider touches another
// enabled collider (one of the two a trigger, one of the two objects with a Rigidbody) gets
// OnTriggerStay(the other collider), as the physics step sends it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	static class PhysicsContacts
	{
		internal static void Run(MonoBehaviour[] behaviours)
		{
			List<Collider> colliders = null;
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.m_started || !EngineHost.Runnable(mb) || !Messages.Has(mb, "OnTriggerStay")) continue;
				if (colliders == null) colliders = Live();
				foreach (Collider own in mb.GetComponents<Collider>())
				{
					if (own == null || !own.enabled) continue;
					foreach (Collider other in colliders)
					{
						if (other.gameObject == mb.gameObject || !(own.isTrigger || other.isTrigger)) continue;
						if (own.attachedRigidbody == null && other.attachedRigidbody == null) continue;
						if (Touch(own, other)) Messages.Invoke(mb, "OnTriggerStay", other, true);
					}
				}
			}
		}

		static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineHost.AllObjects)
			{
				if (go == null || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>()) if (c != null && c.enabled) list.Add(c);
			}
			return list;
		}

		// the other collider's shape comes within the own one's reach (its largest half extent)
		static bool Touch(Collider own, Collider other)
		{
			Vector3 s = own.transform.lossyScale;
			float reach = 0f;
			Vector3 centre = own.transform.position;
			BoxCollider box = own as BoxCollider;
			SphereCollider sph = own as SphereCollider;
			CapsuleCollider cap = own as CapsuleCollider;
			if (box != null) { centre += box.center; reach = Math.Max(box.size.x * Math.Abs(s.x), Math.Max(box.size.y * Math.Abs(s.y), box.size.z * Math.Abs(s.z))) / 2f; }
			else if (sph != null) { centre += sph.center; reach = sph.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)); }
			else if (cap != null) { centre += cap.center; reach = Math.Max(cap.radius, cap.height / 2f) * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
			return Physics.Distance(other, centre) <= reach;
		}
	}
}
