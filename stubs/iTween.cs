// Stand-in for iTween, the game's tween plug-in: a small working replacement of Hash, ValueTo and
// ShakeScale. Each tween is a component on the object it was started on, run by its frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	bool shake;
	float elapsed;
	int frames;
	Vector3 original;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Sends onupdate to onupdatetarget each frame, the value going from "from" to "to" over "time".
	public static void ValueTo(GameObject target, Hashtable args) => target.AddComponent<iTween>().args = args;

	// Shakes localScale by "x" and "y" for "time" after "delay", then restores it.
	public static void ShakeScale(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.shake = true;
	}

	float Number(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	void Update()
	{
		float delay = Number("delay");
		bool starting = elapsed <= delay;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float time = Number("time");
		float done = time > 0 ? Math.Min(1, (elapsed - delay) / time) : 1;
		if (shake)
		{
			if (starting)
				original = transform.localScale;
			float sign = frames++ % 2 == 0 ? 1 : -1;
			transform.localScale = done < 1
				? new Vector3(original.x + sign * Number("x") * (1 - done), original.y + sign * Number("y") * (1 - done), original.z)
				: original;
		}
		else
		{
			float from = Number("from");
			var target = (GameObject)args["onupdatetarget"];
			Host.Send(target, (string)args["onupdate"], from + (Number("to") - from) * done);
		}
		if (done >= 1)
			Destroy(this);
	}
}
