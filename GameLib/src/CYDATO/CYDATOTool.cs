/*
 * Declares the event vocabulary shared by the relay components: handler delegates that take a
 * receiver, stored arguments and an event-specific value, the FEventType names the relays are
 * matched to, a serializable config entry, and OnEventData, which binds one handler to its inputs.
 * A small component pumps FUITool.OnEventUpdate every frame.
 */
namespace CYDATO
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Coroutine form of FEventHandle: it returns the enumerator that IFOnCoroutine.OnStart runs,
    /// with null passed as backArg.
    /// </summary>
    public delegate IEnumerator FEventCoroutine(object obj, object arguments, object backArg);
    public delegate void FEventHandle(object obj, object arguments, object backArg);

    /// <summary>
    /// 每帧驱动FUITool事件更新的组件类
    /// </summary>
    public class IFEventUpdate : MonoBehaviour
    {
        /// <summary>
        /// Unity calls this once per frame while the component is enabled, so FUITool's per-frame
        /// event work stops when this component is disabled or destroyed.
        /// </summary>
        void Update()
        {
            FUITool.OnEventUpdate();
        }
    }


    public enum FEventType
    {
        OnClick,
        OnDoubleClick,
        OnHover,
        OnPress,
        OnSelect,
        OnDrag,
        OnDrop,
        OnInput,
        OnKey,
        OnTooltip,
        OnScroll,

        OnLongClick,
        OnLongPress,
        OnLongAndClick,

        //for native
        OnStart,
        OnUpdate,
        OnEnable,
        OnDisable,
        OnDestroy,
        OnGUI,

        OnCoroutine,
        OnNull,
        None,
        OnUnActive,
        OnBeforeDestory,
    }

    [System.Serializable]
    public class IFOnEventConfig
    {
        public string Key;
        public FEventType FType;
        public int EventID;
        public string SampleEventKey;
    }

    // 事件回调类
    public class OnEventData
    {
        public FEventHandle OnEvent;
        public object ReceiveObj;
        public object Arguments;

        public OnEventData(FEventHandle onEvent, object receiveObj, object args)
        {
            OnEvent = onEvent;
            ReceiveObj = receiveObj;
            Arguments = args;
        }

        /// <summary>
        /// backArg is the event-specific value, the same slot the relays fill with press state,
        /// drag delta or text. OnEvent must be set before this is called.
        /// </summary>
        public void CallEvent(object backArg = null)
        {
            OnEvent(ReceiveObj, Arguments, backArg);
        }
    }
}
