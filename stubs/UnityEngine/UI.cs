// Plain stand-in for the Unity engine (not Unity's code): UnityEvents, the event system and the
// UI components the scripts use. Nothing is drawn; the host is told of text changes and of the
// buttons' highlight and click.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public enum UnityEventCallState { Off = 0, RuntimeOnly = 2 }

	// Persistent listeners are the ones the editor would have saved with the scene: a target, a
	// method name and a state that can silence them.
	public abstract class UnityEventBase {
		internal class Persistent {
			public Object target;
			public string methodName;
			public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
			public Delegate call;
		}
		internal List<Persistent> persistent = new List<Persistent>();
		internal List<Delegate> listeners = new List<Delegate>();

		public int GetPersistentEventCount() { return persistent.Count; }
		public string GetPersistentMethodName(int index) { return persistent[index].methodName; }
		public Object GetPersistentTarget(int index) { return persistent[index].target; }
		public void SetPersistentListenerState(int index, UnityEventCallState state) { persistent[index].state = state; }

		protected void InvokeAll(object[] args) {
			foreach (Persistent p in persistent.ToArray()) {
				if (p.state != UnityEventCallState.Off) p.call.DynamicInvoke(args);
			}
			foreach (Delegate d in listeners.ToArray()) d.DynamicInvoke(args);
		}
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddPersistentListener(Object target, string methodName, UnityAction<T0> call) {
			persistent.Add(new Persistent { target = target, methodName = methodName, call = call });
		}
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems {
	using UnityEngine.Events;

	public interface IEventSystemHandler {}
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}
	}

	public class EventSystem : MonoBehaviour {
		public static EventSystem current;
	}

	// Touches reach UI objects only while the scene's module is active.
	public class TouchInputModule : MonoBehaviour {
		internal bool active = true;
		public void ActivateModule() { active = true; }
		public void DeactivateModule() { active = false; }
	}

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			bool handled = false;
			foreach (T handler in target.GetComponents<T>()) {
				Behaviour b = handler as Behaviour;
				// Only the enabled flag is checked here; Unity also skips handlers whose object is
				// inactive.
				if (b != null && !b.enabled) continue;
				functor(handler, eventData);
				handled = true;
			}
			return handled;
		}
	}

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
		public class TriggerEvent : UnityEvent<BaseEventData> {}

		public class Entry {
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> delegates = new List<Entry>();

		void Run(EventTriggerType id, BaseEventData data) {
			foreach (Entry e in delegates.ToArray()) {
				if (e.eventID == id) e.callback.Invoke(data);
			}
		}

		public void OnPointerEnter(PointerEventData eventData) { Run(EventTriggerType.PointerEnter, eventData); }
		public void OnPointerExit(PointerEventData eventData) { Run(EventTriggerType.PointerExit, eventData); }
		public void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
		public void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
		public void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic {
		string value = "";

		public string text {
			get { return value; }
			set {
				// A null value is stored as null here, while Unity's Text keeps an empty string in
				// its place.
				if (this.value == value) return;
				this.value = value;
				if (Host.TextChanged != null) Host.TextChanged(this);
			}
		}
	}

	// Missing art: every image starts with a blank sprite.
	public class Image : Graphic {
		/// <summary>
		/// Unity's Image starts with no sprite; each image here gets its own blank 64 by 64 sprite.
		/// </summary>
		public Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		public Sprite overrideSprite;
	}

	public class ScrollRect : MonoBehaviour {
		public float verticalNormalizedPosition = 1f;
	}

	// Shows its state through its Animator's triggers and runs onClick when clicked.
	public class Button : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
		public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		void Show(string state) {
			Animator animator = GetComponent<Animator>();
			if (animator) animator.SetTrigger(state);
			if (Host.ButtonEvent != null) Host.ButtonEvent(this, state);
		}

		public void OnPointerEnter(PointerEventData eventData) { Show("Highlighted"); }
		public void OnPointerExit(PointerEventData eventData) { Show("Normal"); }
		public void OnPointerDown(PointerEventData eventData) { Show("Pressed"); }
		public void OnPointerUp(PointerEventData eventData) { Show("Normal"); }

		/// <summary>
		/// Every click runs onClick here; Unity's Button ignores clicks unless it is active and
		/// interactable, and answers only the left mouse button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (Host.ButtonEvent != null) Host.ButtonEvent(this, "Click");
			onClick.Invoke();
		}
	}
}
