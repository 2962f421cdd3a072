/*
 * Runs one of four tutorial sequences (square, circle, hexagon, rhombus), chosen by StartIntro.
 * Each sequence is a chain of methods linked by Invoke delays and iTween oncomplete callbacks
 * given as strings, so renaming a step silently breaks its chain. A sequence fades a panel from
 * GUIController.gui_elems (13 to 16) in at the origin and lets a StartPixel pulse on the first
 * sprite. It then recolours the sprites, fades out, moves the panel to x = 20, starts
 * LoadGame.Load and fades the music. The Leave methods skip ahead: they cancel pending steps, stop
 * tweens and fade straight into the final step.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
	public tk2dTextMesh label;
    /// <summary>
    /// Array sizes here are only defaults; the Invoke steps index element 0 and the loops cover
    /// whatever the inspector assigns.
    /// </summary>
    public GameObject[] cubic_sprites = new GameObject[5];
    public GameObject[] circle_sprites = new GameObject[9];
    public GameObject[] hexagon_sprites = new GameObject[7];
    public GameObject[] ghomb_sprites = new GameObject[5];

    public static Intro instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

	void Start () 
    {

	}

    public void StartIntro(byte i)
    {
		// Every call hides the banner and clears the GUI, even for an i outside 1 to 4, which
		// starts no sequence.
		AdmobController.instance.HideBanner ();
        GUIController.instance.SetNothing();
		// The theme is started only when GUIController's AudioSource is not already playing, so an
		// ongoing track is not restarted.
		if(!GUIController.instance.gameObject.GetComponent<AudioSource>().isPlaying) 
			GameSounds.instance.MainTheme();
        
        if(i == 1)
        {
            // The square sequence enables its colliders inside Intro1 after the 1 s delay; the
            // other three enable theirs immediately below.
            this.Invoke("Intro1", 1);
        }
        else
        if(i == 2)
        {
			// All sprites take one colour and the first takes another, so the first stands out for
			// the StartPixel effect later.
			GUIController.instance.gui_elems[14].GetComponent<BoxCollider>().enabled = true;
			foreach(GameObject child in circle_sprites) 
            {
				child.GetComponent<tk2dSprite>().color = Colors.instance.colors["Red"];
            }
            circle_sprites[0].GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
            // Second_1 drops the panel's alpha to 0 in 0.1 s before Second_2 moves it into view,
            // so it appears from transparent.
            this.Invoke("Second_1", 1f);
        }
        else
            if(i == 3)
            {
                GUIController.instance.gui_elems[15].GetComponent<BoxCollider>().enabled = true;
				foreach(GameObject child in hexagon_sprites) 
                {
                    child.GetComponent<tk2dSprite>().color = Colors.instance.colors["Green"];
                }
                hexagon_sprites[0].GetComponent<tk2dSprite>().color = Colors.instance.colors["Violet"];
                this.Invoke("Third_1", 1f);
            }
            else
                if(i == 4)
                {
                    GUIController.instance.gui_elems[16].GetComponent<BoxCollider>().enabled = true;
					foreach(GameObject child in ghomb_sprites) 
                    {
                        child.GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
                    }
                    ghomb_sprites[0].GetComponent<tk2dSprite>().color = Colors.instance.colors["Green"];
                    this.Invoke("Fourth_1", 1f);
                }
    }
    
    //Square 1
    void Intro1()
    {
        GUIController.instance.gui_elems[13].GetComponent<BoxCollider>().enabled = true;
		label.GetComponent<BoxCollider>().enabled = true;
        cubic_sprites[0].GetComponent<tk2dSprite>().color = Colors.instance.colors["Green"];
		cubic_sprites[1].GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
		cubic_sprites[2].GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
		cubic_sprites[3].GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
		cubic_sprites[4].GetComponent<tk2dSprite>().color = Colors.instance.colors["Blue"];
		label.text = LocalizationText.GetText("welcome");
        // Only the label is faded in here; its completion continues the chain to Intro2.
        iTween.ColorTo(label.gameObject, iTween.Hash("a", 1, "time", 1, "oncompletetarget", this.gameObject, "oncomplete", "Intro2"));
    }
    void Intro2()
    {
        // The panel fade has no oncomplete, so only the label fade below advances the chain.
        iTween.ColorTo(GUIController.instance.gui_elems[13], iTween.Hash("a", 0, "time", 0.2f, "includechildren", true, "oncompletetarget", this.gameObject));
        iTween.ColorTo(label.gameObject, iTween.Hash("a", 0, "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro3"));
    }
	void Intro3()
	{
        // The panel is moved to the origin while it is transparent, then shown again in Intro5.
        GUIController.instance.gui_elems[13].transform.position = new Vector3(0, 0, 0);
		label.text = LocalizationText.GetText("welcome2");
		iTween.ColorTo(label.gameObject, iTween.Hash("a", 1.5f, "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro4"));
	}
	void Intro4()
	{
		iTween.ColorTo(label.gameObject, iTween.Hash("a", 0, "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro5"));
	}
	void Intro5()
	{
		iTween.ColorTo(GUIController.instance.gui_elems[13], iTween.Hash("a", 1, "time", 1.5f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Intro6"));
	}
	void Intro6()
	{
        // The pulse runs until Intro6_1 stops it 3 s later.
        cubic_sprites[0].AddComponent<StartPixel>();
        this.Invoke("Intro6_1", 3);
        // Both delays count from Intro6, not from the tweens. For example, the blue tween ends
        // near 3.5 s, Intro6_2 waits 1 s, so the yellow tweens begin about 4.5 s in, and the panel
        // fade starts at 8 s.
        this.Invoke("Intro7", 8);
	}
	void Intro6_1()
	{
        cubic_sprites[0].GetComponent<StartPixel>().Stop();
		iTween.ColorTo(cubic_sprites[0].gameObject, iTween.Hash("color", Colors.instance.colors["Blue"], "time", 0.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro6_2"));
	}
    void Intro6_2()
    {
        this.Invoke("Intro6_3", 1);
    }
	void Intro6_3()
	{
        iTween.ColorTo(cubic_sprites[0].gameObject, iTween.Hash("color", Colors.instance.colors["Yellow"], "time", 0.5f));
        iTween.ColorTo(cubic_sprites[1].gameObject, iTween.Hash("color", Colors.instance.colors["Yellow"], "time", 0.5f));
        iTween.ColorTo(cubic_sprites[2].gameObject, iTween.Hash("color", Colors.instance.colors["Yellow"], "time", 0.5f));
        iTween.ColorTo(cubic_sprites[3].gameObject, iTween.Hash("color", Colors.instance.colors["Yellow"], "time", 0.5f));
        iTween.ColorTo(cubic_sprites[4].gameObject, iTween.Hash("color", Colors.instance.colors["Yellow"], "time", 0.5f));
	}
	void Intro7()
	{
        iTween.ColorTo(GUIController.instance.gui_elems[13], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Intro7_1"));
    }
    void Intro7_1()
    {
        label.text = LocalizationText.GetText("tutorial");
        iTween.ColorTo(label.gameObject, iTween.Hash("a", 1f, "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro7_2"));
    }
    void Intro7_2()
    {
        iTween.ColorTo(label.gameObject, iTween.Hash("a", 0, "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "Intro8"));
    }

    void Intro8()
    {
        // Moving the panel to x = 20 takes it out of view; this step is reached both at the end of
        // the chain and from LeaveSquare.
        GUIController.instance.gui_elems[13].transform.position = new Vector3(20, 0, 0);
		// Switching off the label's collider here, as in LeaveSquare, keeps it from taking clicks
		// once the sequence is over.
		label.GetComponent<BoxCollider>().enabled = false;
		StartCoroutine(LoadGame.instance.Load(-20, false));
		GameSounds.instance.SmoothStopMusic();
    }

    //Circle 2

    void Second_1()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[14], iTween.Hash("a", 0, "time", 0.1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Second_2"));
    }
    void Second_2()
    {
        GUIController.instance.gui_elems[14].transform.position = new Vector3(0, 0, 0);
        iTween.ColorTo(GUIController.instance.gui_elems[14], iTween.Hash("a", 1, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Second_3"));
    }
    void Second_3()
    {
        // Circle timeline from here: pulse stops at 3 s, all sprites turn green at 8 s, and the
        // fade-out begins at 12 s.
        circle_sprites[0].AddComponent<StartPixel>();
        this.Invoke("Second_4", 3);
        this.Invoke("Second_5", 8);
        this.Invoke("Second_6", 12);
    }
    void Second_4()
    {
        circle_sprites[0].GetComponent<StartPixel>().Stop();
        iTween.ColorTo(circle_sprites[0], iTween.Hash("color", Colors.instance.colors["Red"], "time", 0.5f));
    }
    void Second_5()
    {
        foreach (GameObject child in circle_sprites)
        {
            iTween.ColorTo(child, iTween.Hash("color", Colors.instance.colors["Green"], "time", 0.5f));
        }
    }
    void Second_6()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[14], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Second_7"));
    }
    void Second_7()
    {
        // The final steps of the three later sequences differ only in panel index and the level
        // value passed to Load (6, 11, 16).
        GUIController.instance.gui_elems[14].transform.position = new Vector3(20, 0, 0);
		StartCoroutine(LoadGame.instance.Load(6, false));
		GameSounds.instance.SmoothStopMusic();
    }


    //Hexagon Third

    void Third_1()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[15], iTween.Hash("a", 0, "time", 0.1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Third_2"));
    }
    void Third_2()
    {
        GUIController.instance.gui_elems[15].transform.position = new Vector3(0, 0, 0);
        // The hexagon and rhombus panels fade in over 1.5 s, where the circle uses 1 s.
        iTween.ColorTo(GUIController.instance.gui_elems[15], iTween.Hash("a", 1, "time", 1.5f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Third_3"));
    }
    void Third_3()
    {
        // Same 3, 8 and 12 s timeline as the circle, with green then red colours.
        hexagon_sprites[0].AddComponent<StartPixel>();
        this.Invoke("Third_4", 3);
        this.Invoke("Third_5", 8);
        this.Invoke("Third_6", 12);
    }
    void Third_4()
    {
        hexagon_sprites[0].GetComponent<StartPixel>().Stop();
        iTween.ColorTo(hexagon_sprites[0], iTween.Hash("color", Colors.instance.colors["Green"], "time", 0.5f));
    }
    void Third_5()
    {
        foreach (GameObject child in hexagon_sprites)
        {
            iTween.ColorTo(child, iTween.Hash("color", Colors.instance.colors["Red"], "time", 0.5f));
        }
    }
    void Third_6()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[15], iTween.Hash("a", 0, "time", 1.5f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Third_7"));
    }
    void Third_7()
    {
        GUIController.instance.gui_elems[15].transform.position = new Vector3(20, 0, 0);
		StartCoroutine(LoadGame.instance.Load(11, false));
		GameSounds.instance.SmoothStopMusic();
    }

    //Rhombe Fourth

    void Fourth_1()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[16], iTween.Hash("a", 0, "time", 0.1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Fourth_2"));
    }
    void Fourth_2()
    {
        GUIController.instance.gui_elems[16].transform.position = new Vector3(0, 0, 0);
        iTween.ColorTo(GUIController.instance.gui_elems[16], iTween.Hash("a", 1, "time", 1.5f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Fourth_3"));
    }
    void Fourth_3()
    {
        // Same 3, 8 and 12 s timeline, with blue then red colours.
        ghomb_sprites[0].AddComponent<StartPixel>();
        this.Invoke("Fourth_4", 3);
        this.Invoke("Fourth_5", 8);
        this.Invoke("Fourth_6", 12);
    }
    void Fourth_4()
    {
        ghomb_sprites[0].GetComponent<StartPixel>().Stop();
        iTween.ColorTo(ghomb_sprites[0], iTween.Hash("color", Colors.instance.colors["Blue"], "time", 0.5f));
    }
    void Fourth_5()
    {
        foreach (GameObject child in ghomb_sprites)
        {
            iTween.ColorTo(child, iTween.Hash("color", Colors.instance.colors["Red"], "time", 0.5f));
        }
    }
    void Fourth_6()
    {
        iTween.ColorTo(GUIController.instance.gui_elems[16], iTween.Hash("a", 0, "time", 1.5f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Fourth_7"));
    }
    void Fourth_7()
    {
        GUIController.instance.gui_elems[16].transform.position = new Vector3(20, 0, 0);
		StartCoroutine(LoadGame.instance.Load(16, false));
		GameSounds.instance.SmoothStopMusic();
    }

    //STOP DIALOGS

    public void LeaveSquare()
    {
        // Disabling the colliders first stops a second click from starting the skip again.
        GUIController.instance.gui_elems[13].GetComponent<BoxCollider>().enabled = false;
		label.GetComponent<BoxCollider>().enabled = false;
        
        // Cancelling the pending Invokes keeps the normal timeline from running after the skip.
        this.CancelInvoke("Intro6_1");
        this.CancelInvoke("Intro7");
        this.CancelInvoke("Intro6_3");
        // The StartPixel exists only once Intro6 has run, so the check covers a skip made earlier.
        if(cubic_sprites[0].GetComponent<StartPixel>()) cubic_sprites[0].GetComponent<StartPixel>().Stop();

        // Passing true to iTween.Stop also stops tweens on the object's children, so the new fade
        // is not fighting a running one.
        iTween.Stop(label.gameObject, true);
        iTween.Stop(GUIController.instance.gui_elems[13], true);
        // The panel fade goes straight to Intro8; the label fade has no oncomplete and only hides
        // the text.
        iTween.ColorTo(GUIController.instance.gui_elems[13], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Intro8"));
        iTween.ColorTo(label.gameObject, iTween.Hash("a", 0, "time", 1, "oncompletetarget", this.gameObject));
		GameSounds.instance.Click();
	}
	public void LeaveCircle()
	{
        // Same skip pattern as LeaveSquare; there is no label collider to disable in this
        // sequence.
        GUIController.instance.gui_elems[14].GetComponent<BoxCollider>().enabled = false;

        this.CancelInvoke("Second_4");
        this.CancelInvoke("Second_5");
        this.CancelInvoke("Second_6");
        // The StartPixel exists only once Second_3 has run, so the check covers a skip made
        // earlier.
        if(circle_sprites[0].GetComponent<StartPixel>()) circle_sprites[0].GetComponent<StartPixel>().Stop();

        iTween.Stop(GUIController.instance.gui_elems[14], true);
        // The fade lands on Second_7, the same final step the normal timeline reaches.
        iTween.ColorTo(GUIController.instance.gui_elems[14], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Second_7"));
		GameSounds.instance.Click();
    }
	public void LeaveHex()
	{
        GUIController.instance.gui_elems[15].GetComponent<BoxCollider>().enabled = false;

        this.CancelInvoke("Third_4");
        this.CancelInvoke("Third_5");
        this.CancelInvoke("Third_6");
        if(hexagon_sprites[0].GetComponent<StartPixel>()) hexagon_sprites[0].GetComponent<StartPixel>().Stop();

        iTween.Stop(GUIController.instance.gui_elems[15], true);
        iTween.ColorTo(GUIController.instance.gui_elems[15], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Third_7"));
		GameSounds.instance.Click();
    }
	public void LeaveRhombe()
	{
        GUIController.instance.gui_elems[16].GetComponent<BoxCollider>().enabled = false;

        this.CancelInvoke("Fourth_4");
        this.CancelInvoke("Fourth_5");
        this.CancelInvoke("Fourth_6");
        if(ghomb_sprites[0].GetComponent<StartPixel>()) ghomb_sprites[0].GetComponent<StartPixel>().Stop();

        iTween.Stop(GUIController.instance.gui_elems[16], true);
        iTween.ColorTo(GUIController.instance.gui_elems[16], iTween.Hash("a", 0, "time", 1f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "Fourth_7"));
		GameSounds.instance.Click();
    }
}
