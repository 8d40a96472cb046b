// Stand-in for DOTween: DOMove tweens advanced each frame in game time by one hidden runner component.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only five of DOTween's ease types exist in this stub; Unset eases as OutQuad, which is also
	/// DOTween's default ease.
	/// </summary>
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

	public abstract class Tween
	{
		internal float duration, elapsed, createdAt;
		internal bool playing = true, killed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete, onKill;
		internal System.Action<float> apply;
		internal Object target;

		internal void advance(float dt)
		{
			if (target == null) {
				kill(false);
				return;
			}
			elapsed = Mathf.Min(elapsed + dt, duration);
			float t = duration > 0 ? elapsed / duration : 1;
			apply(ease == Ease.InQuad ? t * t : ease == Ease.OutQuad || ease == Ease.Unset ? t * (2 - t)
				: ease == Ease.InOutQuad ? (t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t) : t);
			if (elapsed >= duration)
				kill(true);
		}

		internal void kill(bool complete)
		{
			if (killed)
				return;
			if (complete) {
				apply(1);
				if (onComplete != null)
					onComplete();
			}
			if (killed)
				return;
			killed = true;
			if (onKill != null)
				onKill();
		}
	}

	public class Tweener : Tween { }

	// The hidden component that advances every tween once a frame.
	public class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent runner;
		static readonly List<Tween> tweens = new List<Tween>();

		static DOTweenComponent()
		{
			Engine.onReset.Add(() => {
				tweens.Clear();
				runner = null;
			});
		}

		internal static void add(Tween t)
		{
			if (runner == null) {
				runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
				DontDestroyOnLoad(runner.gameObject);
			}
			t.createdAt = Time.time;
			tweens.Add(t);
		}

		void Update()
		{
			// Tweens here advance only by Time.deltaTime. DOTween's unscaled, fixed and manual
			// update types and its own time scale have no counterpart.
			foreach (Tween t in tweens.ToArray())
				if (!t.killed && t.playing && t.createdAt != Time.time)
					t.advance(Time.deltaTime);
			tweens.RemoveAll(t => t.killed);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Tweener t = new Tweener { duration = duration, target = target };
			bool begun = false;
			Vector3 from = Vector3.zero;
			t.apply = k => {
				if (!begun) {
					from = target.position;
					begun = true;
				}
				Vector3 p = from + (endValue - from) * k;
				target.position = snapping ? new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)) : p;
			};
			DOTweenComponent.add(t);
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false) { t.kill(complete); }

		public static bool IsPlaying(this Tween t) => t.playing && !t.killed;

		public static T Pause<T>(this T t) where T : Tween
		{
			t.playing = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.playing = true;
			return t;
		}
	}
}
