// Stand-in for Unity's UI (UnityEngine.UI: Image, Button, Slider, InputField), its pointer events (UnityEngine.EventSystems) and a button's click and an input field's end-of-edit listeners (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// The listeners a button calls when clicked, in the order they were added.
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}

	public delegate void UnityAction<T0>(T0 arg0);

	// The same with one argument (an input field's text when its edit ends).
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
		Image targetImage;

		// The Image on the button's own object unless another was set.
		public Image image
		{
			get { return targetImage != null ? targetImage : GetComponent<Image>(); }
			set { targetImage = value; }
		}
	}

	public class Slider : Behaviour
	{
		float current;
		public RectTransform handleRect;

		// Kept within the default range 0..1; the handle moves with it.
		public float value
		{
			get { return current; }
			set
			{
				// Always 0..1 here; Unity's Slider clamps to its minValue and maxValue, which only
				// default to 0 and 1.
				current = Mathf.Clamp(value, 0f, 1f);
				if (handleRect != null) handleRect.anchoredPosition = new Vector2(current * ((RectTransform)transform).sizeDelta.x, handleRect.anchoredPosition.y);	// along the bar's length
			}
		}
	}

	public class InputField : Behaviour
	{
		public string text = string.Empty;
		public Events.UnityEvent<string> onEndEdit = new Events.UnityEvent<string>();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}
