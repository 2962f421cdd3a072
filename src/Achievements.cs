/*
 * Reports game achievements to the social platform and remembers each one's status between
 * sessions. On start the code reads the current platform's achievement ids from an XML resource
 * into ids, and loads a status document from PlayerPrefs, creating one if none is saved. Report
 * sends 100% progress only for an achievement still marked Close, then records Open or Await and
 * saves the document. After a successful login, every Await entry is sent again. Clear resets the
 * platform's achievements and rebuilds the document with every entry set to Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Xml;
using UnityEngine.SocialPlatforms;

public class Achievements : MonoBehaviour
{
    public static Achievements instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Maps a local key, the achievement name plus an optional level, to the platform's id. It
    /// holds only the ids listed for the platform the game is running on.
    /// </summary>
    private Dictionary<string, string> ids = new Dictionary<string, string>();

    /// <summary>
    /// Holds one Close, Open or Await value per achievement key and is stored in PlayerPrefs as XML
    /// under the class name.
    /// </summary>
    private XmlDocument xmlDocumentStatus;
    private XmlDocument xmlDocumentId;

    private void Awake()
    {
        instance = this;
        iTween.Init(this.gameObject);
    }

	void Start ()
    {
        LoadData();
        // LoadData runs first, so ids and xmlDocumentStatus are both ready when the login callback
        // reads them.
        Social.localUser.Authenticate(ProcessAuthentication);
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
    }

    public void Clear()
    {
        if (Social.localUser.authenticated)
        {
            GameCenterPlatform.ResetAllAchievements((bool flag) =>
            {
                if (flag)
                {
                    CreateNewXmlDocument();
                    Debug.Log("Achievements reset");
                }
                else
                {
                    Debug.Log("Achievements not reset");
                }
            });
        }
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("GameCenter: успешная авторизация");

            // Only keys present in the status document are checked, because a document saved
            // earlier may lack ids added to the resource since then.
            foreach (KeyValuePair<string, string> pair in ids)
            {
                if (CheckExist(pair.Key))
                {
                    if (GetStatus(pair.Key) == AchievementStatus.Await)
                    {
                        ReReport(pair.Key);
                    }
                }
            }
        }
        else
        {
            Debug.Log("GameCenter: неудачная авторизация");
        }
    }

    private bool CheckExist(AchievementType _achievement,int? _level = null)
    {
        // A null level adds nothing to the string, so the key is just the name; level 3 gives the
        // name followed by "3".
        return xmlDocumentStatus.CheckAttribute(this.GetType().ToString(), _achievement.ToString() + _level);
    }
    private bool CheckExist(string _id)
    {
        return xmlDocumentStatus.CheckAttribute(this.GetType().ToString(), _id);
    }

    private AchievementStatus GetStatus(AchievementType _achievement, int? _level = null)
    {
        return (AchievementStatus)Enum.Parse(typeof(AchievementStatus), xmlDocumentStatus.GetValue(_achievement.ToString() + _level));
    }
    private AchievementStatus GetStatus(string _id)
    {
        return (AchievementStatus)Enum.Parse(typeof(AchievementStatus), xmlDocumentStatus.GetValue(_id));
    }

    private void LoadData()
    {
        xmlDocumentId = new XmlDocument();
        TextAsset file = (TextAsset)Resources.Load("AchievementsId", typeof(TextAsset));
        xmlDocumentId.LoadXml(file.text);

        // This takes the second top-level node, so the resource's root element must come after one
        // leading node such as the XML declaration.
        XmlNode mainNode = xmlDocumentId.ChildNodes[1];
        RuntimePlatform platform = Application.platform;

        foreach (XmlNode node in mainNode)
        {
            string achievementId = node.Name;

            foreach (XmlNode nodePlatform in node)
            {
                // A platform element matches when its name equals the RuntimePlatform enum name,
                // for example IPhonePlayer.
                if (nodePlatform.Name.Equals(platform.ToString()))
                {
                    // Dictionary.Add throws if one achievement lists the same platform twice.
                    ids.Add(achievementId, nodePlatform.Attributes["id"].Value);

                    print(nodePlatform.Attributes["id"].Value);
                }
            }
        }

        if (!PlayerPrefs.HasKey(this.GetType().ToString()))
        {
            CreateNewXmlDocument();
        }

        string data = PlayerPrefs.GetString(this.GetType().ToString());

        // When CreateNewXmlDocument has just run, the document already exists, so the saved string
        // is not parsed a second time.
        if (xmlDocumentStatus == null)
        {
            xmlDocumentStatus = new XmlDocument();
            xmlDocumentStatus.LoadXml(data);
        }
    }

    public void Report(AchievementType _achievement, int? _level = null)
    {
        print("0");

        if (CheckExist(_achievement, _level))
        {
            print("1");

            AchievementStatus status = GetStatus(_achievement, _level);

            if (status == AchievementStatus.Close)
            {
                print("2");

                // The ids indexer throws if the key has no id for this platform. The result only
                // arrives later, in the callback.
                Social.ReportProgress(ids[_achievement.ToString() + _level], 100, (bool _flag) =>
                {
                    if (_flag)
                    {
                        print("3");

                        xmlDocumentStatus.SetValue(_achievement.ToString() + _level, AchievementStatus.Open);
                        Debug.Log("[ДОСТИЖЕНИЕ " + _achievement.ToString() + " помечено (id - " + ids[_achievement.ToString() + _level] + ")]");
                    }
                    else
                    {
                        print("4");

                        // Await marks a failed send, and ProcessAuthentication retries it after
                        // the next successful login.
                        xmlDocumentStatus.SetValue(_achievement.ToString() + _level, AchievementStatus.Await);
                        Debug.Log("[ДОСТИЖЕНИЕ " + _achievement.ToString() + " помечено (id - " + ids[_achievement.ToString() + _level] + ")]");
                    }
                    // The status is saved whether the send succeeded or failed, so an Await entry
                    // still exists after a restart.
                    PlayerPrefs.SetString(this.GetType().ToString(), xmlDocumentStatus.OuterXml);
                });

                print("5");
            }
        }
    }

    private void ReReport(string _id)
    {
        Social.ReportProgress(ids[_id], 100, (bool _flag) =>
        {
            if (_flag)
            {
                xmlDocumentStatus.SetValue(_id, AchievementStatus.Open);
                Debug.Log("[ДОСТИЖЕНИЕ " + _id + " помечено (id - " + ids[_id] + ")]");
            }
            else
            {
                xmlDocumentStatus.SetValue(_id, AchievementStatus.Await);
                Debug.Log("[ДОСТИЖЕНИЕ " + _id + " помечено (id - " + ids[_id] + ")]");
            }
            PlayerPrefs.SetString(this.GetType().ToString(), xmlDocumentStatus.OuterXml);
        });
    }

    private void CreateNewXmlDocument()
    {
        xmlDocumentStatus = new XmlDocument();

        XmlDeclaration xmlDeclaration = xmlDocumentStatus.CreateXmlDeclaration("1.0", "UTF-8", null);
        xmlDocumentStatus.AppendChild(xmlDeclaration);

        //Creating parent node and attaching it to document.  
        XmlNode parentNode = xmlDocumentStatus.CreateElement(this.GetType().ToString());

        xmlDocumentStatus.AppendChild(parentNode);

        foreach (KeyValuePair<string, string> pair in ids)
        {
            // Each known id gets its own attribute, and each one starts at Close, so Report will
            // send it once.
            xmlDocumentStatus.AttachAttribute(ref parentNode, pair.Key, AchievementStatus.Close);
        }

        // Saving here replaces any stored statuses, which is how Clear drops the local record
        // after a reset.
        PlayerPrefs.SetString(this.GetType().ToString(), xmlDocumentStatus.OuterXml);
    }

    public void OnClickAnievements()
    {
        GameSounds.instance.Click();
        MyAnalitics.instance.SendScreen("Achievments");
        Social.ShowAchievementsUI();
    }
}
