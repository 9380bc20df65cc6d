using UnityEngine;

using System;
using System.Text;

/// <summary>
/// Text helpers: creating a text mesh, breaking its text into lines that fit a width (the way of the
/// current language, LANG_PARSER), and fading it in and out through its material colour.
/// </summary>
public static class TextMeshExtensions
{
	public const float FADE_TIME = 0.25f;

	/// <summary>
	/// Breaks a text mesh's text into lines no wider than the given width; the string starts each
	/// paragraph. Localization sets it for the current language.
	/// </summary>
	public static Action<TextMesh, float, string> LANG_PARSER = DoParseLatin;

	/// <summary>
	/// A new text mesh with the font gui/font/fontName, its words broken to alignWidth when alignWords.
	/// </summary>
	public static TextMesh CreateTextMesh(string text, string fontName, float characterSize, bool alignWords, float alignWidth, string paragraphStart)
	{
		GameObject go = new GameObject("text");
		TextMesh textMesh = go.AddComponent<TextMesh>();
		textMesh.font = (Font)Resources.Load("gui/font/" + fontName);
		textMesh.characterSize = characterSize;
		textMesh.text = text;

		MeshRenderer meshRenderer = GameObjectExtensions.GetComponent<MeshRenderer>(go);
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		meshRenderer.sharedMaterial = new Material(textMesh.font.material);

		if (alignWords) {
			LANG_PARSER(textMesh, alignWidth, paragraphStart);
		}
		return textMesh;
	}

	#region Words

	/// <summary>
	/// Breaks the text into lines no wider than width. With a maxHeight, a text still higher than that
	/// is made smaller until it fits.
	/// </summary>
	public static void AlignWords(this TextMesh textMesh, float width, float maxHeight = 0f)
	{
		string text = textMesh.text;
		LANG_PARSER(textMesh, width, string.Empty);
		if (maxHeight > 0f) {
			float height = TextSize(textMesh).y;
			if (height > maxHeight) {
				textMesh.characterSize *= maxHeight / height;
				textMesh.text = text;
				LANG_PARSER(textMesh, width, string.Empty);
			}
		}
	}

	/// <summary>
	/// Line breaking for languages that put spaces between words: lines break between words.
	/// </summary>
	public static void DoParseLatin(TextMesh textMesh, float width, string paragraphStart)
	{
		BreakLines(textMesh, width, paragraphStart, true);
	}

	/// <summary>
	/// Line breaking for languages written without spaces (Chinese, Japanese): lines break between characters.
	/// </summary>
	public static void DoParseAsian(TextMesh textMesh, float width, string paragraphStart)
	{
		BreakLines(textMesh, width, paragraphStart, false);
	}

	private static void BreakLines(TextMesh textMesh, float width, string paragraphStart, bool byWords)
	{
		string source = textMesh.text ?? string.Empty;
		string start = paragraphStart ?? string.Empty;
		StringBuilder result = new StringBuilder();
		string[] paragraphs = source.Replace("\r\n", "\n").Split('\n');
		for (int p = 0; p < paragraphs.Length; ++p) {
			if (p > 0) {
				result.Append('\n');
			}
			string line = start;
			bool lineEmpty = true;
			string[] pieces = byWords ? paragraphs[p].Split(' ') : Characters(paragraphs[p]);
			foreach (string piece in pieces) {
				string candidate = lineEmpty ? line + piece : line + (byWords ? " " : string.Empty) + piece;
				if (!lineEmpty && TextWidth(textMesh, candidate) > width) {
					result.Append(line).Append('\n');
					line = piece;
				} else {
					line = candidate;
				}
				lineEmpty = false;
			}
			result.Append(line);
		}
		textMesh.text = result.ToString();
	}

	private static string[] Characters(string s)
	{
		string[] characters = new string[s.Length];
		for (int i = 0; i < s.Length; ++i) {
			characters[i] = s[i].ToString();
		}
		return characters;
	}

	private static float TextWidth(TextMesh textMesh, string text)
	{
		textMesh.text = text;
		return TextSize(textMesh).x;
	}

	private static Vector3 TextSize(TextMesh textMesh)
	{
		Renderer r = textMesh.renderer;
		return r != null ? r.bounds.size : Vector3.zero;
	}

	#endregion

	#region Fading

	/// <summary>
	/// Fades the text from transparent to the opacity to.
	/// </summary>
	public static void FadeInOldWay(this TextMesh textMesh, float to, float time = FADE_TIME)
	{
		Color c = textMesh.renderer.material.color;
		Color from = c;
		from.a = 0f;
		c.a = to;
		textMesh.gameObject.AddComponent<ColorChanger>().Change(from, c, 0f, time, ChangeType.StartToEnd);
	}

	/// <summary>
	/// Fades the text out to transparent.
	/// </summary>
	public static void FadeOutOldWay(this TextMesh textMesh, float time = FADE_TIME)
	{
		Color c = textMesh.renderer.material.color;
		c.a = 0f;
		textMesh.gameObject.AddComponent<ColorChanger>().Change(c, 0f, time, ChangeType.StartToEnd);
	}

	#endregion
}
