// Stand-in for the iTween animation plug-in: ShakePosition, ScaleTo and Hash as the game calls them.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Shake, Scale }

	Kind kind;
	Vector3 amount;
	Vector3 from;
	float time;
	float delay;
	float elapsed;
	bool started;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, amount, time, 0f);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, scale, time, 0f);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 scale = args.Contains("scale") ? (Vector3)args["scale"] : target.transform.localScale;
		// Reads only the scale, time and delay keys; keys iTween acts on, such as easetype or
		// oncomplete, are ignored.
		Launch(target, Kind.Scale, scale, ToFloat(args["time"], 1f), ToFloat(args["delay"], 0f));
	}

	static float ToFloat(object value, float fallback)
	{
		return value == null ? fallback : System.Convert.ToSingle(value);
	}

	static void Launch(GameObject target, Kind kind, Vector3 amount, float time, float delay)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.amount = amount;
		tween.time = time;
		tween.delay = delay;
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			started = true;
			from = kind == Kind.Shake ? transform.localPosition : transform.localScale;
		}
		elapsed += Time.deltaTime;
		bool done = elapsed >= time;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		if (kind == Kind.Shake)
		{
			// 흔들림은 시간이 갈수록 줄고, 끝나면 제자리로 돌아간다.
			float fade = 1f - t;
			transform.localPosition = done ? from : from + new Vector3(Random.Range(-amount.x, amount.x) * fade, Random.Range(-amount.y, amount.y) * fade, Random.Range(-amount.z, amount.z) * fade);
		}
		else
		{
			// Linear interpolation; iTween eases by default unless an ease type is given.
			transform.localScale = Vector3.Lerp(from, amount, t);
		}
		if (done)
			Destroy(this);
	}
}
