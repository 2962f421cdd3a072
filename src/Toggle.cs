/*
 * Binds an on/off switch to a boolean stored in DataBase under key. It shows the matching sprite
 * and reacts to the "Notification" and "Music" keys.
 */
using UnityEngine;

public class Toggle : MonoBehaviour {
    bool state;
    public string key;

	void Start () {
	    if(DataBase.instance.Has(key))
            state = bool.Parse(DataBase.instance.Get(key));
        else 
        {
            // Missing settings default to "True", and the value is read back so both paths parse
            // the stored text.
            DataBase.instance.Set(key, "True");
            state = bool.Parse(DataBase.instance.Get(key));
        }
        SetSprite(state);
	}
	
   void OnToggleClick()
    {
        GameSounds.instance.Click();
        state = !state;
        // bool.ToString writes "True" or "False", which bool.Parse in Start reads back.
        DataBase.instance.Set(key, state.ToString());
        SetSprite(state);

        if (key.Equals("Notification"))
        {
            if (state == false)
                NativePlugin.instance.CancelNotification();
            else
                NativePlugin.instance.ShowNotification(LocalizationText.GetText("push_body_gogame"), 48 * 60 * 60, 
                LocalizationText.GetText("push_title_gogame"), LocalizationText.GetText("push_body_gogame"));
        }

         // Music stops with a smooth fade when off, and the main theme restarts when on.
         if(key.Equals("Music"))
             if(state)
                GameSounds.instance.MainTheme();
             else
                 GameSounds.instance.SmoothStopMusic();
    }

    void SetSprite(bool state)
    {
        if (state)
            GetComponent<tk2dSprite>().SetSprite("switchon");
        else
            GetComponent<tk2dSprite>().SetSprite("switchoff");
    }
}
