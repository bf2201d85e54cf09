// Stands in for TextMeshPro's UI labels (TMPro): the text, color, font style and alignment they hold.
using System;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Underline = 4
	}

	/// <summary>
	/// Horizontal and vertical alignment, numbered as TextMeshPro numbers them.
	/// </summary>
	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Center = 514,
		Bottom = 1026
	}

	/// <summary>
	/// A text label.
	/// </summary>
	public class TMP_Text : Graphic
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
