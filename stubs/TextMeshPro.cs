// Stand-in for TextMeshPro (TMPro): a text component holding its text and colour.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	// World-space text (no canvas).
	public class TextMeshPro : TMP_Text
	{
	}
}
