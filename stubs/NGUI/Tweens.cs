// NGUI replacement: tweens. A tween runs once played (PlayForward/PlayReverse/Play) over frames in Update while
// enabled, sets the final value at its end, switches itself off and calls its finished callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float factor;
	private bool forward = true, playing;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward) { this.forward = forward; playing = true; enabled = true; }
	public void ResetToBeginning() { factor = forward ? 0f : 1f; Sample(factor); }
	public void SetOnFinished(EventDelegate.Callback callback)
	{
		onFinished.Clear();
		onFinished.Add(new EventDelegate(callback));
	}

	protected void Update()
	{
		if (!playing) return;
		// The stub moves linearly by Time.deltaTime, while NGUI's tweens also apply an animation
		// curve and a start delay.
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor = Math.Clamp(factor + (forward ? step : -step), 0f, 1f);
		Sample(factor);
		if (factor == (forward ? 1f : 0f)) {
			playing = false;
			enabled = false;
			foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
		}
	}

	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = from + (to - from) * f;
	}
}

public class TweenHeight : UITweener
{
	public int from = 100, to = 100;
	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = (int)Math.Round(from + (to - from) * f);
	}
}
