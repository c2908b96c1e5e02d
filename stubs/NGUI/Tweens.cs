// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenColor). Tweens count real time,
// so they run while Time.timeScale is near 0.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, PingPong }

	public Method method;
	public Style style;
	public float duration;
	float factor, last;

	// The tween on the object, added when there is none.
	protected static T Get<T> (GameObject go) where T : UITweener
	{
		T tween = go.GetComponent<T> ();
		return tween != null ? tween : go.AddComponent<T> ();
	}

	// Starts the tween from now, from its current from value.
	protected static T Restart<T> (T tween, float duration) where T : UITweener
	{
		tween.duration = duration;
		tween.factor = 0;
		tween.last = Time.realtimeSinceStartup;
		tween.enabled = true;
		if (duration <= 0)
			tween.Finish ();
		return tween;
	}

	// Ends within float error of its duration, before a wait of the same length that began with it.
	void Update ()
	{
		factor += (Time.realtimeSinceStartup - last) / duration;
		last = Time.realtimeSinceStartup;
		if (style == Style.PingPong) {
			float t = factor % 2;
			Sample (t > 1 ? 2 - t : t);
		} else if (factor >= 0.9999f)
			Finish ();
		else
			Sample (factor);
	}

	void Finish ()
	{
		Sample (1);
		enabled = false;
	}

	void Sample (float t)
	{
		if (method == Method.EaseIn)
			t = t * t;
		else if (method == Method.EaseOut)
			t = 1 - (1 - t) * (1 - t);
		else if (method == Method.EaseInOut)
			t = t * t * (3 - 2 * t);
		OnUpdate (t);
	}

	protected abstract void OnUpdate (float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Get<TweenPosition> (go);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return Restart (tween, duration);
	}

	protected override void OnUpdate (float t) { transform.localPosition = Vector3.Lerp (from, to, t); }
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Get<TweenScale> (go);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return Restart (tween, duration);
	}

	protected override void OnUpdate (float t) { transform.localScale = Vector3.Lerp (from, to, t); }
}

// Tweens a UIWidget's color, else the renderer's material color.
public class TweenColor : UITweener
{
	public Color from, to;

	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor tween = Get<TweenColor> (go);
		tween.from = tween.Value;
		tween.to = color;
		return Restart (tween, duration);
	}

	Color Value {
		get { return GetComponent<UIWidget> () != null ? GetComponent<UIWidget> ().color : renderer.material.color; }
		set {
			if (GetComponent<UIWidget> () != null)
				GetComponent<UIWidget> ().color = value;
			else
				renderer.material.color = value;
		}
	}

	protected override void OnUpdate (float t) { Value = Color.Lerp (from, to, t); }
}
