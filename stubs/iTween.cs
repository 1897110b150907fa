// Stand-in for the iTween tweening library (its old static API, the members the scripts call): each
// call adds a tween component to the target that waits out its delay, eases its property to the goal
// over its time, ends on the goal itself, removes itself and sends its onComplete message.
using System;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EasingType { linear, easeInOutSine, easeInOutQuad, easeInOutQuart, easeOutExpo, spring, bounce }
	public enum FunctionType { move, rotate, scale, color, shake }

	public static EasingType moveDefaultTransition, rotateDefaultTransition;
	public static float moveDefaultTime, rotateDefaultTime;

	FunctionType type;
	bool world, stopped;
	float time, delay, elapsed;
	EasingType easing;
	Vector3 start, goal;
	Color startColor, goalColor;
	string onComplete;
	object onCompleteParams;
	bool begun;

	internal static void ResetDefaults()
	{
		moveDefaultTransition = rotateDefaultTransition = EasingType.linear;
		moveDefaultTime = rotateDefaultTime = 1f;
	}

	static iTween Add(GameObject target, FunctionType type, float time, float delay, EasingType easing)
	{
		foreach (iTween running in target.GetComponents<iTween>().Where(t => t.type == type)) running.Stop();
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.time = time;
		tween.delay = delay;
		tween.easing = easing;
		return tween;
	}

	static void Vector(GameObject target, FunctionType type, bool world, float? time, float? delay, Vector3 goal, EasingType? easing, string onComplete = null, object onCompleteParams = null)
	{
		float defaultTime = type == FunctionType.rotate ? rotateDefaultTime : moveDefaultTime;
		EasingType defaultEasing = type == FunctionType.move ? moveDefaultTransition : type == FunctionType.rotate ? rotateDefaultTransition : EasingType.linear;
		iTween tween = Add(target, type, time ?? defaultTime, delay ?? 0f, easing ?? defaultEasing);
		tween.world = world;
		tween.goal = goal;
		tween.onComplete = onComplete;
		tween.onCompleteParams = onCompleteParams;
	}

	// The "from" tweens jump to the given value at once and ease back to where the target was.
	static void From(GameObject target, float time, float delay, Vector3 value, EasingType easing)
	{
		iTween tween = Add(target, FunctionType.scale, time, delay, easing);
		tween.goal = target.transform.localScale;
		target.transform.localScale = value;
	}

	public static void scaleTo(GameObject target, float time, float delay, Vector3 scale, EasingType easing = EasingType.linear)
	{
		Vector(target, FunctionType.scale, false, time, delay, scale, easing);
	}

	public static void scaleFrom(GameObject target, float time, float delay, Vector3 scale, EasingType easing = EasingType.linear)
	{
		From(target, time, delay, scale, easing);
	}

	public static void moveTo(GameObject target, float time, float delay, Vector3 position, EasingType? easing = null)
	{
		Vector(target, FunctionType.move, false, time, delay, position, easing);
	}

	public static void moveToWorld(GameObject target, float? time, float? delay, Vector3 position, EasingType? easing = null, string onComplete = null, object onCompleteParams = null)
	{
		Vector(target, FunctionType.move, true, time, delay, position, easing, onComplete, onCompleteParams);
	}

	public static void rotateTo(GameObject target, float time, float delay, Vector3 rotation, EasingType? easing = null)
	{
		Vector(target, FunctionType.rotate, false, time, delay, rotation, easing);
	}

	public static void RotateToWorld(GameObject target, float? time, float? delay, Vector3 rotation, EasingType? easing = null)
	{
		Vector(target, FunctionType.rotate, true, time, delay, rotation, easing);
	}

	public static void shake(GameObject target, float time, float delay, Vector3 amount)
	{
		Vector(target, FunctionType.shake, false, time, delay, amount, EasingType.linear);
	}

	public static void colorTo(GameObject target, float time, float delay, Color color)
	{
		Add(target, FunctionType.color, time, delay, EasingType.linear).goalColor = color;
	}

	public static int tweenCount(GameObject target) { return target.GetComponents<iTween>().Count(t => !t.stopped); }

	public static void stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Stop();
	}

	public static void stopType(GameObject target, FunctionType type)
	{
		foreach (iTween tween in target.GetComponents<iTween>().Where(t => t.type == type)) tween.Stop();
	}

	void Stop()
	{
		stopped = true;
		Destroy(this);
	}

	Vector3 Current
	{
		get
		{
			Transform t = transform;
			switch (type)
			{
				case FunctionType.move: return world ? t.position : t.localPosition;
				case FunctionType.rotate: return world ? t.eulerAngles : t.localEulerAngles;
				case FunctionType.scale: return t.localScale;
				default: return t.localPosition;
			}
		}
		set
		{
			Transform t = transform;
			switch (type)
			{
				case FunctionType.move: if (world) t.position = value; else t.localPosition = value; break;
				case FunctionType.rotate: if (world) t.eulerAngles = value; else t.localEulerAngles = value; break;
				case FunctionType.scale: t.localScale = value; break;
				default: t.localPosition = value; break;
			}
		}
	}

	void Begin()
	{
		begun = true;
		if (type == FunctionType.color) startColor = renderer != null ? renderer.material.color : goalColor;
		else start = Current;
	}

	public void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		float e = Ease(easing, t);
		switch (type)
		{
			case FunctionType.color:
				if (renderer != null) renderer.material.color = t < 1f ? Color.Lerp(startColor, goalColor, e) : goalColor;
				break;
			case FunctionType.rotate:
				Current = t < 1f ? new Vector3(Mathf.LerpAngle(start.x, goal.x, e), Mathf.LerpAngle(start.y, goal.y, e), Mathf.LerpAngle(start.z, goal.z, e)) : goal;
				break;
			case FunctionType.shake:
				float left = 1f - t;
				Current = start + new Vector3(goal.x * (UnityEngine.Random.value * 2f - 1f), goal.y * (UnityEngine.Random.value * 2f - 1f), goal.z * (UnityEngine.Random.value * 2f - 1f)) * left;
				break;
			default:
				Current = t < 1f ? start + (goal - start) * e : goal;
				break;
		}
		if (t < 1f) return;
		stopped = true;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete)) gameObject.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EasingType easing, float t)
	{
		switch (easing)
		{
			case EasingType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case EasingType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EasingType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(1f - t, 4);
			case EasingType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EasingType.spring: return 1f + (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2 * Math.PI / 0.3f)) * (t >= 1f ? 0f : 1f);
			case EasingType.bounce: return Bounce(t);
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
