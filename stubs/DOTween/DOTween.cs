// Stand-in for DOTween (DG.Tweening): the shortcuts and settings this game calls (DOColor on UI images,
// DOLocalMoveX, DOKill, SetLoops, SetEase), as real tweens stepped by the engine's frames in unscaled time: the game fades
// its save screen while the time scale is 0 and waits for that fade in real time, so its tweens ignore the time scale.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>Easing curves. OutQuad is the default, as for a tween nobody sets an ease on.</summary>
	public enum Ease { Linear, OutQuad }

	/// <summary>Restart plays each loop from the start; Yoyo plays every other loop backwards.</summary>
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal object target_;
		internal float duration_, elapsed_;
		internal int loops_ = 1;
		internal LoopType loop_type_ = LoopType.Restart;
		internal Ease ease_ = Ease.OutQuad;
		internal bool killed_;

		internal abstract void Apply(float t);

		/// <summary>Advances by dt seconds; returns true when the tween has played all its loops.</summary>
		internal bool Advance(float dt)
		{
			elapsed_ += dt;
			if (loops_ >= 0 && (duration_ <= 0 || elapsed_ >= duration_ * loops_))
			{
				Apply(EndPosition());
				return true;
			}
			float cycles = duration_ <= 0 ? 0 : elapsed_ / duration_;
			int n = (int)Math.Floor(cycles);
			float u = cycles - n;
			Apply(loop_type_ == LoopType.Yoyo && n % 2 == 1 ? Eased(1 - u) : Eased(u));
			return false;
		}

		/// <summary>Where the last loop ends: at the start after an even number of yoyo loops, else at the end.</summary>
		internal float EndPosition() { return loop_type_ == LoopType.Yoyo && loops_ > 0 && loops_ % 2 == 0 ? 0f : 1f; }

		float Eased(float t)
		{
			switch (ease_)
			{
				case Ease.Linear: return t;
				default: return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public class Tweener : Tween
	{
		readonly Action<float> apply_;
		internal Tweener(object target, float duration, Action<float> apply)
		{
			target_ = target;
			duration_ = duration;
			apply_ = apply;
		}
		internal override void Apply(float t) { apply_(t); }
	}

	/// <summary>The running tweens, stepped once a frame after the scripts' updates.</summary>
	internal static class Tweens
	{
		static readonly List<Tween> running_ = new List<Tween>();

		static Tweens()
		{
			World.OnFrame(Step);
			World.OnReset(() => running_.Clear());
		}

		internal static T Add<T>(T t) where T : Tween { running_.Add(t); return t; }

		static void Step()
		{
			float dt = Time.unscaledDeltaTime;
			foreach (var t in running_.ToArray())
			{
				if (t.killed_) continue;
				// A tween whose target was destroyed is dropped, as DOTween's safe mode does.
				if (t.target_ is UnityEngine.Object o && o == null) { Kill(t); continue; }
				if (t.Advance(dt)) Kill(t);
			}
		}

		static void Kill(Tween t) { t.killed_ = true; running_.Remove(t); }

		internal static int KillTarget(object target, bool complete)
		{
			int n = 0;
			foreach (var t in running_.ToArray())
			{
				if (!ReferenceEquals(t.target_, target) || t.killed_) continue;
				if (complete) t.Apply(t.EndPosition());
				Kill(t);
				n++;
			}
			return n;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Moves the transform's local x to endValue over duration seconds.</summary>
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			float from = target.localPosition.x;
			return Tweens.Add(new Tweener(target, duration, t =>
			{
				var p = target.localPosition;
				p.x = from + (endValue - from) * t;
				target.localPosition = p;
			}));
		}

		/// <summary>Kills the tweens on this target; with complete, they first jump to their end values.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return Tweens.KillTarget(target, complete);
		}
	}

	public static class ShortcutExtensions46
	{
		/// <summary>Fades the image's colour to endValue over duration seconds.</summary>
		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			Color from = target.color;
			return Tweens.Add(new Tweener(target, duration, t => target.color = Color.Lerp(from, endValue, t)));
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>Plays the tween loops times (-1: forever).</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops_ = loops == 0 ? 1 : loops;
			t.loop_type_ = loopType;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease_ = ease;
			return t;
		}
	}
}
