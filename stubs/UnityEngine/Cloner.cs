// Stands in for the Unity engine: Object.Instantiate (copies a GameObject hierarchy with its components).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null) srcGo = srcComp.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)CloneMemberwise(original);
				copy.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(srcGo, map, made);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				Component sc = kv.Key as Component;
				if (sc != null && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
			}
			Transform rt = root.transform;
			if (parent != null) rt.SetParent(parent, worldStays);
			if (position.HasValue) rt.position = position.Value;
			if (rotation.HasValue) rt.rotation = rotation.Value;
			// wake the new objects as the engine does once the whole copy exists
			foreach (GameObject g in made)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_destroyed) Lifecycle.Added(c);
				}
			}
			return srcComp != null ? map[srcComp] : root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject dst = new GameObject(src.name);
			made.Add(dst);
			dst.m_activeSelf = src.m_activeSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.isStatic = src.isStatic;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = dst;
				dst.m_components.Add(n);
				Behaviour sb = c as Behaviour;
				if (sb != null) ((Behaviour)n).m_enabled = sb.m_enabled;
				map[c] = n;
			}
			foreach (Transform ch in st.m_children)
			{
				GameObject cg = CopyTree(ch.m_gameObject, map, made);
				cg.transform.m_parent = dt;
				dt.m_children.Add(cg.transform);
			}
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Copies every instance field, private and unserialized ones included, and
					// skips only readonly, const and delegate fields; Unity's Instantiate copies
					// only serialized fields.
					if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		// references into the copied hierarchy point at the copies; arrays and lists are copied (one level)
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object uo = v as Object;
			Object mapped;
			if (!ReferenceEquals(uo, null)) return map.TryGetValue(uo, out mapped) ? mapped : v;
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
				{
					for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(n.GetValue(i), map), i);
				}
				return n;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList src = (System.Collections.IList)v;
				System.Collections.IList n = (System.Collections.IList)Activator.CreateInstance(v.GetType());
				foreach (object e in src) n.Add(CopyValue(e, map));
				return n;
			}
			// Other objects, such as instances of plain classes, stay shared with the original;
			// Unity gives the copy its own instances of serializable nested classes.
			return v;
		}

		static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static object CloneMemberwise(object o) { return s_memberwise.Invoke(o, null); }
	}
}
