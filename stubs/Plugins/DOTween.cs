// Stand-in for the DOTween tweening plug-in (DG.Tweening), written from the game's calls: tweens
// advance each frame from an updater component it creates; a finished tween sets its end value,
// then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only Linear and OutQuad exist here, while the real DOTween Ease enum has many more curves.
	/// OutQuad is the default in both and is computed here as p·(2−p).
	/// </summary>
	public enum Ease { Linear, OutQuad }
	public delegate void TweenCallback();

	public class Tweener
	{
		internal object target;
		internal Action<float> apply;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal bool paused, killed;
		internal TweenCallback onComplete;

		public Tweener SetEase(Ease e) { ease = e; return this; }
		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
	}

	public static class DOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static GameObject updater;

		public static void Init()
		{
			if (updater) return;
			tweens.Clear();
			updater = new GameObject("[DOTween]");
			updater.AddComponent<TweenUpdater>();
		}

		public static void PauseAll() { foreach (Tweener t in tweens) t.paused = true; }
		public static void PlayAll() { foreach (Tweener t in tweens) t.paused = false; }

		internal static Tweener Add(object target, float duration, Action<float> apply)
		{
			Init();
			var t = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(t);
			return t;
		}

		internal static int Kill(object target)
		{
			List<Tweener> found = tweens.Where(t => t.target == target).ToList();
			foreach (Tweener t in found) t.killed = true;
			tweens.RemoveAll(t => t.killed);
			return found.Count;
		}

		internal static void Step(float dt)
		{
			foreach (Tweener t in tweens.ToList())
			{
				if (t.killed || t.paused) continue;
				t.elapsed += dt;
				float p = t.duration <= 0 ? 1 : Math.Min(1f, t.elapsed / t.duration);
				t.apply(t.ease == Ease.Linear ? p : p * (2 - p));
				if (p < 1) continue;
				t.killed = true;
				tweens.Remove(t);
				t.onComplete?.Invoke();
			}
		}
	}

	public class TweenUpdater : MonoBehaviour
	{
		void Update() => DOTween.Step(Time.deltaTime);
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration)
		{
			float start = t.localPosition.z;
			return DOTween.Add(t, duration, p => { Vector3 v = t.localPosition; v.z = start + (endValue - start) * p; t.localPosition = v; });
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
		{
			Vector3 start = t.localEulerAngles;
			for (int i = 0; i < 3; i++)
			{
				float d = (endValue[i] - start[i]) % 360f;
				if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
				endValue[i] = start[i] + d;
			}
			return DOTween.Add(t, duration, p => t.localEulerAngles = Vector3.LerpUnclamped(start, endValue, p));
		}

		public static Tweener DOFade(this AudioSource a, float endValue, float duration)
		{
			float start = a.volume;
			return DOTween.Add(a, duration, p => a.volume = start + (endValue - start) * p);
		}

		public static int DOKill(this Component target) => DOTween.Kill(target);
	}
}
