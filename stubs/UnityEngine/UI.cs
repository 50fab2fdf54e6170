// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, Canvas): widgets keep their state; the host's click
// and slide commands invoke the calls wired in the scene file.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>A call wired in the scene file (not Unity API). Its target is a serialized reference, so the copy an
	/// Instantiate makes calls into the clone when the target lies inside the cloned tree, as in Unity.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		internal void Invoke(object arg)
		{
			if (target == null) return;
			for (var ty = target.GetType(); ty != null; ty = ty.BaseType)
			{
				var m = Array.Find(ty.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly), x => x.Name == method);
				if (m != null) { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); return; }
			}
		}
	}
	public abstract class UnityEventBase
	{
		internal readonly List<PersistentCall> persistent_ = new List<PersistentCall>();
		internal void AddPersistent(PersistentCall call) { persistent_.Add(call); }
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { foreach (var p in persistent_.ToArray()) p.Invoke(null); }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg) { foreach (var p in persistent_.ToArray()) p.Invoke(arg); }
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { public Camera worldCamera; }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class Text : Graphic
	{
		[SerializeField] string text_ = "";
		public string text { get { return text_; } set { text_ = value; } }
	}
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A click as the event system would deliver it (not Unity API): only when interactable and active.</summary>
		public bool Click()
		{
			if (!interactable || !isActiveAndEnabled) return false;
			onClick.Invoke();
			return true;
		}
	}
	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float value_;
		public float value
		{
			get { return value_; }
			set
			{
				var v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == value_) return;
				value_ = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
