using System.Xml;
using UnityEngine;

public class GameStatistic : MonoBehaviour 
{
	//SINGLETON INSTANCE
	public static GameStatistic instance { get; private set; }

	/// <summary>
	/// The parsed statistics document is kept in memory once loaded.
	/// </summary>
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
    }
	#endregion

	#region HELP METHODS
	private void LoadData()
	{
		if(!PlayerPrefs.HasKey("GameStatistic"))
		{
			CreateNewXmlDocument();
		}

		string fileContent = PlayerPrefs.GetString("GameStatistic");
		// Parsing happens only once. Later calls keep the document already in memory.
		if(xmlDocument == null)
		{
			xmlDocument = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the stored text are not
			// fetched.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(fileContent);
		}
	}

	private void CreateNewXmlDocument()
	{
	}
	#endregion

}
