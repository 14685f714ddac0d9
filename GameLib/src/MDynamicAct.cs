using System.Collections.Generic;
using LitJson;
using SoulProtocol;

/// <summary>
/// One server-run event: its type (= id), state, start time (unix seconds) and its settings as
/// JSON text (info) and parsed (jsonOfInfo, null when the text is empty or not JSON).
/// </summary>
public class EDynamicActInfo
{
	public EDynamicActType type = EDynamicActType.None;
	public EDynamicActState state = EDynamicActState.None;
	public uint start_time = 0;
	public string info = null;
	public JsonData jsonOfInfo = null;

	public void SetInfo(string text)
	{
		info = string.IsNullOrEmpty(text) ? null : text;
		jsonOfInfo = null;
		if (info == null)
			return;
		try
		{
			jsonOfInfo = JsonMapper.ToObject(info);
		}
		catch (System.Exception e)
		{
			LUtil.LogError("dynamic act " + type + " info is not json: " + e.Message);
		}
	}
}

/// <summary>
/// The server-run events the server announced at login (PDynActLogin) and changed later
/// (PDynActRef, PDynActStateRef). CDynamicAct fills it.
/// </summary>
public class MDynamicAct : LSingleton<MDynamicAct>
{
	public Dictionary<EDynamicActType, EDynamicActInfo> mDynamicActs = new Dictionary<EDynamicActType, EDynamicActInfo>();

	/// <summary>
	/// The event, or null when the server has not announced it.
	/// </summary>
	public EDynamicActInfo Get(EDynamicActType type)
	{
		EDynamicActInfo info = null;
		mDynamicActs.TryGetValue(type, out info);
		return info;
	}

	/// <summary>
	/// Replaces all events with the login list.
	/// </summary>
	public void Init(PDynActLogin msg)
	{
		mDynamicActs.Clear();
		foreach (PDynActRef act in msg.acts)
		{
			ChangeState(act);
		}
	}

	/// <summary>
	/// Adds or updates one event.
	/// </summary>
	public void ChangeState(PDynActRef msg)
	{
		EDynamicActType type = (EDynamicActType)msg.id;
		EDynamicActInfo info = Get(type);
		if (info == null)
		{
			info = new EDynamicActInfo();
			info.type = type;
			mDynamicActs[type] = info;
		}
		info.state = (EDynamicActState)msg.state;
		info.start_time = msg.start_time;
		info.SetInfo(msg.info);
	}

	/// <summary>
	/// Updates only the states of the listed events; unknown ids are skipped.
	/// </summary>
	public void RefreshDynActState(PDynActStateRef msg)
	{
		foreach (PDynActRef act in msg.acts)
		{
			EDynamicActInfo info = Get((EDynamicActType)act.id);
			if (info != null)
				info.state = (EDynamicActState)act.state;
		}
	}
}
