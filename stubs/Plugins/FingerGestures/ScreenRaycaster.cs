// Stand-in for the gesture kit's ScreenRaycaster: there is no physics scene, so a ray from the
// screen hits only what the host has put under that screen point (PutUnder), if its layer is in
// the mask; elsewhere it hits nothing.
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour
{
	public LayerMask RaycastLayerMask;

	static Vector3 s_screenPos;
	static RaycastHit s_under;

	// Host side: the collider, and the point on it, that a ray from screenPos hits from now on.
	public static void PutUnder(Vector3 screenPos, Collider collider, Vector3 point)
	{
		s_screenPos = screenPos;
		s_under = new RaycastHit();
		s_under.collider = collider;
		s_under.point = point;
	}

	public bool Raycast(Vector3 screenPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		Collider c = s_under.collider;
		if (!c || !c.enabled || !c.gameObject.activeInHierarchy || screenPos != s_screenPos
			|| (RaycastLayerMask.value & (1 << c.gameObject.layer)) == 0)
		{
			return false;
		}
		hit = s_under;
		return true;
	}
}
