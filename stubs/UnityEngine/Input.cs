// Engine stand-in: headless replacement for Unity's Input, Touch, KeyCode and TouchScreenKeyboard (see README)
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		internal Vector2 vPosition;
		public Vector2 position { get { return vPosition; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public sealed class Input
	{
		internal static HashSet<KeyCode> theHeld = new HashSet<KeyCode>(), theNow = new HashSet<KeyCode>(), thePrev = new HashSet<KeyCode>();
		internal static bool bTouching, bWasTouching;
		internal static Touch theTouch;

		public static bool GetKey(KeyCode key) { return theNow.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !theNow.Contains(key) && thePrev.Contains(key); }

		/// <summary>
		/// Only button 0 ever reports, driven by simulated taps, so buttons 1 and 2 always give
		/// false, unlike Unity's real mouse.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && bTouching && !bWasTouching; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !bTouching && bWasTouching; }

		public static int touchCount { get { return bTouching || bWasTouching ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and every call returns the one simulated touch.
		/// </summary>
		public static Touch GetTouch(int index) { return theTouch; }

		internal static void NextFrame(bool bTouch)
		{
			thePrev = theNow;
			theNow = new HashSet<KeyCode>(theHeld);
			bWasTouching = bTouching;
			bTouching = bTouch;
		}

		internal static void Reset()
		{
			theHeld.Clear();
			theNow.Clear();
			thePrev.Clear();
			bTouching = bWasTouching = false;
			theTouch = new Touch();
		}
	}

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard theOpen;
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text)
		{
			return theOpen = new TouchScreenKeyboard { text = text };
		}
	}
}
