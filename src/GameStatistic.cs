/*
 * Keeps the latest result of each level in an XML document, stored as one string under the
 * PlayerPrefs key "GameStatistic". Start loads that document or creates an empty one. Set replaces
 * the level's element with new attributes and writes the whole document back.
 */
using System.Xml;
using UnityEngine;

public class GameStatistic : MonoBehaviour 
{
	//SINGLETON INSTANCE
	public static GameStatistic instance { get; private set; }

	private XmlDocument xmlDocument;

	#region MAIN METHODS
	private void Awake () 
	{
		instance = this;
	}

	private void Start () 
	{
		LoadData();
	}
	#endregion

	#region PUBLIC METHODS
    public void Set(int _levelNumber, int _mushrooms, float _time, int _score, int _freeHeroes, int _countTwins)
    {
        // Set can be called before Start has run, so it loads on demand.
        if(xmlDocument == null) LoadData();

        // One element per level under the root; a new result replaces the old one.
        XmlNode rootNode = xmlDocument.DocumentElement;
        XmlNode oldNode = rootNode.SelectSingleNode("Level" + _levelNumber);
        if(oldNode != null) rootNode.RemoveChild(oldNode);

        xmlDocument.AttachNodeWithAttribute(ref rootNode, "Level" + _levelNumber, "mushrooms", _mushrooms);
        XmlNode node = rootNode.LastChild;
        // Invariant culture keeps the decimal point, so 12.5 is stored as "12.5" rather than
        // "12,5".
        xmlDocument.AttachAttribute(ref node, "time", _time.ToString(System.Globalization.CultureInfo.InvariantCulture));
        xmlDocument.AttachAttribute(ref node, "score", _score);
        xmlDocument.AttachAttribute(ref node, "freeHeroes", _freeHeroes);
        xmlDocument.AttachAttribute(ref node, "countTwins", _countTwins);

        // The whole document is rewritten on every call, not just the changed level.
        PlayerPrefs.SetString("GameStatistic", xmlDocument.OuterXml);
    }
	#endregion

	#region HELP METHODS
	private void LoadData()
	{
		if(!PlayerPrefs.HasKey("GameStatistic"))
		{
			// This also assigns xmlDocument, so the parse below is skipped and the freshly built
			// document is kept.
			CreateNewXmlDocument();
		}

		string fileContent = PlayerPrefs.GetString("GameStatistic");
		if(xmlDocument == null)
		{
			xmlDocument = new XmlDocument();
			// With no resolver, external resources referenced by the stored string are not
			// resolved.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(fileContent);
		}
	}

	private void CreateNewXmlDocument()
	{
		xmlDocument = new XmlDocument();
		xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null));
		xmlDocument.AppendChild(xmlDocument.CreateElement("GameStatistic"));

		PlayerPrefs.SetString("GameStatistic", xmlDocument.OuterXml);
	}
	#endregion

}
