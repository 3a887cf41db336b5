// Engine stand-in: the UI classes (texts, images, buttons, toggles, sliders, input fields) and UI events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners are copied with the object that holds them when it is instantiated,
	/// pointed at the copies, as the editor's persistent listeners are.</summary>
	public abstract class UnityEventBase
	{
		/// <summary>A call the editor stores: a method of a component by name, with its argument.</summary>
		protected class PersistentCall { public Object target; public string method; public object arg; }

		protected readonly List<object> listeners = new List<object>();
		public void RemoveAllListeners() { listeners.Clear(); }
		public int GetPersistentEventCount() { return listeners.Count; }
		/// <summary>Wires target's method (with arg) as the editor does: a component's, or a game object's own (SetActive).</summary>
		public void AddPersistentListener(Object target, string method, object arg = null) { listeners.Add(new PersistentCall { target = target, method = method, arg = arg }); }
		protected void InvokePersistent(object l)
		{
			var p = (PersistentCall)l;
			if (!p.target) return;
			if (p.target is MonoBehaviour mb) Engine.Call(mb, p.method, p.arg);
			else p.target.GetType().GetMethod(p.method).Invoke(p.target, new[] { p.arg });
		}
		internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (var l in listeners)
			{
				if (l is PersistentCall p)
					copy.listeners.Add(new PersistentCall { target = map.TryGetValue(p.target, out Object t) ? t : p.target, method = p.method, arg = p.arg });
				else if (l is Delegate d && d.Target is Object o && map.TryGetValue(o, out Object n))
					copy.listeners.Add(Delegate.CreateDelegate(d.GetType(), n, d.Method));
				else
					copy.listeners.Add(l);
			}
			return copy;
		}
	}
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveListener(UnityAction a) { listeners.Remove(a); }
		public void Invoke() { foreach (var l in listeners.ToList()) if (l is UnityAction a) a(); else InvokePersistent(l); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { listeners.Remove(a); }
		public void Invoke(T0 v) { foreach (var l in listeners.ToList()) if (l is UnityAction<T0> a) a(v); else InvokePersistent(l); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { public GameObject selectedObject { get { return EventSystem.current.currentSelectedGameObject; } } }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position, delta, pressPosition;
		public GameObject pointerPress, pointerEnter;
		public int pointerId, clickCount;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }

	/// <summary>The editor's event trigger: calls wired to a pointer entering and leaving the object.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public UnityEngine.Events.UnityEvent pointerEnter = new UnityEngine.Events.UnityEvent(), pointerExit = new UnityEngine.Events.UnityEvent();
		public void OnPointerEnter(PointerEventData e) { pointerEnter.Invoke(); }
		public void OnPointerExit(PointerEventData e) { pointerExit.Invoke(); }
	}

	/// <summary>Holds the selected object; the host selects a button before it clicks it.</summary>
	public class EventSystem
	{
		static readonly EventSystem instance = new EventSystem();
		GameObject selected;
		public static EventSystem current { get { return instance; } }
		public GameObject currentSelectedGameObject { get { return selected; } }
		public void SetSelectedGameObject(GameObject g) { selected = g; }
		/// <summary>
		/// Always false because no raycast is made, so no pointer is ever over the UI here, unlike
		/// Unity.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int id) { return false; }
	}
}

namespace UnityEngine.UI
{
	public enum FontStyle { Normal, Bold }

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		/// <summary>
		/// The alpha is set at once and written into color, unlike Unity, which fades over the
		/// duration without changing color.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void SetAllDirty() { }
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public bool resizeTextForBestFit;
		// Plain estimates of the laid-out size (no font is rendered): half an em a character, 1.2 em a line.
		public float preferredWidth { get { return (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
		public float preferredHeight { get { return (text ?? "").Split('\n').Length * fontSize * 1.2f; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public float fillAmount = 1;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect; }

	public class Mask : Behaviour
	{
		public bool showMaskGraphic = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite, selectedSprite;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
	}

	public class Selectable : Behaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		public ColorBlock colors;
		public Graphic targetGraphic;
		public Image image
		{
			// With no Image on the object, one is added, unlike Unity, which returns null.
			get { return targetGraphic as Image ?? GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
			set { targetGraphic = value; }
		}
		public bool IsInteractable() { return interactable && enabled; }
		public void Select() { EventSystems.EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		public Graphic graphic;
		bool on;
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				// In a group, the toggle turned on turns the others off.
				if (value && group != null)
					foreach (var other in transform.root.GetComponentsInChildren<Toggle>(true))
						if (other != this && other.group == group) other.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0, maxValue = 1;
		public bool wholeNumbers;
		float v;
		public float value
		{
			get { return v; }
			set
			{
				float n = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) n = Mathf.Round(n);
				if (n == v) return;
				v = n;
				onValueChanged.Invoke(n);
			}
		}
		public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + value * (maxValue - minValue); } }
		public RectTransform handleRect, fillRect;
	}

	public class Scrollbar : Selectable { public float value, size; }

	/// <summary>A finger's drag moves the content (a child of the view); at the end of the frame the content is
	/// kept within the view's edges, and a move raises onValueChanged.</summary>
	public class ScrollRect : MonoBehaviour, EventSystems.IDragHandler
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public RectTransform content, viewport;
		public bool horizontal, vertical = true;
		public Vector2 normalizedPosition, velocity;
		public float verticalNormalizedPosition, horizontalNormalizedPosition;
		Vector3 last;
		public void StopMovement() { velocity = Vector2.zero; }
		public void OnDrag(EventSystems.PointerEventData e)
		{
			content.localPosition += new Vector3(horizontal ? e.delta.x : 0, vertical ? e.delta.y : 0, 0);
		}
		void LateUpdate()
		{
			if (content == null) return;
			Rect view = (viewport ?? (RectTransform)transform).rect, c = content.rect;
			Vector3 p = content.localPosition;
			// On each axis that scrolls, content larger than the view covers it; smaller, it stays at the top left.
			if (horizontal) p.x = Mathf.Min(Mathf.Max(p.x, view.xMax - c.xMax), view.xMin - c.xMin);
			if (vertical) p.y = Mathf.Max(Mathf.Min(p.y, view.yMin - c.yMin), view.yMax - c.yMax);
			content.localPosition = p;
			if (p == last) return;
			last = p;
			// The scroll never sets normalizedPosition, so listeners get its last assigned value,
			// unlike Unity, which derives it from the content's position.
			onValueChanged.Invoke(normalizedPosition);
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public int characterLimit;
		public Text textComponent, placeholder;
		string t = "";
		public string text
		{
			get { return t; }
			set { string n = value ?? ""; if (n == t) return; t = n; onValueChanged.Invoke(n); }
		}
		public bool isFocused { get { return false; } }
		public void ActivateInputField() { }
		public void DeactivateInputField() { }
	}

	public class CanvasScaler : Behaviour { }
	public class GridLayoutGroup : Behaviour { public Vector2 cellSize, spacing; }
	public class VerticalLayoutGroup : Behaviour { }
	public class HorizontalLayoutGroup : Behaviour { }
	public class ContentSizeFitter : Behaviour { }
	public class LayoutElement : Behaviour { public float preferredWidth, preferredHeight, minWidth, minHeight; }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Canvas : Behaviour { public int sortingOrder; public float scaleFactor = 1; }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }
}
