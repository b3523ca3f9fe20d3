// Stand-in for Unity's UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement: the
// members that the game and the example call, holding their values and raising their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color = Color.black;
		public TextAnchor alignment;
	}

	public class Image : Component {
		public Sprite sprite;
	}

	public class Button : Component {
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Component {
		public bool isOn;
	}

	public class InputField : Component {
		public Text textComponent;
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		[SerializeField]
		string _text = "";

		/// <summary>
		/// Setting it shows the text in textComponent and raises onValueChanged.
		/// </summary>
		public string text {
			get => _text;
			set {
				_text = value;
				if (textComponent) {
					textComponent.text = value;
				}
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.Events {
	public abstract class UnityEventBase {
		protected List<Delegate> calls = new List<Delegate>();

		/// <summary>
		/// A copy whose listeners on an object in the map are aimed at that object's clone.
		/// </summary>
		internal UnityEventBase Clone(IDictionary<object, object> map) {
			var copy = (UnityEventBase)MemberwiseClone();
			copy.calls = calls.ConvertAll(call => call.Target != null && map.TryGetValue(call.Target, out object target) ? Delegate.CreateDelegate(call.GetType(), target, call.Method) : call);
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(Action call) => calls.Add(call);

		public void Invoke() {
			foreach (Action call in calls.ToArray()) {
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(Action<T0> call) => calls.Add(call);

		public void Invoke(T0 arg0) {
			foreach (Action<T0> call in calls.ToArray()) {
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>
		/// On the next frame, destroys every object not kept with DontDestroyOnLoad and runs the
		/// builder that the host registered under the name.
		/// </summary>
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}
