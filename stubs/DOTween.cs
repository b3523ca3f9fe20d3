// Replaces DOTween (DG.Tweening), which no registry serves: sequences of intervals and callbacks,
// and a float tween, moved by the engine's frames. Only the members that the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public abstract class Tween {
		internal bool killed;

		/// <summary>
		/// Moves the tween on by the given seconds; true once it has ended.
		/// </summary>
		internal abstract bool Advance(float seconds);
	}

	public class Tweener : Tween {
		readonly float _from, _to, _duration;
		readonly Action<float> _onUpdate;
		float _elapsed;

		internal Tweener(float from, float to, float duration, Action<float> onUpdate) {
			_from = from;
			_to = to;
			_duration = duration;
			_onUpdate = onUpdate;
		}

		internal override bool Advance(float seconds) {
			_elapsed = Math.Min(_elapsed + seconds, _duration);
			bool ended = _elapsed >= _duration - 1e-4f;
			_onUpdate(ended ? _to : _from + (_to - _from) * _elapsed / _duration);
			return ended;
		}
	}

	public class Sequence : Tween {
		readonly List<(float at, Action callback)> _callbacks = new List<(float, Action)>();
		float _length, _elapsed;
		int _next;

		public Sequence AppendInterval(float interval) {
			_length += interval;
			return this;
		}

		public Sequence AppendCallback(Action callback) {
			_callbacks.Add((_length, callback));
			return this;
		}

		internal override bool Advance(float seconds) {
			_elapsed += seconds;
			while (!killed && _next < _callbacks.Count && _callbacks[_next].at <= _elapsed + 1e-4f) {
				_callbacks[_next++].callback();
			}
			return _next == _callbacks.Count && _length <= _elapsed + 1e-4f;
		}
	}

	public static class DOTween {
		public static Sequence Sequence() => TweenRunner.Add(new Sequence());
	}

	public static class DOVirtual {
		/// <summary>
		/// Calls onVirtualUpdate every frame with a value going from from to to over duration seconds.
		/// </summary>
		public static Tweener Float(float from, float to, float duration, Action<float> onVirtualUpdate) => TweenRunner.Add(new Tweener(from, to, duration, onVirtualUpdate));
	}

	public static class TweenExtensions {
		/// <summary>
		/// Stops the tween where it stands, or first runs it to its end when complete; nothing on null.
		/// </summary>
		public static void Kill(this Tween tween, bool complete = false) {
			if (tween == null || tween.killed) {
				return;
			}
			if (complete) {
				tween.Advance(float.MaxValue);
			}
			tween.killed = true;
		}
	}

	/// <summary>
	/// Moves the live tweens by Time.deltaTime each frame; made with the first tween, kept across scenes.
	/// </summary>
	class TweenRunner : MonoBehaviour {
		static TweenRunner _instance;
		readonly List<Tween> _tweens = new List<Tween>();

		internal static T Add<T>(T tween) where T : Tween {
			if (!_instance) {
				var gameObject = new GameObject("DOTween");
				_instance = gameObject.AddComponent<TweenRunner>();
				DontDestroyOnLoad(gameObject);
			}
			_instance._tweens.Add(tween);
			return tween;
		}

		void Update() {
			foreach (Tween tween in _tweens.ToArray()) {
				if (tween.killed || tween.Advance(Time.deltaTime)) {
					_tweens.Remove(tween);
				}
			}
		}
	}
}
