// Stand-in for the iTween animation helper: MoveTo, ScaleTo, RotateBy and ShakePosition as the
// game calls them. Each call adds an iTween component that moves the object over the given time
// (keys read case-insensitively: position, amount, time, delay, easetype, looptype, oncomplete,
// oncompletetarget, oncompleteparams) and sends the oncomplete message at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	private enum Kind
	{
		Move,
		Scale,
		RotateBy,
		Shake,
	}

	private Kind kind;
	private Hashtable args;
	private Vector3 from;
	private Vector3 to;
	private float time = 1f;
	private float delay;
	private float elapsed;
	private bool started;
	private EaseType easeType = EaseType.easeOutQuad;
	private LoopType loopType = LoopType.none;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Launch(target, Kind.Move, Hash("position", position, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.RotateBy, args);
	}

	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.RotateBy, Hash("amount", amount, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Shake, args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, Hash("amount", amount, "time", time));
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = Convert.ToSingle(Arg(args, "time") ?? 1f);
		tween.delay = Convert.ToSingle(Arg(args, "delay") ?? 0f);
		object ease = Arg(args, "easetype");
		if (ease is EaseType)
		{
			tween.easeType = (EaseType)ease;
		}
		else if (ease != null)
		{
			Enum.TryParse(ease.ToString(), true, out tween.easeType);
		}
		object loop = Arg(args, "looptype");
		if (loop is LoopType)
		{
			tween.loopType = (LoopType)loop;
		}
		else if (loop != null)
		{
			Enum.TryParse(loop.ToString(), true, out tween.loopType);
		}
	}

	private static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry entry in args)
		{
			if (string.Equals(entry.Key as string, key, StringComparison.OrdinalIgnoreCase))
			{
				return entry.Value;
			}
		}
		return null;
	}

	private void Begin()
	{
		started = true;
		switch (kind)
		{
			case Kind.Move:
				from = transform.position;
				to = (Vector3)(Arg(args, "position") ?? from);
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = (Vector3)(Arg(args, "scale") ?? from);
				break;
			case Kind.RotateBy:
				from = transform.localEulerAngles;
				Vector3 amount = (Vector3)(Arg(args, "amount") ?? Vector3.zero);
				to = from + amount * 360f;
				break;
			case Kind.Shake:
				from = transform.position;
				to = (Vector3)(Arg(args, "amount") ?? Vector3.zero);
				break;
		}
	}

	private void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			Begin();
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t);
		if (t < 1f)
		{
			return;
		}
		if (loopType == LoopType.loop)
		{
			elapsed = 0f;
			Apply(0f);
			return;
		}
		if (loopType == LoopType.pingPong)
		{
			elapsed = 0f;
			Vector3 swap = from;
			from = to;
			to = swap;
			return;
		}
		Complete();
	}

	private void Apply(float t)
	{
		float e = Ease(t);
		switch (kind)
		{
			case Kind.Move:
				transform.position = Vector3.Lerp(from, to, e);
				break;
			case Kind.Scale:
				transform.localScale = Vector3.Lerp(from, to, e);
				break;
			case Kind.RotateBy:
				transform.localEulerAngles = Vector3.Lerp(from, to, e);
				break;
			case Kind.Shake:
				if (t >= 1f)
				{
					transform.position = from;
				}
				else
				{
					transform.position = from + new Vector3(UnityEngine.Random.Range(-to.x, to.x),
						UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
				}
				break;
		}
	}

	private float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			default:
				return t;
		}
	}

	private void Complete()
	{
		Destroy(this);
		object method = Arg(args, "oncomplete");
		if (method == null)
		{
			return;
		}
		GameObject target = Arg(args, "oncompletetarget") as GameObject ?? gameObject;
		object param = Arg(args, "oncompleteparams");
		if (param == null)
		{
			target.SendMessage(method.ToString());
		}
		else
		{
			target.SendMessage(method.ToString(), param);
		}
	}
}
