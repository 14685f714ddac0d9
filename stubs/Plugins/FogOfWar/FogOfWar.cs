// Stand-in for the fog-of-war system (WFSystem) and its revealer component: inert, no fog is drawn.
using UnityEngine;

public class WFSystem : MonoBehaviour
{
	public static WFSystem instance;
	public Texture texture0;
}

public class WFRevealer : MonoBehaviour
{
}
