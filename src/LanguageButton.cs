/*
 * Applies the language chosen by this button. It sets LocalizationText, then, if RemoteSystem
 * holds a document, overwrites localized strings with its values for that language. Finally it
 * saves the choice through Languages, refreshes high scores and plays a click.
 */
using System.Xml;
using UnityEngine;

public class LanguageButton:MonoBehaviour 
{
	public string language = "En";

    private void OnClickLanguage()
    {
        LocalizationText.SetLanguage(language);
        XmlDocument xmlDocument = RemoteSystem.instance.document;
        if (xmlDocument != null)
        {
            // The language is read back from LocalizationText rather than taken from the field.
            string lang = LocalizationText.GetLanguage();
            // The fixed indexes expect the TextKey elements under the third child of the
            // document's second top-level node.
            foreach (XmlNode node in xmlDocument.ChildNodes[1].ChildNodes[2])
            {
                if (node.LocalName == "TextKey")
                {
                    string key = node.Attributes.GetNamedItem("name").Value;
                    string value = string.Empty;
                    foreach(XmlNode valueNode in node)
                    {
                        // The case-insensitive match lets a setting such as "En" find an element
                        // named "en".
                        if (valueNode.LocalName.ToLower() == lang.ToLower())
                        {
                            print(key);
                            print(valueNode.InnerText);
                            // If several value nodes match for one key, the last one processed is
                            // kept.
                            LocalizationText._content[key] = valueNode.InnerText;
                        }
                    }

                }
            }
        }
        Languages.instance.ChangeLanguage(language);
        GUIController.instance.GetHighScores();
        GameSounds.instance.Click();
    }
}
