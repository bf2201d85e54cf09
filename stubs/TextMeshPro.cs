// Stands in for TextMeshPro's UI labels (TMPro): the text, color, font style and alignment they hold.
using System;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		LowerCase = 8,
		UpperCase = 16,
		SmallCaps = 32,
		Strikethrough = 64
	}

	/// <summary>
	/// Horizontal and vertical alignment, numbered as TextMeshPro numbers them.
	/// </summary>
	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Top = 258,
		TopRight = 260,
		Left = 513,
		Center = 514,
		Right = 516,
		BottomLeft = 1025,
		Bottom = 1026,
		BottomRight = 1028
	}

	/// <summary>
	/// A text label.
	/// </summary>
	public class TMP_Text : MaskableGraphic
	{
		public string text { get; set; } = "";

		public FontStyles fontStyle { get; set; }

		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

		public void SetText(string text)
		{
			this.text = text;
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
