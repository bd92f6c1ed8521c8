// Stand-in for iTween (MoveTo, RotateTo, AudioTo, Stop, Hash, PointOnPath): a small component on the target runs each tween on Time.deltaTime.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, linear }
	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	float time, delay, elapsed, percent;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	bool started, reverse, stopped;
	Vector3 v0, v1;
	Vector3[] path;
	AudioSource source;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }

	/// <summary>Stops and removes every tween on the target.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = clean;
		// Only time sets the duration; a speed argument is ignored, where iTween would work out
		// the time from the speed.
		t.time = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
		t.delay = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		if (clean.ContainsKey("easetype")) t.ease = clean["easetype"] is EaseType ? (EaseType)clean["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), clean["easetype"].ToString(), true);
		if (clean.ContainsKey("looptype")) t.loop = clean["looptype"] is LoopType ? (LoopType)clean["looptype"] : (LoopType)Enum.Parse(typeof(LoopType), clean["looptype"].ToString(), true);
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped || kind == null) return;
		if (!started)
		{
			elapsed += Time.deltaTime;
			if (elapsed < delay) return;
			elapsed = 0f;
			Begin();
		}
		elapsed += Time.deltaTime;
		percent = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(reverse ? 1f - percent : percent);
		if (percent < 1f) return;
		if (loop == LoopType.none) Dispose();
		else
		{
			elapsed = 0f;
			if (loop == LoopType.pingPong) reverse = !reverse;
		}
		// Only onstart and oncomplete are ever sent; iTween would also send onupdate on every
		// frame of the tween.
		Callback("oncomplete");
	}

	/// <summary>Stops the running tweens of the same kind on this object (iTween's conflict check), then takes the start values.</summary>
	void Begin()
	{
		started = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.kind == kind && other.started && !other.stopped) other.Dispose();
		Transform tr = transform;
		if (kind == "move")
		{
			// Always world space: an islocal argument is ignored, where iTween would move in the
			// parent's local space.
			v0 = tr.position;
			v1 = tr.position;
			if (args.ContainsKey("path"))
			{
				Vector3[] nodes = (Vector3[])args["path"];
				path = new Vector3[nodes.Length + 1];
				path[0] = tr.position;
				Array.Copy(nodes, 0, path, 1, nodes.Length);
			}
			else if (args.ContainsKey("position")) v1 = (Vector3)args["position"];
			v1 = Axes(v1);
		}
		else if (kind == "rotate")
		{
			v0 = tr.eulerAngles;
			v1 = Axes(args.ContainsKey("rotation") ? (Vector3)args["rotation"] : v0);
			v1 = new Vector3(v0.x + DeltaAngle(v0.x, v1.x), v0.y + DeltaAngle(v0.y, v1.y), v0.z + DeltaAngle(v0.z, v1.z));
		}
		else
		{
			source = args.ContainsKey("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
			v0 = new Vector3(source != null ? source.volume : 0f, 0f, 0f);
			// Only volume is tweened; a pitch argument is ignored, unlike iTween's AudioTo, which
			// tweens both.
			v1 = new Vector3(args.ContainsKey("volume") ? Convert.ToSingle(args["volume"]) : v0.x, 0f, 0f);
		}
		Callback("onstart");
	}

	Vector3 Axes(Vector3 v)
	{
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	void Apply(float p)
	{
		float e = Ease(p);
		if (kind == "move")
			transform.position = path != null ? PointOnPath(path, e) : v0 + (v1 - v0) * e;
		else if (kind == "rotate")
			transform.eulerAngles = v0 + (v1 - v0) * e;
		else if (source != null)
			source.volume = v0.x + (v1.x - v0.x) * e;
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.linear: return p;
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return -p * (p - 2f);
			case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
			default: return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
		}
	}

	void Callback(string name)
	{
		if (!args.ContainsKey(name)) return;
		GameObject receiver = args.ContainsKey(name + "target") ? (GameObject)args[name + "target"] : gameObject;
		receiver.SendMessage(args[name].ToString(), args[name + "params"], SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The point at percent (0..1) along a Catmull-Rom curve through the points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1) return path[0];
		Vector3[] p = new Vector3[path.Length + 2];
		Array.Copy(path, 0, p, 1, path.Length);
		int n = p.Length;
		p[0] = p[1] + (p[1] - p[2]);
		p[n - 1] = p[n - 2] + (p[n - 2] - p[n - 3]);
		if (p[1] == p[n - 2])
		{
			p[0] = p[n - 3];
			p[n - 1] = p[2];
		}
		int sections = n - 3;
		int cur = Math.Max(0, Math.Min((int)Math.Floor(percent * sections), sections - 1));
		float u = percent * sections - cur;
		Vector3 a = p[cur], b = p[cur + 1], c = p[cur + 2], d = p[cur + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}
