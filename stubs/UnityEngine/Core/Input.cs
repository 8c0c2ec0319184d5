// Stands in for Unity's engine core: UnityEngine.Input, KeyCode and the on-screen keyboard (no device: no key or button is ever down).

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Mouse0 = 323 }

	public static partial class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }

		internal static void ResetAll()
		{
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		public string text { get; set; }

		public TouchScreenKeyboard(string text) { this.text = text; }

		/// <summary>
		/// Shows nothing and ignores keyboardType here; Unity opens the device's on-screen
		/// keyboard, whose text follows the typing.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard(text); }
	}
}
