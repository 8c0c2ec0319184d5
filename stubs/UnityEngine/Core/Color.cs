// Stands in for Unity's engine core: UnityEngine.Color, Color32 and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Color : IEquatable<Color>
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

		public override bool Equals(object other) { return other is Color && Equals((Color)other); }
		/// <summary>
		/// Only exact, component-by-component equality exists here, with no == operator, unlike
		/// Unity, whose Color == also counts two colours as equal when they differ by a tiny
		/// amount.
		/// </summary>
		public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public partial struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public static partial class ColorUtility
	{
		// Accepts "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" and the named colours Unity knows.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			if (htmlString[0] != '#')
			{
				switch (htmlString.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "cyan": color = Color.cyan; return true;
					case "blue": color = Color.blue; return true;
					case "darkblue": color = new Color32(0, 0, 160, 255); return true;
					case "lightblue": color = new Color32(173, 216, 230, 255); return true;
					case "purple": color = new Color32(128, 0, 128, 255); return true;
					case "yellow": color = new Color32(255, 255, 0, 255); return true;
					case "lime": color = new Color32(0, 255, 0, 255); return true;
					case "fuchsia": case "magenta": color = Color.magenta; return true;
					case "white": color = Color.white; return true;
					case "silver": color = new Color32(192, 192, 192, 255); return true;
					case "grey": case "gray": color = new Color32(128, 128, 128, 255); return true;
					case "black": color = Color.black; return true;
					case "orange": color = new Color32(255, 165, 0, 255); return true;
					case "brown": color = new Color32(165, 42, 42, 255); return true;
					case "maroon": color = new Color32(128, 0, 0, 255); return true;
					case "green": color = new Color32(0, 128, 0, 255); return true;
					case "olive": color = new Color32(128, 128, 0, 255); return true;
					case "navy": color = new Color32(0, 0, 128, 255); return true;
					case "teal": color = new Color32(0, 128, 128, 255); return true;
					case "aqua": color = Color.cyan; return true;
				}
				return false;
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var sb = new System.Text.StringBuilder();
				foreach (var ch in hex) sb.Append(ch).Append(ch);
				hex = sb.ToString();
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			uint v;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}
	}
}
