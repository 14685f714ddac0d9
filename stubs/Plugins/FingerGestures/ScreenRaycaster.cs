// Stand-in for the gesture kit's ScreenRaycaster: there is no physics scene, so a ray from the
// screen hits nothing.
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour
{
	public LayerMask RaycastLayerMask;

	public bool Raycast(Vector3 screenPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		return false;
	}
}
