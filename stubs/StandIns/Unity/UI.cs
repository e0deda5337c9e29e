// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the
// UI Extensions' HorizontalScrollSnap: data holders the host reads and presses.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }

		/// <summary>For a copied object: the listeners call the copies of the objects they called.</summary>
		internal UnityEvent Remap(Dictionary<Object, Object> map)
		{
			UnityEvent copy = (UnityEvent)System.Activator.CreateInstance(GetType());
			foreach (UnityAction call in listeners)
			{
				object target = call.Target;
				if (target is Object o) target = map.TryGetValue(o, out Object mapped) ? mapped : o;
				else if (target != null)
				{
					// a closure: a copy whose captured objects are mapped
					target = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
					foreach (FieldInfo f in target.GetType().GetFields())
						if (f.GetValue(target) is Object captured && map.TryGetValue(captured, out Object mappedCapture)) f.SetValue(target, mappedCapture);
				}
				copy.listeners.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
			}
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// GoToScreen sets the page at once and takes any index; the UI Extensions control moves there
	/// over frames and ignores one out of range.
	/// </summary>
	public class HorizontalScrollSnap : MonoBehaviour
	{
		private int screen;
		public int CurrentScreen() { return screen; }
		/// <summary>The swipe: shows the given page.</summary>
		public void GoToScreen(int index) { screen = index; }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
