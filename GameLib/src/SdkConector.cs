using UnityEngine;
//  SDK接入中间层
public class SdkConector : MonoBehaviour
{
}
