// Stands in for DOTween: DOTween.To on an int and Transform.DOMove, moving linearly over the
// duration as the engine's frames pass, with OnUpdate after each step and OnComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		static readonly List<Tweener> running = new List<Tweener>();
		readonly float duration;
		readonly Action<float> apply;
		float elapsed;
		Action onUpdate, onComplete;

		internal Tweener(float duration, Action<float> apply)
		{
			this.duration = duration;
			this.apply = apply;
			running.Add(this);
		}
		public Tweener OnUpdate(Action action) { onUpdate = action; return this; }
		public Tweener OnComplete(Action action) { onComplete = action; return this; }

		/// <summary>The engine calls this once a frame.</summary>
		internal static void StepAll()
		{
			foreach (var tween in running.ToArray())
			{
				tween.elapsed += Time.deltaTime;
				float progress = Math.Min(1, tween.elapsed / tween.duration);
				tween.apply(progress);
				tween.onUpdate?.Invoke();
				if (progress < 1)
					continue;
				running.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}

	public static class DOTween
	{
		public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
		{
			int start = getter();
			return new Tweener(duration, progress => setter(start + (int)MathF.Round((endValue - start) * progress)));
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			var start = target.position;
			return new Tweener(duration, progress => target.position = start + (endValue - start) * progress);
		}
	}
}
