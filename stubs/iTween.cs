// Stand-in for the iTween tween plug-in, which no package registry serves: MoveTo moves one axis
// ("x" or "y") of an object's position to a value, after a delay, over a time, with back easing,
// in scaled time. Only the members that the game's scripts call.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { easeOutBack, easeInBack }
	public enum LoopType { none }

	string axis;
	float from, to, time, delay, elapsed;
	bool moving;
	EaseType easeType;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.axis = args.ContainsKey("x") ? "x" : "y";
		tween.to = Convert.ToSingle(args[tween.axis]);
		tween.time = Convert.ToSingle(args["time"]);
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		tween.easeType = (EaseType)args["easeType"];
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		Vector3 position = transform.position;
		if (!moving) {
			from = axis == "x" ? position.x : position.y;
			moving = true;
		}
		float t = Math.Min(1, (elapsed - delay) / time), s = 1.70158f;
		float eased = easeType == EaseType.easeInBack ? t * t * ((s + 1) * t - s) : 1 + (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s);
		float value = from + (to - from) * eased;
		if (axis == "x") position.x = value; else position.y = value;
		transform.position = position;
		enabled = t < 1;
	}
}
