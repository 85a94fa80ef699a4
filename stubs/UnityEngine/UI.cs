// Stand-in for Unity's UI (UnityEngine.UI, not Unity): what a widget shows, nothing drawn.
using System;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Slider : Behaviour
	{
		float current;
		public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
	}

	/// <summary>Setting isOn to a new value calls onValueChanged, as a toggle wired in a scene does.</summary>
	public class Toggle : Behaviour
	{
		public Action<bool> onValueChanged;
		bool on = true;
		public bool isOn
		{
			get { return on; }
			set
			{
				if (value == on) return;
				on = value;
				if (onValueChanged != null) onValueChanged(value);
			}
		}
	}
}
