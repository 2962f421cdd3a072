/*
 * Fetches a remote XML file of per-platform integer settings and answers lookups from it. GetXML
 * subscribes the callback to the static OnXMLLoadedEvent and starts LoadDoc. LoadDoc parses the
 * response, stores it in document, sets downloaded and calls the callback with true, or with false
 * on a network error. Until a download has succeeded, Get returns the default for every key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RemoteSystem : MonoBehaviour {

    public XmlDocument document;

    bool downloaded = false;

    public static RemoteSystem instance { get; private set; }
    public static event DelegateDownloader OnXMLLoadedEvent = delegate { };

    public static void OnXMLLoaded(bool state)
    {
        OnXMLLoadedEvent(state);
    }
    
    void Awake()
    {
        instance = this;
    }

    public void GetXML(DelegateDownloader method)
    {
        // LoadDoc also calls the callback directly, and it stays subscribed, so every later
        // OnXMLLoaded call invokes it again. Calling GetXML twice subscribes it twice.
        OnXMLLoadedEvent += method;
        StartCoroutine(LoadDoc(method));
        
    }

    IEnumerator LoadDoc(DelegateDownloader method)
    {
        print("Начали качать");
        
        string location =
                "http://remote.studio.example/Ads.xml";
        WWW www = new WWW(location);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities are not fetched while parsing.
            doc.XmlResolver = null;
            // Malformed text makes LoadXml throw, which ends the coroutine without calling method
            // and leaves downloaded unchanged.
            doc.LoadXml(www.text);
            document = doc;
            downloaded = true;
            print("Нет ошибок в скачке");
            method(true);
        }
        else
        {
            print("error: " + www.error);
            method(false);
        }
    }


    /// <summary>
    /// Returns the first child named key under a root child named platform. For example, with
    /// &lt;Android&gt;&lt;ads&gt;3&lt;/ads&gt;&lt;/Android&gt;, Get("Android", "ads", 0) returns 3;
    /// text "abc" or a missing key returns 0.
    /// </summary>
    public int Get(string platform, string key, int default_value)
    {
        if(!downloaded)
            return default_value;


        foreach (XmlNode node in document.DocumentElement.ChildNodes)
        {
            if (node.Name == platform)
            {
                foreach(XmlNode key_node in node.ChildNodes)
                {
                    if(key_node.Name.Equals(key))
                    {
                        int value = default_value;
                        if(!int.TryParse(key_node.InnerText, out value))
                        {
                            value = default_value;
                        }

                        return value;
                    }
                }
            }
        }

        return default_value;
    }

}
