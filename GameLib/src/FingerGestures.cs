/*
 * Routes mouse and touch input to gesture detectors. Finger is a persistent singleton that holds
 * one FingerEvent per FINGER_EVENT, lets callers register callbacks by type and can swap the set
 * of enabled detectors for a while. Each FingerEvent subclass adds itself to Finger.Instance in
 * Awake and stores its dispatch delegate in a shared static table in Start. The static EventUpdate
 * runs those delegates unless an NGUI object is hovered or selected. The first registered callback
 * enables a detector and removing the last one disables it, and either change resets its timing
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public delegate void FingerEventCallBack(FingerEvent ev);

public class Finger : MonoBehaviour
{
    public Dictionary<FINGER_EVENT, FingerEvent> SubFingerEvent = new Dictionary<FINGER_EVENT, FingerEvent>();
    public void AddSubEvent(FingerEvent ev)
    {
        // Each subclass's full type name must match a FINGER_EVENT member, or Enum.Parse throws. A
        // second detector of the same type replaces the first.
        FINGER_EVENT type = (FINGER_EVENT)Enum.Parse(typeof(FINGER_EVENT), ev.GetType().FullName);
        SubFingerEvent[type] = ev;
    }

    public void RegisteEvent(FINGER_EVENT type, FingerEventCallBack callBack)
    {
        // The component is looked up by the enum name as a type name, so the detector must sit on
        // this GameObject. If it is missing, ev is null and the call throws.
        FingerEvent ev = GetComponent(type.ToString()) as FingerEvent;
        ev.RegisteEvent(callBack);
    }

    public void UnRegisteEvent(FINGER_EVENT type, FingerEventCallBack callBack)
    {
        if (this.gameObject == null) return;
        FingerEvent ev = GetComponent(type.ToString()) as FingerEvent;
        switch (type)
        {
            // The slip detector's state is cleared before its callback is removed, so a drag in
            // progress ends without another callback.
            case FINGER_EVENT.FingerSlip:
                (GetComponent("FingerSlip") as FingerSlip).Reset();
                break;
            default:
                break;
        }
        ev.UnRegisteEvent(callBack);
    }

    public void SetRaycastLayer(LayerMask layer)
    {
        // Call this only after Start has assigned raycaster.
        raycaster.RaycastLayerMask = layer;
    }
    Dictionary<FINGER_EVENT, bool> mOldEventList = new Dictionary<FINGER_EVENT, bool>();
    /// <summary>
    /// Saved states are restored first, so the snapshot taken next always holds the states from
    /// before any SetActiveEvent call. Calling it with {A} and then {B} leaves only B on, and
    /// SetActiveEventToLastList then brings back the original states. Every FINGER_EVENT value
    /// below 7 must have been added through AddSubEvent, because a missing key throws from the
    /// indexer instead of giving null.
    /// </summary>
    public void SetActiveEvent(FINGER_EVENT[] typeList)
    {
        if (typeList == null)
        {
            LUtil.LogWarning("To set Active event , but type list is null");
            return;
        }
        SetActiveEventToLastList();
        for (FINGER_EVENT type = FINGER_EVENT.FingerSingleTap; (int)type < 7; ++type)
        {
            FingerEvent ev = SubFingerEvent[type];
            if (ev != null)
            {
                mOldEventList[type] = ev.enabled;
                ev.enabled = false;
            }
        }
        for (int i = 0, imax = typeList.Length; i < imax; ++i)
        {
            FINGER_EVENT type = typeList[i];
            FingerEvent ev = SubFingerEvent[type];
            if (ev != null && !ev.enabled)
            {
                ev.enabled = true;
            }
        }
    }
    /// <summary>
    /// Clearing the snapshot means a second call does nothing until SetActiveEvent saves a new one.
    /// </summary>
    public void SetActiveEventToLastList()
    {
        foreach (var v in mOldEventList)
        {
            FingerEvent ev = SubFingerEvent[v.Key];
            if (ev != null)
            {
                ev.enabled = v.Value;
            } 
        }
        mOldEventList.Clear();
    }
    /// <summary>
    /// Deactivating the GameObject also disables the FingerEvent components on it, which resets
    /// them through OnDisable.
    /// </summary>
    public void SetActive(bool active)
    {
		LUtil.Log("@@@Set all ActiveEvent:  " + active);
        obj.SetActive(active);
    }
    private GameObject obj;
    public static Finger Instance;
    /// <summary>
    /// FingerEvent.Awake reads Instance, so Finger must wake before its detectors.
    /// </summary>
    void Awake()
    {
        Instance = this;
        obj = this.gameObject;
        DontDestroyOnLoad(this.gameObject);
    }

    public ScreenRaycaster raycaster;
    void Start()
    {
        raycaster = base.GetComponent<ScreenRaycaster>();
    }
    public int touchCnt = 0;
    public Touch[] touchs;
    /// <summary>
    /// Touch data is copied once per frame, so FingerPinch reads one consistent snapshot.
    /// </summary>
    void Update()
    {
        touchCnt = Input.touchCount;
        touchs = Input.touches;
    }
}

public abstract class FingerEvent : MonoBehaviour
{
    protected Finger finger;
    protected List<FingerEventCallBack> callBackList;
    [HideInInspector]
    public RaycastHit hit;
	[HideInInspector]
	public ScreenRaycaster raycaster;

	/// <summary>
	/// Needs Finger.Instance to exist already, because the detector registers itself there.
	/// </summary>
	protected virtual void Awake() {
        finger = base.GetComponent<Finger>();
        callBackList = new List<FingerEventCallBack>();
        Finger.Instance.AddSubEvent(this);
    }

    void OnDisable()
    {
        Disable();
    }

    protected virtual void OnEnable()
    {
        Reset();
    }

    protected virtual void Disable()
    {
        Reset();
    }

    protected virtual void Start()
    {
		raycaster = base.GetComponent<ScreenRaycaster>();
		// The table is keyed by type name, so only the last instance of each subclass to start is
		// dispatched.
		EventList[this.GetType().FullName] = OnUpdateDelegate;
	}

	public static bool IsThroughout = false;
    public static bool IsMouseUp = true;
	private static Dictionary<string, UICamera.OnCustomInput> EventList = new Dictionary<string, UICamera.OnCustomInput>();
	/// <summary>
	/// IsThroughout lets one delegate run even during a UI event. It is cleared after every call,
	/// so only the first delegate dispatched gets that pass.
	/// </summary>
	public void OnUpdateDelegate()
	{
		if (this.enabled && (!IFOnEvent.IsUiEvent || IsThroughout))
		{
			OnUpdate();
		}
		IsThroughout = false;
    }

    public virtual void OnUpdate()
    {

    }

    /// <summary>
    /// Tracks mouse button edges in IsMouseUp for all detectors. No delegate runs while an NGUI
    /// object is hovered or selected. The UI-event flag is cleared at the end, so it only affects
    /// this pass.
    /// </summary>
    public static void EventUpdate() {
        if (Input.GetKeyDown(KeyCode.Mouse0)) {
            IsMouseUp = false;
        }

        if (Input.GetKeyUp(KeyCode.Mouse0)) {
            IsMouseUp = true;

        }
        if (!CheckUIBoxCollider()) {
            foreach (UICamera.OnCustomInput input in EventList.Values) {
                input.Invoke();
            }
        }

        IFOnEvent.IsUiEvent = false;
    }

    protected bool isStart = false;
    protected bool isDelay = false;
    protected float passTime = 0;
    public int CallBackCount = 0;

    public virtual void RegisteEvent(FingerEventCallBack callBack)
    {
        callBackList.Add(callBack);
        // Enabling the component triggers OnEnable and with it a Reset.
        if (!this.enabled) this.enabled = true;
        CallBackCount = callBackList.Count;
    }

    public virtual void UnRegisteEvent(FingerEventCallBack callBack)
    {
        callBackList.Remove(callBack);
        // Once the list is empty, the disabled component no longer passes the enabled check in
        // OnUpdateDelegate.
        if (callBackList.Count == 0) this.enabled = false;
        CallBackCount = callBackList.Count;
    }

    static bool CheckUIBoxCollider() {
        if (CYDATO.FUITool.UICamera.enabled && (UICamera.hoveredObject != null || UICamera.selectedObject != null)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the list backwards so that RemoveAt does not skip the next entry. A callback is
    /// dropped if it is null, if its MonoBehaviour target has been destroyed (Unity's == null
    /// treats destroyed objects as null), or if it throws, so a listener that throws is not called
    /// again.
    /// </summary>
    public virtual void CallBack()
    {
        for (int i = callBackList.Count - 1; i >= 0; --i)
        {
            FingerEventCallBack callBack = callBackList[i];

            if (callBack == null)
            {
                callBackList.RemoveAt(i);
                continue;
            }
            try
            {
                if (callBack.Target is MonoBehaviour)
                {
                    MonoBehaviour monoBehaviour = callBack.Target as MonoBehaviour;
                    if (monoBehaviour != null && monoBehaviour.transform != null) callBack(this);
                    else
                    {
                        callBackList.RemoveAt(i);
                        continue;
                    }
                }
                else
                {
                    callBack(this);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
                callBackList.RemoveAt(i);
            }
        }
    }
    [HideInInspector]
    public Vector3 startPos = Vector3.zero;

    public bool IsHit()
    {
        return hit.collider == null ? false : true;
    }

    /// <summary>
    /// Clears the timing and start fields shared by every subclass. Subclasses extend it for their
    /// own state.
    /// </summary>
    public virtual void Reset()
    {
        isStart = false;
        isDelay = false;
        passTime = 0f;
        startPos = Vector3.zero;
    }
}
