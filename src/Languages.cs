/*
 * Chooses the interface language at Start and pages through language-selection pages. The stored
 * "Language" setting wins if present. Otherwise Application.systemLanguage is mapped to a code,
 * and unmatched languages keep "En". Either way the code goes to LocalizationText and to
 * Events.OnLanguageChange.
 */
using UnityEngine;
using System.Collections.Generic;


public class Languages : Listener {

	int current_page = 0;  // current page
    public List<GameObject> pages = new List<GameObject>(); //list pages
    public tk2dFontData[] fonts = new tk2dFontData[3];

    public tk2dSprite left;
    public tk2dSprite right;

    public static Languages instance
    {
        get;
        private set;
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }
    
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Start()
    {
        SetLanguage();
        SetCurrentPage(0);
    }
  
    public void SetLanguage()
    {
        string language = "En";
        // A language detected from the system is not saved here; only ChangeLanguage writes it to
        // DataBase.
        if (!DataBase.instance.Has("Language"))
        {
            string systemLanguage = Application.systemLanguage.ToString();
            switch(systemLanguage)
            {
                case "Russian":
                    language = "ru";
                    break;
                case "English":
                    language = "en";
                    break;
                case "French":
                    language = "fr";
                    break;
                case "German":
                    language = "de";
                    break;
                case "Italian":
                    language = "it";
                    break;
                case "Chinese":
                    language = "ch";
                    break;
                case "Turkish":
                    language = "tr";
                    break;
                case "Indonesian":
                    language = "ind";
                    break;
                case "Vietnamese":
                    language = "vi";
                    break;
                case "Malaysian":
                    language = "ms";
                    break;
                case "Portuguese":
                    language = "pt";
                    break;
                case "Spanish":
                    language = "es";
                    break;
                case "Polish":
                    language = "pl";
                    break;
                case "Korean":
                    language = "ko";
                    break;
                case "Japanese":
                    language = "ja";
                    break;
            }
        }
        else
        {
            language = DataBase.instance.Get("Language");
        }
        LocalizationText.SetLanguage(language);
        // Listeners are notified after LocalizationText is updated, so they read the new texts.
        Events.OnLanguageChange(language);
    }

    public void ChangeLanguage(string lang)
    {
        // Saving first means the next SetLanguage at Start picks up this choice instead of the
        // system language.
        DataBase.instance.Set("Language", lang);
        LocalizationText.SetLanguage(lang);
        Events.OnLanguageChange(lang);
    }
    
    public void LeftPage()
    {
        // At the first page a click does nothing and plays no sound.
        if (current_page > 0)
        {
            pages[current_page].SetActive(false);
            SetCurrentPage(-1);
            pages[current_page].SetActive(true);
			GameSounds.instance.Click();
        }
    }
    public void RightPage()
    {
        // At the last page a click does nothing and plays no sound.
        if (current_page < pages.Count -1)
        {
            pages[current_page].SetActive(false);
            SetCurrentPage(1);
            pages[current_page].SetActive(true); 
			GameSounds.instance.Click();
        }
    }
	/// <summary>
	/// step is added to current_page, not a page index. Start passes 0 only to colour the
	/// arrows for the first page.
	/// </summary>
	private void SetCurrentPage(int step)
	{
		current_page +=step;
		// Only one arrow is recoloured at an end. With three pages, going from 1 to 2 turns right
		// red, and left stays green from the earlier middle step. With a single page, only left is
		// set red.
		if(current_page == 0)
		{
			left.color = Colors.instance.colors["Red"];
		}
		else if(current_page == pages.Count -1)
		{
			right.color = Colors.instance.colors["Red"];
		}
		else
		{
			left.color = Colors.instance.colors["Green"];
			right.color = Colors.instance.colors["Green"];
		}
	}
}
