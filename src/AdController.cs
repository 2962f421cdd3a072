/*
 * Loads ad frequency settings into an AdsInfo and then starts interstitial loading. Start requests
 * RemoteSystem's XML only when Shop reports ads are shown, with LoadInfo as the callback. On
 * success each setting comes from the remote data, falling back to the DataBase copy; localized
 * texts are then overridden and the settings are saved back. On failure the DataBase copies are
 * used, and both paths end in AdmobController.Initialization.
 */
using UnityEngine;
using System.Xml;

public class AdsInfo
{
	public int refresh;
	public int fail;
	public int level;
	public int start;
	public int refreshBattle;
	public int finishBattle;
	public int timeModeRetry;
	public int timeModeRefresh;
	/// <summary>
	/// These defaults apply until LoadInfo runs; a start of 0 fails the start &gt;= 1 check in
	/// AdmobController.OnInterstitialLoaded, so no ad is shown on the first move.
	/// </summary>
	public AdsInfo()
	{
		refresh = 3;
		fail = 3;
		level = 3;
		start = 0;
		refreshBattle = 3;
		finishBattle = 3;
		timeModeRetry = 3;
		timeModeRefresh = 3;
	}
}

public class AdController : MonoBehaviour
{
	public static AdController instance{get;private set;}
	public AdsInfo info;
	public void Awake()
	{
		instance = this;
	}
	public void Start()
	{
		info = new AdsInfo();
		
		// When ads are off, LoadInfo never runs from here, so info keeps its defaults and this
		// class never calls AdmobController.Initialization.
		if(Shop.instance.show_ads)
			RemoteSystem.instance.GetXML(LoadInfo);
		else
			print("Куплено");
	}
	private void LoadInfo(bool state)
	{
		if(state)
		{
			// Each remote value falls back to the stored one, but int.Parse throws if DataBase
			// holds no integer under the key, so every key must already be stored.
			info.refresh = RemoteSystem.instance.Get("android","refresh",int.Parse(DataBase.instance.Get("refresh")));
			info.fail = RemoteSystem.instance.Get("android","fail",int.Parse(DataBase.instance.Get("fail")));
			info.level = RemoteSystem.instance.Get("android","level",int.Parse(DataBase.instance.Get("level")));
			info.start = RemoteSystem.instance.Get("android","start",int.Parse(DataBase.instance.Get("start")));
			info.refreshBattle = RemoteSystem.instance.Get("android","refreshBattle",int.Parse(DataBase.instance.Get("refreshBattle")));
			info.finishBattle = RemoteSystem.instance.Get("android","finishBattle",int.Parse(DataBase.instance.Get("finishBattle")));
			info.timeModeRetry = RemoteSystem.instance.Get("android","timeModeRetry",int.Parse(DataBase.instance.Get("timeModeRetry")));
			info.timeModeRefresh = RemoteSystem.instance.Get("android","timeModeRefresh",int.Parse(DataBase.instance.Get("timeModeRefresh")));
			
			Debug.Log("refresh "+info.refresh+", fail "+info.fail+",level "+info.level+",start "+info.start+",refreshBattle "+info.refreshBattle+",finishBattle "+info.finishBattle+",timemodeRetry "+info.timeModeRetry+",timemodeRefresh "+info.timeModeRefresh);

			XmlDocument xml = RemoteSystem.instance.document;
			string language = LocalizationText.GetLanguage();			
			try
			{
				// Walks the third child of the document's second top-level node. For each TextKey
				// element, the child whose name matches the current language, ignoring case,
				// replaces that key's text in LocalizationText. Any exception here, such as a
				// missing node, is logged and the settings are still saved.
				foreach(XmlNode node in xml.ChildNodes[1].ChildNodes[2])
				{
					if(node.LocalName == "TextKey")
					{
						string key = node.Attributes.GetNamedItem("name").Value;
						
						foreach(XmlNode subNode in node)
						{
							if(subNode.LocalName.ToLower() == language.ToLower())
							{
								print(key);
								print(subNode.InnerText);
								LocalizationText._content[key] = subNode.InnerText;
							}
						}
					}
				}
			}
			catch
			{
				Debug.Log("Something happened with Ads file");
			}


			// Saving here lets the next run without a download read these values in the else
			// branch.
			DataBase.instance.Set("refresh",info.refresh.ToString());
			DataBase.instance.Set("fail",info.fail.ToString());
			DataBase.instance.Set("level",info.level.ToString());
			DataBase.instance.Set("start",info.start.ToString());
			DataBase.instance.Set("refreshBattle",info.refreshBattle.ToString());
			DataBase.instance.Set("finishBattle",info.finishBattle.ToString());
			DataBase.instance.Set("timeModeRetry",info.timeModeRetry.ToString());
			DataBase.instance.Set("timeModeRefresh",info.timeModeRefresh.ToString());
			
			Debug.Log("refresh "+info.refresh+", fail "+info.fail+",level "+info.level+",start "+info.start+",refreshBattle "+info.refreshBattle+",finishBattle "+info.finishBattle+",timemodeRetry "+info.timeModeRetry+",timemodeRefresh "+info.timeModeRefresh);
			print("Cкачалось");
		}
		else
		{
			info.refresh = int.Parse(DataBase.instance.Get("refresh"));
			info.fail = int.Parse(DataBase.instance.Get("fail"));
			info.level = int.Parse(DataBase.instance.Get("level"));
			info.start = int.Parse(DataBase.instance.Get("start"));
			info.refreshBattle = int.Parse(DataBase.instance.Get("refreshBattle"));
			info.finishBattle = int.Parse(DataBase.instance.Get("finishBattle"));
			info.timeModeRetry = int.Parse(DataBase.instance.Get("timeModeRetry"));
			info.timeModeRefresh = int.Parse(DataBase.instance.Get("timeModeRefresh"));
			print("Не скачалось");
		}
		AdmobController.instance.Initialization();
	}
}
