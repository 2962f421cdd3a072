using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Texts of the current language by key, read from Resources/Localization.xml
/// (&lt;TextKey name="KEY"&gt;&lt;en&gt;..&lt;/en&gt;&lt;ru&gt;..&lt;/ru&gt;&lt;/TextKey&gt;). Language codes compare
/// without case. A text the file lacks in that language falls back to English.
/// </summary>
public static class LocalizationText
{
	private static string language = "en";
	private static Dictionary<string, string> content;

	/// <summary>
	/// Loaded lazily (English until SetLanguage), so callers may read or write it at any time.
	/// </summary>
	public static Dictionary<string, string> _content
	{
		get
		{
			if (content == null) content = Load(language);
			return content;
		}
		set { content = value; }
	}

	/// <summary>
	/// Reloads the texts only when the language changes, so texts written into _content since the
	/// last load stay when the same language is set again.
	/// </summary>
	public static void SetLanguage(string lang)
	{
		if (content != null && string.Equals(language, lang, System.StringComparison.OrdinalIgnoreCase))
		{
			language = lang;
			return;
		}
		language = lang;
		content = Load(lang);
	}

	public static string GetLanguage()
	{
		return language;
	}

	/// <summary>
	/// A missing key gives the key itself.
	/// </summary>
	public static string GetText(string key)
	{
		string text;
		return _content.TryGetValue(key, out text) ? text : key;
	}

	private static Dictionary<string, string> Load(string lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		TextAsset file = (TextAsset)Resources.Load("Localization", typeof(TextAsset));
		if (file == null)
		{
			Debug.Log("Localization file not found");
			return texts;
		}

		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(file.text);

		foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
		{
			if (node.LocalName != "TextKey") continue;
			string key = node.Attributes.GetNamedItem("name").Value;
			foreach (XmlNode valueNode in node.ChildNodes)
			{
				if (valueNode.LocalName.ToLower() == lang.ToLower())
					texts[key] = valueNode.InnerText;
				else if (valueNode.LocalName == "en" && !texts.ContainsKey(key))
					texts[key] = valueNode.InnerText;
			}
		}
		return texts;
	}
}
