// Stands in for Unity: Input, Event, GUI and Physics. What they report is fed by the host through Scene
// (mouse, pointed collider, current event, pressed GUI button); GUI draws nothing but records its buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Ignore = 11,
		Used = 12,
		mouseUp = 1,
		keyDown = 4,
		keyUp = 5
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Quote = 39,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293
	}

	public class Event
	{
		private EventType m_Type = EventType.Repaint;
		private KeyCode m_KeyCode;
		private bool m_bShift;
		private bool m_bAlt;
		private bool m_bFunctionKey;
		private bool m_bNumeric;
		private int m_iButton;
		private Vector2 m_vMousePosition;

		/// <summary>The event of this frame, as fed by the host (a Repaint event when there is none).</summary>
		public static Event current
		{
			get { return Scene.s_CurrentEvent; }
		}

		public EventType type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public KeyCode keyCode
		{
			get { return m_KeyCode; }
			set { m_KeyCode = value; }
		}

		public bool shift
		{
			get { return m_bShift; }
			set { m_bShift = value; }
		}

		public bool alt
		{
			get { return m_bAlt; }
			set { m_bAlt = value; }
		}

		public bool functionKey
		{
			get { return m_bFunctionKey; }
			set { m_bFunctionKey = value; }
		}

		public bool numeric
		{
			get { return m_bNumeric; }
			set { m_bNumeric = value; }
		}

		public int button
		{
			get { return m_iButton; }
			set { m_iButton = value; }
		}

		public Vector2 mousePosition
		{
			get { return m_vMousePosition; }
			set { m_vMousePosition = value; }
		}
	}

	public static class Input
	{
		public static bool GetMouseButton(int button)
		{
			return button == 0 && Scene.s_bMouseDown;
		}

		public static Vector3 mousePosition
		{
			get { return Scene.s_vMousePosition; }
		}

		public static void ResetInputAxes()
		{
		}
	}

	public static class Physics
	{
		/// <summary>Hits the collider the host points at, when it is still there and its object is active.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Collider pointed = Scene.PointedCollider;
			if (pointed == null || !pointed.gameObject.active)
			{
				return false;
			}
			hitInfo.m_Collider = pointed;
			hitInfo.m_vPoint = pointed.transform.position;
			return true;
		}
	}

	public class GUIStyle
	{
	}

	public class GUIContent
	{
		private string m_strTooltip = "";

		public GUIContent()
		{
		}

		public string tooltip
		{
			get { return m_strTooltip; }
			set { m_strTooltip = value; }
		}
	}

	/// <summary>Draws nothing: records the buttons of this OnGUI; a button is true when the host pressed it.</summary>
	public static class GUI
	{
		private static string s_strTooltip = "";

		public static string tooltip
		{
			get { return s_strTooltip; }
			set { s_strTooltip = value; }
		}

		public static bool Button(Rect position, string text)
		{
			return Scene.GuiButton(text);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Scene.GuiButton(text);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return Scene.GuiButton(content.tooltip);
		}
	}
}
