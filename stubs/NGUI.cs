// Stand-in for NGUI, the game's UI plug-in: a small working replacement of the widgets, tweens,
// delegates and localization the game calls. Widgets hold their text and sprite names; nothing is
// drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public int depth;
	public float fillAmount = 1;
	public Color color = new Color(1, 1, 1, 1);

	// No art: the sprite keeps its size.
	public void MakePixelPerfect() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 640;
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) => go.SetActive(state);

	public static void SetActiveSelf(GameObject go, bool state) => go.SetActive(state);
}

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback callback;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public static void Add(List<EventDelegate> list, Callback callback) => list.Add(new EventDelegate { callback = callback });

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate item in list.ToArray())
		{
			if (item.callback != null)
				item.callback();
			else if (item.target)
				Host.Call(item.target, item.methodName, null);
		}
	}
}

// A click picks the next item, standing in for the drop-down.
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selected;

	public string value
	{
		get => selected;
		set
		{
			if (selected == value) return;
			selected = value;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	void OnClick()
	{
		if (items.Count > 0)
			value = items[(items.IndexOf(value) + 1) % items.Count];
	}
}

// Plays while enabled; at the end it stops and runs its finished delegates.
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
	}

	public static UITweener current;
	public Method method = Method.Linear;
	public float duration = 1;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;

	public void AddOnFinished(EventDelegate finished) => onFinished.Add(finished);

	public void ResetToBeginning()
	{
		factor = 0;
		Sample(0);
	}

	public void PlayForward() => enabled = true;

	void Update()
	{
		factor = duration > 0 ? Math.Min(1, factor + Time.deltaTime / duration) : 1;
		Sample(method == Method.EaseIn ? factor * factor : factor);
		if (factor < 1) return;
		enabled = false;
		current = this;
		EventDelegate.Execute(onFinished);
		current = null;
	}

	protected abstract void Sample(float value);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float value) => transform.localScale = Vector3.Lerp(from, to, value);
}

public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;

	protected override void Sample(float value)
	{
		UISprite sprite = GetComponent<UISprite>();
		// Only a UISprite fades in this stub; NGUI's TweenAlpha also changes the alpha of labels
		// and panels.
		if (!sprite) return;
		Color color = sprite.color;
		color.a = from + (to - from) * value;
		sprite.color = color;
	}
}

public static class Localization
{
	public static string[] knownLanguages;
	public static string language = "English";
}
