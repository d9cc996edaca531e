// Stands in for the LeanTween package (tweening): the scale, move and value tweens the game starts.
// They advance every frame by Time.deltaTime (PlayerLoop.onFrame) and end on their target value; a
// tween whose object was destroyed stops; PlayerLoop.Reset drops them all.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
	easeSpring,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInOutQuad
}

public class LTDescr {

	internal Object target;
	internal System.Func<Vector3> start;
	internal System.Action<Vector3> apply;
	internal Vector3 from;
	internal Vector3 to;
	internal float time;
	internal float passed;
	internal float delay;
	internal LeanTweenType? ease;
	internal bool started;
	internal bool ping_pong;
	internal int loop_count;
	internal bool backwards;

	public LTDescr setEase(LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	// Each loop is one way, out or back; with no count it goes on until its object is destroyed.
	public LTDescr setLoopPingPong() {
		ping_pong = true;
		if (loop_count == 0) {
			loop_count = -1;
		}
		return this;
	}

	public LTDescr setLoopCount(int count) {
		loop_count = count;
		return this;
	}

	public LTDescr setDelay(float delay) {
		this.delay = delay;
		return this;
	}
}

public static class LeanTween {

	static List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween() {
		PlayerLoop.onFrame += Advance;
		PlayerLoop.onReset += tweens.Clear;
	}

	// localScale, from its value when the tween starts.
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) {
		LTDescr d = Add(gameObject, to, time, v => gameObject.transform.localScale = v);
		d.start = () => gameObject.transform.localScale;
		return d;
	}

	// anchoredPosition, from its value when the tween starts.
	public static LTDescr move(RectTransform rectTrans, Vector2 to, float time) {
		LTDescr d = Add(rectTrans, to, time, v => rectTrans.anchoredPosition = v);
		d.start = () => rectTrans.anchoredPosition;
		return d;
	}

	// Calls callOnUpdate every frame with the eased value between from and to.
	public static LTDescr value(GameObject gameObject, System.Action<float> callOnUpdate, float from, float to, float time) {
		LTDescr d = Add(gameObject, new Vector3(to, 0f, 0f), time, v => callOnUpdate(v.x));
		d.from = new Vector3(from, 0f, 0f);
		return d;
	}

	static LTDescr Add(Object target, Vector3 to, float time, System.Action<Vector3> apply) {
		LTDescr d = new LTDescr();
		d.target = target;
		d.to = to;
		d.time = time;
		d.apply = apply;
		tweens.Add(d);
		return d;
	}

	static void Advance() {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.target == null) {
				tweens.Remove(d);
				continue;
			}
			if (d.delay > 0f) {
				d.delay -= Time.deltaTime;
				continue;
			}
			if (!d.started) {
				d.started = true;
				if (d.start != null) {
					d.from = d.start();
				}
			}
			d.passed += Time.deltaTime;
			bool leg_done = d.passed >= d.time;
			float t = leg_done ? 1f : d.passed / d.time;
			if (d.backwards) {
				t = 1f - t;
			}
			float f = Ease(d.ease, t);
			d.apply(new Vector3(d.from.x + (d.to.x - d.from.x) * f, d.from.y + (d.to.y - d.from.y) * f, d.from.z + (d.to.z - d.from.z) * f));
			if (leg_done) {
				if (d.ping_pong && d.loop_count != 1) {
					if (d.loop_count > 0) {
						d.loop_count--;
					}
					d.backwards = !d.backwards;
					d.passed = 0f;
				} else {
					tweens.Remove(d);
				}
			}
		}
	}

	// The eased fraction of the way at t (0..1); linear when no ease was set.
	static float Ease(LeanTweenType? ease, float t) {
		switch (ease) {
			case LeanTweenType.easeSpring:
				return (float)((System.Math.Sin(t * System.Math.PI * (0.2f + 2.5f * t * t * t)) * System.Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t)));
			case LeanTweenType.easeInSine:
				return (float)(1 - System.Math.Cos(t * System.Math.PI / 2));
			case LeanTweenType.easeOutSine:
				return (float)System.Math.Sin(t * System.Math.PI / 2);
			case LeanTweenType.easeInOutSine:
				return (float)(1 - System.Math.Cos(t * System.Math.PI)) / 2f;
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		}
		return t;
	}
}
