// Stands in for the Unity engine: Physics.OverlapSphere, the colliders a sphere touches. There is no
// physics simulation; each enabled collider of an active object is taken as the shape its fields
// give (a capsule standing on its centre, a sphere, a box's largest half extent) at its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> hits = new List<Collider>();
			foreach (GameObject go in EngineHost.AllObjects)
			{
				if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c != null && c.enabled && Distance(c, position) <= radius) hits.Add(c);
				}
			}
			return hits.ToArray();
		}

		// how far the point is from the collider's surface (0 inside)
		internal static float Distance(Collider c, Vector3 p)
		{
			Transform t = c.transform;
			Vector3 s = t.lossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			Vector3 centre = t.position;
			float r = 0f, half = 0f;
			CapsuleCollider cap = c as CapsuleCollider;
			SphereCollider sph = c as SphereCollider;
			BoxCollider box = c as BoxCollider;
			CharacterController cc = c as CharacterController;
			if (cap != null) { centre += cap.center; r = cap.radius * scale; half = Math.Max(0f, cap.height * Math.Abs(s.y) / 2f - r); }
			else if (cc != null) { centre += cc.center; r = cc.radius * scale; half = Math.Max(0f, cc.height * Math.Abs(s.y) / 2f - r); }
			else if (sph != null) { centre += sph.center; r = sph.radius * scale; }
			else if (box != null) { centre += box.center; r = Math.Max(box.size.x * Math.Abs(s.x), Math.Max(box.size.y * Math.Abs(s.y), box.size.z * Math.Abs(s.z))) / 2f; }
			float dy = p.y - centre.y;
			dy = dy > half ? dy - half : dy < -half ? dy + half : 0f;
			float dx = p.x - centre.x, dz = p.z - centre.z;
			return Math.Max(0f, (float)Math.Sqrt(dx * dx + dy * dy + dz * dz) - r);
		}
	}
}
