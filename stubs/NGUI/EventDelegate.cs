// Stand-in for the NGUI library: EventDelegate, a callable entry in an event list (delegate or target + method name,
// with the arguments a scene gives it).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot = false;
	// The arguments of target.methodName, as a scene sets them (the objects it names).
	public Parameter[] parameters;
	Callback mCallback;

	[System.Serializable]
	public class Parameter
	{
		public Object obj;

		public Parameter() { }
		public Parameter(Object obj) { this.obj = obj; }

		/// <summary>
		/// This stub gives obj itself; NGUI's Parameter can also read a named field or property of
		/// obj, or hold a value set from code.
		/// </summary>
		public object value { get { return obj; } }
	}

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// A delegate whose owner object has been destroyed is no longer valid.
	public bool isValid
	{
		get
		{
			if (mCallback != null)
			{
				return !(mCallback.Target is Object owner) || owner != null;
			}
			return target != null && !string.IsNullOrEmpty(methodName);
		}
	}

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		int count = parameters == null ? 0 : parameters.Length;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name != methodName || mi.GetParameters().Length != count) continue;
				mi.Invoke(target, count == 0 ? null : System.Array.ConvertAll(parameters, p => p.value));
				return true;
			}
		}
		return false;
	}

	bool Matches(EventDelegate other)
	{
		if (other == null) return false;
		if (mCallback != null || other.mCallback != null) return mCallback == other.mCallback;
		return target == other.target && methodName == other.methodName;
	}

	bool Matches(Callback call) { return mCallback != null && mCallback == call; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			// Here an exception thrown by one delegate stops the rest of the list, while NGUI
			// catches it, logs it and goes on to the next entry.
			if (del != null) del.Execute();
			if (i < list.Count && list[i] == del && del != null && del.oneShot) list.RemoveAt(i);
			else ++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list) if (del != null && del.Matches(callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate del in list) if (del != null && del.Matches(ev)) return;
		// This stub adds ev itself and overwrites its oneShot, whereas NGUI adds a new copy of a
		// target-and-method entry and leaves ev as it was.
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		if (del != null) list.Add(del);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.Matches(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.Matches(ev));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
}
