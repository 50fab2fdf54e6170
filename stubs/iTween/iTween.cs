// Stand-in for iTween (a delegate-aware variant: onstart/oncomplete are System.Action, onupdate is Action<float>):
// Hash, ValueTo, MoveTo, RotateTo, ShakePosition and Stop, as tweens stepped by the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
	public enum EaseType { linear, easeOutCubic, easeOutQuart, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	/// <summary>Arguments as name, value pairs. Names are read without regard to case ("easeType" = "easetype").</summary>
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Tweens a number from "from" to "to", passing each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var a = new Args(args);
		float from = a.Float("from", 0f), to = a.Float("to", 0f);
		var update = a.Get("onupdate") as Action<float>;
		Add(new Tw(target, "value", a, null, p => { if (update != null) update(from + (to - from) * p); }));
	}

	/// <summary>Moves to "position", or to "x"/"y"/"z" (axes not given stay), in world space.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var a = new Args(args);
		Vector3 from = Vector3.zero, to = Vector3.zero;
		var t = target.transform;
		Add(new Tw(target, "move", a, () => { from = t.position; to = a.Axes("position", from); },
			p => t.position = Vector3.LerpUnclamped(from, to, p)));
	}

	/// <summary>Turns to the Euler angles "rotation", or "x"/"y"/"z" (axes not given stay), each by its shorter way.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		var a = new Args(args);
		Vector3 from = Vector3.zero, to = Vector3.zero;
		var t = target.transform;
		Add(new Tw(target, "rotate", a, () => { from = t.eulerAngles; to = a.Axes("rotation", from); },
			p => t.eulerAngles = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x) * p,
				from.y + Mathf.DeltaAngle(from.y, to.y) * p, from.z + Mathf.DeltaAngle(from.z, to.z) * p)));
	}

	/// <summary>Shakes the position by up to "amount" (or "x"/"y"/"z") on each axis, fading out; ends where it began.</summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		var a = new Args(args);
		Vector3 from = Vector3.zero, amount = a.Axes("amount", Vector3.zero);
		var t = target.transform;
		Add(new Tw(target, "shake", a, () => from = t.position, p =>
		{
			float k = 1f - p;
			t.position = p >= 1f ? from : from + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x) * k,
				UnityEngine.Random.Range(-amount.y, amount.y) * k, UnityEngine.Random.Range(-amount.z, amount.z) * k);
		}) { eased_ = false });
	}

	/// <summary>Stops every tween on the object where it is; no callback runs.</summary>
	public static void Stop(GameObject target)
	{
		running_.RemoveAll(t => ReferenceEquals(t.go_, target));
	}

	// ---- running tweens ----

	static readonly List<Tw> running_ = new List<Tw>();

	static iTween()
	{
		World.OnFrame(Step);
		World.OnReset(() => running_.Clear());
	}

	/// <summary>A new tween replaces one of the same kind already on the object.</summary>
	static void Add(Tw tw)
	{
		running_.RemoveAll(t => ReferenceEquals(t.go_, tw.go_) && t.kind_ == tw.kind_);
		running_.Add(tw);
		if (tw.delay_ <= 0) tw.Begin();
	}

	static void Step()
	{
		float dt = Time.deltaTime;
		foreach (var tw in running_.ToArray())
		{
			if (!running_.Contains(tw)) continue;
			if (tw.go_ == null) { running_.Remove(tw); continue; }
			if (!tw.go_.activeInHierarchy || tw.born_ == Time.frameCount) continue;
			if (!tw.started_)
			{
				tw.delay_ -= dt;
				if (tw.delay_ <= 0) tw.Begin();
				continue;
			}
			tw.elapsed_ += dt;
			if (tw.loop_ == LoopType.none)
			{
				float u = tw.time_ <= 0 ? 1f : Mathf.Clamp01(tw.elapsed_ / tw.time_);
				tw.Apply(u, false);
				if (u < 1f) continue;
				running_.Remove(tw);
				if (tw.oncomplete_ != null) tw.oncomplete_();
			}
			else
			{
				float cycles = tw.time_ <= 0 ? 0f : tw.elapsed_ / tw.time_;
				int n = Mathf.FloorToInt(cycles);
				tw.Apply(cycles - n, tw.loop_ == LoopType.pingPong && n % 2 == 1);
			}
		}
	}

	class Tw
	{
		internal readonly GameObject go_;
		internal readonly string kind_;
		internal readonly float time_;
		internal float delay_, elapsed_;
		internal readonly EaseType ease_;
		internal readonly LoopType loop_;
		internal readonly Action onstart_, oncomplete_;
		internal readonly int born_ = Time.frameCount;
		internal bool started_, eased_ = true;
		readonly Action begin_;
		readonly Action<float> apply_;

		internal Tw(GameObject go, string kind, Args a, Action begin, Action<float> apply)
		{
			go_ = go; kind_ = kind; begin_ = begin; apply_ = apply;
			time_ = a.Float("time", 1f);
			delay_ = a.Float("delay", 0f);
			ease_ = a.Enum("easetype", EaseType.easeOutExpo);
			loop_ = a.Enum("looptype", LoopType.none);
			onstart_ = a.Get("onstart") as Action;
			oncomplete_ = a.Get("oncomplete") as Action;
		}

		internal void Begin()
		{
			started_ = true;
			if (begin_ != null) begin_();
			if (onstart_ != null) onstart_();
		}

		/// <summary>u is the time through the current loop (0..1); going back plays the curve from the far end.</summary>
		internal void Apply(float u, bool back)
		{
			float p = eased_ ? Ease(ease_, u) : u;
			apply_(back ? 1f - p : p);
		}
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	/// <summary>The hash read with lower-cased names; numbers may be int or float, enums may be their names.</summary>
	class Args
	{
		readonly Dictionary<string, object> values_ = new Dictionary<string, object>();
		internal Args(Hashtable h) { foreach (DictionaryEntry e in h) values_[e.Key.ToString().ToLowerInvariant()] = e.Value; }
		internal object Get(string key) { return values_.TryGetValue(key, out var v) ? v : null; }
		internal float Float(string key, float def) { var v = Get(key); return v == null ? def : Convert.ToSingle(v); }
		internal T Enum<T>(string key, T def) where T : struct
		{
			var v = Get(key);
			if (v is T t) return t;
			return v is string s ? (T)System.Enum.Parse(typeof(T), s, true) : def;
		}
		/// <summary>The Vector3 under key, else each of "x", "y", "z" given over def.</summary>
		internal Vector3 Axes(string key, Vector3 def)
		{
			if (Get(key) is Vector3 v) return v;
			return new Vector3(Float("x", def.x), Float("y", def.y), Float("z", def.z));
		}
	}
}
