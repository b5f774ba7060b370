// NGUI replacement: the widgets, inputs and helpers the game scripts call (global namespace), keeping their state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	public Callback callback;
	public readonly MonoBehaviour target;
	public readonly string methodName;
	internal string targetClass;
	public EventDelegate(Callback callback) { this.callback = callback; }
	// A public method of a behaviour, called by name (as a scene's inspector wires it).
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public void Execute()
	{
		if (callback != null) callback();
		else if (target != null) target.GetType().GetMethod(methodName).Invoke(target, null);
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
}

// No localisation data ships with the game, so every key reads as itself.
public static class Localization
{
	public static string Get(string key) { return key; }
	public static string Get(string key, bool warnIfMissing) { return key; }
}

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;
	public float alpha { get { return color.a; } set { color = new Color(color.r, color.g, color.b, value); } }
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	// Nothing is drawn, so anchors are not kept.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public bool applyGradient;
	private float fill = 1f;
	public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public override void MakePixelPerfect()
	{
		if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
	}
}

public class UIInput : MonoBehaviour { public string value = ""; }

public class UIToggle : MonoBehaviour { public bool value; }

// A change of value calls onChange, as a drag does.
public class UISlider : MonoBehaviour
{
	private float v;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public float value
	{
		get { return v; }
		set {
			float n = Math.Clamp(value, 0f, 1f);
			if (n == v) return;
			v = n;
			foreach (EventDelegate d in onChange.ToArray()) d.Execute();
		}
	}
}

public class UIPopupList : MonoBehaviour { public string value; }

public class UIButton : MonoBehaviour { }

// Lines are kept, not drawn.
public class UITextList : MonoBehaviour
{
	public readonly List<string> lines = new List<string>();
	public void Add(string text) { lines.Add(text); }
	public void Clear() { lines.Clear(); }
}

// Nothing is drawn, so there is no thumb to refresh.
public class UIScrollBar : MonoBehaviour { public void ForceUpdate() { } }

// Nothing is drawn, so there is no layout: the rows' parent only.
public class UIGrid : MonoBehaviour { }
