/*
 * On first contact, tells UIBattleDoorCtrl that zone zoneId was entered, then deactivates itself
 * so it fires once. Outside Story scenes, it also stops an active partner and places it one unit
 * in front of the role.
 */
using UnityEngine;

/// <summary>
/// 副本满屏 boss战时，靠近坐标门口时 门要关闭
/// 普通场景禁止加此脚本，否则会报错
/// </summary>
public class UIDoorTrigger : MonoBehaviour
{
    /// <summary>
    /// 区域ID
    /// </summary>
    public uint zoneId = 0;

    private void OnTriggerEnter(Collider other)
    {
        LSingleton<UIBattleDoorCtrl>.Instance.EnterCloseDoorTigger(zoneId);        
        gameObject.SetActive(false);
        
        EActor eActor2 = LSingleton<MBattle>.Instance.ePartner;
        EActor role = LSingleton<MRole>.Instance.eRole;
        if (role != null && role.xform != null && eActor2 != null && eActor2.ctrl != null && eActor2.isActive && LSingleton<MScene>.Instance.SceneType != ESceneType.Story)
        {
            LSingleton<MBattle>.Instance.ePartner.ctrl.StopMove(true);
            LSingleton<MBattle>.Instance.ePartner.ctrl.SetPos(role.xform.position + role.xform.forward);
        }

    }
}
