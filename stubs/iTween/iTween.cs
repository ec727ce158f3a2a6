// Stands in for iTween (tweening asset): Hash, MoveTo, MoveFrom and MoveBy. The tween is this
// component on the moved object; it moves the world position linearly over the engine's frames,
// then sends "oncomplete" to "oncompletetarget" (default: the moved object).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInBack, easeInCubic, easeInOutBack, easeInOutSine, easeOutBack, easeOutCubic }
	public enum LoopType { none }

	// Kept only: the motion is linear.
	public EaseType easeType;
	Hashtable args;
	int mode; // 0 MoveTo, 1 MoveFrom, 2 MoveBy
	bool moving;
	float elapsed, time, delay;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, 0);
	}

	// Jumps to the given value, then moves back to where the object was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, 1);
	}

	// Moves by the "x"/"y" offsets (none: stays, and completes after the time).
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, 2);
	}

	// One move per object: a new one replaces the running one.
	static void Launch(GameObject target, Hashtable args, int mode)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null)
			tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.mode = mode;
		tween.moving = false;
		tween.elapsed = 0f;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (args["easetype"] is EaseType)
			tween.easeType = (EaseType)args["easetype"];
		if (mode == 1)
		{
			tween.to = target.transform.position;
			target.transform.position = tween.Apply(tween.to);
		}
		tween.enabled = true;
	}

	// p with the position, "x" and "y" of the arguments put in.
	Vector3 Apply(Vector3 p)
	{
		object position = args["position"];
		if (position is Transform)
			p = ((Transform)position).position;
		else if (position is Vector3)
			p = (Vector3)position;
		if (args.Contains("x"))
			p.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y"))
			p.y = Convert.ToSingle(args["y"]);
		return p;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (!moving)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			moving = true;
			from = transform.position;
			if (mode == 0)
				to = Apply(from);
			else if (mode == 2)
				to = from + Apply(Vector3.zero);
			if (args.Contains("speed") && !args.Contains("time"))
				time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		}
		float k = time > 0f ? Mathf.Clamp(elapsed / time, 0f, 1f) : 1f;
		transform.position = Vector3.Lerp(from, to, k);
		if (k < 1f)
			return;
		enabled = false;
		string method = args["oncomplete"] as string;
		if (method != null)
		{
			GameObject target = args["oncompletetarget"] as GameObject;
			(target != null ? target : gameObject).SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
