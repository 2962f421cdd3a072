/*
 * Runs the game's screen flow and its colour-button bar as one scene singleton. Panels held in
 * gui_elems slide or scale on and off screen through iTween. Each screen that opens stores in
 * method the name of its own close handler, and Back later calls that handler by name when Escape
 * is pressed. CreateButtonsBoard builds six colour buttons for a level. ClickColor first asks
 * GameController.Click to accept a colour, then reshuffles the bar so that one or two colours stay
 * held off it, depending on the game type. Replay, next and reload handlers restart the level and
 * count presses to decide when AdmobController shows an interstitial. A chain of Invoke calls
 * walks the tutorial level, number -20, moving a pointing finger from button to button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class GUIController : Listener
{
	/// <summary>
	/// Awake sets this to the instance that woke last. The class also reaches itself through it, as
	/// OpenNextLevelFromBonus does with instance.SetNothing.
	/// </summary>
	public static GUIController instance {get; private set;}
	
	//UI
	public Camera game_camera;
	/// <summary>
	/// Parent of the colour-button objects. CreateColorButton and CreateLast put each new button
	/// here. Move looks a button up among these children by the colour name CreateColorButton gives
	/// the object.
	/// </summary>
	public Transform color_buttons;
	
	public tk2dTextMesh steps_label;
	
	public GameObject menu_object;
	
	/// <summary>
	/// Awake adds three MenuElements entries. Dictionary.Add throws on a duplicate key, so Awake
	/// can fill it only once for each object.
	/// </summary>
	public Dictionary<MenuElements, Vector2> menu = new Dictionary<MenuElements, Vector2>();
	
	/// <summary>
	/// The colour held off the bar. In single-player ClickColor swaps it with each clicked colour.
	/// In PvP it is set to the colour that just went back onto the bar.
	/// </summary>
	private byte need_color;
	private Level game_level;
	
	public GameObject left_button;
	public GameObject right_button;
	public GameObject main_menu_label;
	public GameObject main_menu_play;
	
	public ScrollLevels scroll;
	
	public tk2dTextMesh bonus_stars;
	
	/// <summary>
	/// Bar state in on-screen order, starting from the left. An id of 255 marks a slot whose button
	/// was taken. After the first pick only the first five slots are read. After the second PvP
	/// player's pick only the first four are read.
	/// </summary>
	public ColorButtonInfo[] color_buttons_array = new ColorButtonInfo[6];
	
	public Level level;
	
	/// <summary>
	/// X positions for the four-button PvP layout. FillColorPosition fills them, and only x is
	/// used.
	/// </summary>
	public Vector2[] color_mini_button_position = new Vector2[4];
	/// <summary>
	/// X positions for the five-button layout used after the first pick. FillColorPosition fills
	/// them.
	/// </summary>
	public Vector2[] color_button_position = new Vector2[5];
	
	public GameObject logo;
	
	/// <summary>
	/// Target x for each of the six opening buttons, indexed by colour id and computed in
	/// CreateColorButton. ShowButtons sends each button there.
	/// </summary>
	public Vector2[] start_color_button_position = new Vector2[6];
	
	/// <summary>
	/// CreateButtonsBoard sets this once a board exists.
	/// </summary>
	public bool started = false;
	/// <summary>
	/// True until the board's first accepted colour click. That click removes the colour from the
	/// bar instead of swapping it.
	/// </summary>
	public bool first_step = true;
	
	/// <summary>
	/// Each index has a fixed role here. 1, 2, 3 and 10 are the in-game layout that leaves on pause
	/// and on results. 4 is the success panel and 5 and 31 are the single-player and PvP failure
	/// panels. 8 and 9 are the level list and its arrow, 11 the bonus window, 17 the completion
	/// panel, 20 the extra-mode result panel and 28 the shop. The highest index read is 33, so the
	/// assigned array needs at least 34 entries.
	/// </summary>
	public GameObject[] gui_elems = new GameObject[15];
	
	public Slider[] pvp_sliders = new Slider[2];
	
	/// <summary>
	/// Duration in seconds of most slide and scale tweens. It is hidden from the inspector, so it
	/// can't be edited there.
	/// </summary>
	[HideInInspector]
	public float speed = 2f;
	
	/// <summary>
	/// HideMainMenu clears it, and no method in this class sets it back to true.
	/// </summary>
	public bool firstMove = true;
	
	void Start()
	{
		// Prepares every panel for iTween before the first tweens run on them.
		InitAnimation();
		// The main menu slides in half a second after start, not at once.
		Invoke("ShowMainMenu", 0.5f);
		// Taller screens push the button anchor further up. 1920 by 1080 gives 1.78, which is at
		// least 1.6, so the offset is 400 pixels. 1024 by 768 gives 1.33, so it is 300.
		if(((float) Screen.height / (float) Screen.width) >= 1.6f)
		{
			buttonsAnchor.AnchorOffsetPixels = new Vector2(0, 400);
		}
		else
		{
			buttonsAnchor.AnchorOffsetPixels = new Vector2(0, 300);
		}
		MyAnalitics.instance.SendScreen("MainMenu");
		
		// Invoked by name, so the returned score string is dropped. The call only fills the
		// high-score label, one second after start.
		Invoke("GetHighScores",1f);
	}
	
	private bool second_player_first_step = false;
	private byte need_color_2;
	
	/// <summary>
	/// Fades the main camera's background to a fixed cream colour over one second. Each step goes
	/// through CameraColor, and the main menu is shown when the fade ends.
	/// </summary>
	void TweenCameraColor()
	{
		iTween.ValueTo(Camera.main.gameObject, iTween.Hash("from", Camera.main.backgroundColor, "to", new Color(0.97f, 0.949f, 0.898f, 1f), "time", 1, "onupdatetarget", this.gameObject, "onupdate", "CameraColor", "oncompletetarget", this.gameObject, "oncomplete", "ShowMainMenu"));
	}
	
	void CameraColor(Color clr)
	{
		Camera.main.backgroundColor = clr;
	}
	
	void Update()
	{
		// Unity also reports the Android back button as Escape, so both reach Back.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
	}
	
	/// <summary>
	/// Clears the action stored in method, then runs it by name through SendMessage, so one key
	/// press fires the action only once and an action that it sets for the next press stays. The
	/// text "null" is the no-action marker, not a null reference.
	/// </summary>
	void Back()
	{
		if(method == "null")
		{
		}
		else
		{
			string send = method;
			method = "null";
			gameObject.SendMessage(send);
		}
	}
	
	/// <summary>
	/// Name of the method Back calls next, found by SendMessage. Renaming any handler whose name is
	/// stored here breaks its back press. "null" means a back press is ignored.
	/// </summary>
	public string method = "null";
	
	void InitAnimation()
	{
		foreach(var elem in gui_elems)
		{
			iTween.Init(elem);
		}
	}
	
	/// <summary>
	/// Listener's Awake runs first, then the singleton, frame cap and bar slots are set up.
	/// </summary>
	public override void Awake()
	{
        base.Awake();

		instance = this;
		
		// Caps rendering at 60 frames per second for every scene.
		Application.targetFrameRate = 60;
		
		// Gives all six slots an object, so the array holds no nulls before a board is built.
		for(byte i = 0; i < 6; i++)
		{
			color_buttons_array[i] = new ColorButtonInfo();
		}
		
		menu.Add(MenuElements.logo, new Vector2(15f, 15f));
		menu.Add(MenuElements.main, new Vector2(24.7f, 31.6f));
		menu.Add(MenuElements.credits, new Vector2(8.2f, 41.1f));
	}

    /// <summary>
    /// The override only forwards to Listener, which keeps whatever cleanup the base class does.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

	/// <summary>
	/// Tears down the bar and the board pixels and resets the layout arrays and turn flags. Destroy
	/// takes effect only at the end of the frame, so childCount stays the same while these loops
	/// run and every child index is visited.
	/// </summary>
	public void ClearAll()
	{
		for(int k = 0; k < color_buttons.childCount; k++)
		{
			Destroy(color_buttons.GetChild(k).gameObject);
		}
		
		for(int k = 0; k < gui_elems[1].transform.childCount; k++)
		{
			Destroy(gui_elems[1].transform.GetChild(k).gameObject);
		}
		
		for(byte i = 0; i < 6; i++)
		{
			color_buttons_array[i] = null;
			start_color_button_position[i] = new Vector2(0f, 0f);
			if(i < 4)
			{
				color_button_position[i] = new Vector2(0f, 0f);
			}
			if(i < 3)
			{
				color_mini_button_position[i] = new Vector2(0f, 0f);
			}
		}
		
		// Empties the held colours, so a new PvP game starts with none held.
		held_colors.Clear();
		
		first_step = true;
		second_player_first_step = false;
	}
	
	/// <summary>
	/// Adventure and free-game modes fill the localized template. With now 3 and available 20, '@'
	/// becomes 3 and '#' becomes 20. Other modes show the bare "3/20".
	/// </summary>
	public void Change_Steps(short now, short available)
	{
		if(level.game_type == GameType.Adventure || level.game_type == GameType.free_game)
		{
			string tmp = LocalizationText.GetText("stepfrom");
			tmp = tmp.Replace("@", now.ToString());
			tmp = tmp.Replace("#", available.ToString());
			
			steps_label.text = tmp;
		}
		else
		{
			steps_label.text = now + "/" + available;
		}
	}
	
	/// <summary>
	/// Shared ease for every bar reshuffle. It overshoots slightly at both ends of the slide.
	/// </summary>
	private iTween.EaseType buttons_type = iTween.EaseType.easeInOutBack;
	
	/// <summary>
	/// PvP colours held off the bar, oldest first. After both opening picks it holds two. Each
	/// later click enqueues the clicked colour and dequeues the oldest back onto the bar.
	/// </summary>
	private Queue<byte> held_colors = new Queue<byte>();

	/// <summary>
	/// Handles a colour press only after GameController.Click accepts it, so a refused click
	/// changes nothing. A first pick removes the colour from the bar. A later PvP pick swaps it
	/// with the oldest held colour. A later single-player pick swaps it with need_color, which
	/// re-enters from the edge nearer the click.
	/// </summary>
	public void ClickColor(byte id)
	{
		if(!GameController.instance.Click(id)) return;
		
		GameSounds.instance.ClickColor();
		
		if(first_step)
		{
			// The first pick becomes the held colour in every mode, and it is also queued for PvP.
			need_color = id;
			held_colors.Enqueue(id);
			
			first_step = false;
			
			byte current_id;
			// If no slot matches, the loop ends with current_id at 6 and the shift below does
			// nothing.
			for(current_id = 0; current_id < 6; current_id++)
			{
				if(color_buttons_array[current_id].id == id)
				{
					color_buttons_array[current_id].id = 255;
					color_buttons_array[current_id].button = null;
					break;
				}
			}
			// Example with ids 0 to 5 and a pick of 2: slots 2, 3 and 4 take ids 3, 4 and 5, which
			// leaves 0, 1, 3, 4, 5 in the first five slots. Slot 5 still shares its entry with
			// slot 4, and the five-slot loops that follow never read it.
			for(byte i = current_id ; i < 5; i++)
			{
				color_buttons_array[i] = color_buttons_array[i+1];
			}
			
			// Slides the five remaining buttons into the five-slot layout.
			for(byte i = 0; i < 5; i++)
			{
				iTween.MoveTo(color_buttons_array[i].button.gameObject, iTween.Hash(
					"x", color_button_position[i].x, 
					"time", 0.3f, 
						"islocal", true,
					"easetype", buttons_type));
			}
		}
		else if(level.game_type == GameType.player_pvp || level.game_type == GameType.bot_pvp)
		{
			// The second player's opening move removes one more colour, so the bar goes from 5
			// buttons to 4, and both taken colours now sit in held_colors.
			if(second_player_first_step)
			{
				need_color_2 = id;
				held_colors.Enqueue(id);
				
				second_player_first_step = false;
				
				byte current_id;
				// The same removal as the first step, but over five slots, which leaves four.
				for(current_id = 0; current_id < 5; current_id++)
				{
					if(color_buttons_array[current_id].id == id)
					{
						color_buttons_array[current_id].id = 255;
						color_buttons_array[current_id].button = null;
						break;
					}
				}
				for(byte i = current_id ; i < 4; i++)
				{
					color_buttons_array[i] = color_buttons_array[i+1];
				}
				
				// From here on PvP uses the four-slot layout.
				for(byte i = 0; i < 4; i++)
				{
					iTween.MoveTo(color_buttons_array[i].button.gameObject, iTween.Hash(
						"x", color_mini_button_position[i].x,
						"time", 0.3f, 
							"islocal", true,
						"easetype", buttons_type));
				}
			}
			else
			{
				// Example with the held queue [A, B] and a click on C: A goes back to the bar as
				// need_color and the queue becomes [B, C].
				need_color = held_colors.Dequeue();
				held_colors.Enqueue(id);
				
				byte current_id;
				for(current_id = 0; current_id < 4; current_id++)
				{
					if(color_buttons_array[current_id].id == id) break;
				}
				
				// A click at index 2 or 3 closes the gap leftward, and the returned colour enters
				// slot 3 from x 4. A click at index 0 or 1 shifts the slots rightward, and it
				// enters slot 0 from x -4.
				if(current_id >= 2)
				{
					for(byte i = current_id ; i < 3; i++)
					{
						color_buttons_array[i] = color_buttons_array[i+1];
					}
					color_buttons_array[3] = null;
					CreateLast(need_color, 3, false);
				}
				else if(current_id < 2)
				{
					for(byte i = current_id ; i > 0; i--)
					{
						color_buttons_array[i] = color_buttons_array[i-1];
					}
					color_buttons_array[0] = null;
					CreateLast(need_color, 0, false);
				}
				
				for(byte i = 0; i < 4; i++)
				{
					iTween.MoveTo(color_buttons_array[i].button.gameObject, iTween.Hash(
					"x", color_mini_button_position[i].x,
					"time", 0.3f, 
						"islocal", true,
					"easetype", buttons_type));
				}
			}
		}
		else
		{
			byte current_id;
			for(current_id = 0; current_id < 5; current_id++)
			{
				if(color_buttons_array[current_id].id == id) break;
			}
			
			// Example with the bar a, b, c, d, e and X held. Clicking d gives a, b, c, e, X, with
			// X sliding in from the right. Clicking b gives X, a, c, d, e, with X entering from
			// the left. Clicking the middle c puts X in slot 2, where it grows from zero scale.
			if(current_id > 2)
			{
				for(byte i = current_id ; i < 4; i++)
				{
					color_buttons_array[i] = color_buttons_array[i+1];
				}

				color_buttons_array[4] = null;
				CreateLast(need_color, 4, false);
			}
			else if(current_id < 2)
			{
				for(byte i = current_id ; i > 0; i--)
				{
					color_buttons_array[i] = color_buttons_array[i-1];
				}
				color_buttons_array[0] = null;
				CreateLast(need_color, 0, false);
			}
			else
			{
				color_buttons_array[2] = null;

				CreateLast(need_color, 2, false);

				iTween.ScaleTo(color_buttons_array[2].button.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.3f));
			}
						
			// The clicked colour becomes the held one only after the returned colour is built.
			// Swapping these steps would send the clicked colour itself back onto the bar.
			need_color = id;
			
			for(byte i = 0; i < 5; i++)
			{
				iTween.MoveTo(color_buttons_array[i].button.gameObject, iTween.Hash(
					"x", color_button_position[i].x,
					"time", 0.3f, 
						"islocal", true,
					"easetype", buttons_type));
			}
		}
		
		// Checked after GameController.Click has handled the press, so player_number holds the
		// value set for this move. The AI coroutine runs on this object, so Reload's
		// StopAllCoroutines also ends it.
		if(level.game_type == GameType.bot_pvp && GameController.instance.player_number == 2)
		{
			print("Нужно играть");
			StartCoroutine(AI.instance.MakeStep(level.game_mode));
		}
	}

	/// <summary>
	/// Builds the bar for a new level. Outside the scene named Editor, it also animates the bar in
	/// and picks the target colour. Both first-step flags are set, so the next one or two clicks
	/// remove colours instead of swapping them.
	/// </summary>
	public void CreateButtonsBoard(Level level)
	{
		this.level = level;
		
		started = true;
		first_step = true;
		second_player_first_step = true;
		
		// Destroy waits until the end of the frame, so the old buttons still sit under
		// color_buttons while the new ones are added.
		foreach(Transform t in color_buttons)
		{
			Destroy(t.gameObject);
		}
		
		game_level = level;
		
		first_step = true;
		
		for(byte i = 0; i < 6;i++)
		{
			CreateColorButton(i);
		}
		
		// The layouts depend on Screen.width, so they are recomputed for every board.
		FillColorPosition();
		
		if(!Application.loadedLevelName.Equals("Editor"))
		{
			StartCoroutine(ShowButtons());
			
			if(level.game_type != GameType.free_game)
			{
				int x;
				int y;
				
				// Random.Range with ints excludes its upper bound, so x and y cover every row and
				// column. The loop repeats until it lands on an active cell that is not a start
				// cell.
				while(true)
				{
					x = UnityEngine.Random.Range(0, level.size_i);
					y = UnityEngine.Random.Range(0, level.size_j);
					
					if(level.matrix[x,y].active == true && level.matrix[x,y].start == false) 
						break;
				}
				
				// Level -20 is the tutorial. It forces victory colour id 1, sets the bonus to
				// "color" and hands the level to GameController. One second later it starts the
				// finger walkthrough instead of showing a task.
				if(level.number == -20)
				{
					level.bonus = "color";
					level.victory_color = Colors.instance.ColorById(1);
					GameController.instance.level = level;
					Invoke("FirtTutorial", 1f);
				}
				else
				{
					// The target is the value of the randomly chosen cell, so it is a colour some
					// active cell holds.
					level.victory_color = Colors.instance.ColorById(level.matrix[x,y].value);
					
					Task.instance.ShowTask(level);
				}
			}
			else
			{
				// Free game has no task, so its label is blanked.
				Task.instance.label.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Builds one button from the board's pixel prefab and names it after its colour so Move can
	/// find it. It also records where ShowButtons should send it. The tutorial level passes true to
	/// SetId.
	/// </summary>
	private void CreateColorButton(byte id)
	{
		var pixel = Instantiate(Board.instance.pixel_prefab) as GameObject;
		var cb = pixel.AddComponent<ColorButton>();
		
		pixel.transform.parent = color_buttons;
		pixel.name = Colors.instance.ColorById(id);
		
		if(game_level.number != -20)
		{
			cb.SetId(id, false);
		}
		else
		{
			cb.SetId(id, true);
		}
		
		// Replaces this slot's entry before AddButtonToArray searches for the first slot with id
		// 255.
		color_buttons_array[id] = new ColorButtonInfo();
		
		AddButtonToArray(cb, id);
		
		// The width left after both side margins, split into six columns. With Screen.width 1080
		// and global_offset_left 0.05, this gives (1080 - 108) / 6 = 162.
		float size = (Screen.width - Screen.width * Board.instance.global_offset_left * 2) / 6f;

		float tmp_pos = Board.instance.NewPosition(size, 0, id, size).x;
		// Only x is used as the slide target. y stores the column size.
		start_color_button_position[id] = new Vector2(tmp_pos, size);
		
		// Parked at local x 5, off to the right, until ShowButtons slides it in.
		pixel.transform.localPosition = new Vector3(5, 0, 10);
		
		iTween.Init(pixel);
	}
	
	/// <summary>
	/// Slides the six buttons in from left to right, starting 0.1 seconds apart, each move lasting
	/// 0.5 seconds. Reload's StopAllCoroutines can cut the sequence short.
	/// </summary>
	public IEnumerator ShowButtons()
	{
		for(byte i = 0; i < 6; i++)
		{
			iTween.MoveTo(color_buttons_array[i].button.gameObject, iTween.Hash(
				"x", start_color_button_position[i].x, 
				"time", 0.5f, 
					"islocal", true, 
				"easetype", iTween.EaseType.easeInOutSine));
			
			yield return new WaitForSeconds( 0.1f );
		}
	}
	
	/// <summary>
	/// Creates the button for a colour returning to the bar at the given slot and places it where
	/// its entry starts. ClickColor then tweens every slot to its layout x.
	/// </summary>
	private void CreateLast(byte id, byte index, bool pvp = false)
	{
		var pixel = Instantiate(Board.instance.pixel_prefab) as GameObject;
		var cb = pixel.AddComponent<ColorButton>();
		
		pixel.transform.parent = color_buttons;
		pixel.name = Colors.instance.ColorById(id);
		
		if(game_level.number != -20)
		{
			cb.SetId(id, false);
		}
		else
		{
			cb.SetId(id, true);
		}
		
		color_buttons_array[index] = new ColorButtonInfo();
		color_buttons_array[index].id = id;
		color_buttons_array[index].button = cb;
		
		// The switch overrides this start. Slot 0 enters from x -4, slots 3 and 4 enter from x 4,
		// and slot 2 appears in place at the five-slot middle position.
		float start_x = index == 0 ? -4 : 4;
		
		switch(index)
		{
		case 0:
			start_x = -4f;
			break;
		case 2:
			start_x = color_button_position[2].x;
			break;
		case 4:
			start_x = 4f;
			break;
		case 3:
			start_x = 4f;
			break;
		}
		
		if(!pvp)
		{
			pixel.transform.localPosition = new Vector3(start_x, 0, 10);
		} 
		else 
		{
			pixel.transform.localPosition = new Vector3(start_x, 0, 10);
		}
		
		// Slot 2 starts at zero scale because ClickColor grows it in place instead of sliding it.
		if(index == 2)
		{
			pixel.transform.localScale = new Vector3(0f, 0f, 1f);
		}
		
		iTween.Init(pixel);
	}
	
	/// <summary>
	/// Makes the back key do nothing while keeping that state. Back clears method and calls this,
	/// and this sets method back to SetNothing. Every later press does the same until another
	/// screen sets method.
	/// </summary>
	public void SetNothing()
	{
		method = "SetNothing";
	}
	
	/// <summary>
	/// Computes the five-slot and four-slot x positions across the same margin-trimmed width. With
	/// 972 usable pixels, the columns are 194.4 and 243 pixels wide.
	/// </summary>
	private void FillColorPosition(bool four = true)
	{
		float step = 0f;
		float tmp = 0f;
		
		step = (Screen.width - Screen.width * Board.instance.global_offset_left * 2) / 5f;
		
		for(byte i = 0; i < 5; i++)
		{
			tmp = Board.instance.NewPosition(step, 0, i, step).x;
			color_button_position[i] = new Vector2(tmp, 0f);
		}
		
		step = (Screen.width - Screen.width * Board.instance.global_offset_left * 2) / 4f;
		
		for(byte i = 0; i < 4; i++)
		{
			tmp = Board.instance.NewPosition(step, 0, i, step).x;
			color_mini_button_position[i] = new Vector2(tmp, 0f);
		}
	}
	
	/// <summary>
	/// Stores the button in the first slot whose id is 255, the empty-slot marker. If no slot has
	/// that id, the button is not recorded.
	/// </summary>
	private void AddButtonToArray(ColorButton color_button, byte id)
	{
		for(byte i = 0; i < 6; i++)
		{
			if(color_buttons_array[i].id == 255)
			{
				color_buttons_array[i].id = id;
				color_buttons_array[i].button = color_button;
				break;
			}	
		}
	}
	
	/// <summary>
	/// iTween update callback that writes to game_camera, while CameraColor writes to Camera.main.
	/// </summary>
	private void OnUpdateColor(Color value) 
	{
        game_camera.backgroundColor = value;
    }
	
	/// <summary>
	/// Restores full opacity on every board pixel's coloured sprite and keeps its colour.
	/// </summary>
	public void NormalColor()
	{
		foreach(Transform t in gui_elems[1].transform)
		{
			Color c = t.gameObject.GetComponent<Pixel>().colored_sprite.color;
			t.gameObject.GetComponent<Pixel>().colored_sprite.color = new Color(c.r, c.g, c.b,1f);
		}
	}
	
	/// <summary>
	/// Starts the tutorial. It parks the finger below the screen, shows the tap prompt and begins
	/// the Blue, Red, Yellow, Violet, Blue, Green, Yellow walkthrough. Each MoveX method points at
	/// a button and hands it a callback. That callback waits 0.35 seconds and invokes the next
	/// MoveX.
	/// </summary>
	void FirtTutorial()
	{
		finger.transform.position = new Vector3(0, -10, 0);
		
		tutLabel.text = LocalizationText.GetText("taptoplay");
		
		Invoke("MoveBlue1", 0.35f);
	}
	
	/// <summary>
	/// Finds the button by colour name and gives it its colour id again, together with the callback
	/// to run on press. It then moves the finger just below the button: a button at (1, -3) gets
	/// finger targets (1.08, -3.6) and then (1.08, -3.8).
	/// </summary>
	void Move(string color, System.Action on_press)
	{
		var t = color_buttons.GetChild(0);
		
		t = color_buttons.FindChild(color);
		
		t.GetComponent<ColorButton>().SetId(Colors.instance.IdByColor(color), on_press);
		
		finger.MoveToAndFinger(new Vector2(t.position.x + 0.08f, t.position.y - 0.6f), new Vector2(t.position.x + 0.08f, t.position.y - 0.8f), 0f, 0f, 0.4f);
	}
	
	/// <summary>
	/// Points at the start cell, then goes back to the blue step after eight seconds.
	/// </summary>
	void MoveCell()
	{
		var c = GameController.instance.start_pixel.transform.position;
		
		finger.MoveToAndFinger(new Vector2(c.x + 0.08f, c.y - 0.6f), new Vector2(c.x + 0.08f, c.y - 0.8f), 0f, 0f, 0.4f);
		
		Invoke("MoveBlue1", 8f);
	}
	
	
	void MoveBlue1()
	{
		// Slides the tutorial window to local y 5.23 over one second as the walkthrough begins.
		iTween.MoveTo(tutWindow, iTween.Hash("y", 5.23f, "time", 1, "islocal", true));
		Move("Blue", new System.Action(Blue1));
	}
	
	void Blue1()
	{
		Invoke("MoveRed1", 0.35f);
	}
	
	void MoveRed1()
	{
		tutLabel.text = LocalizationText.GetText("clickred");
		Move("Red", new System.Action(Red1));
	}
	
	void Red1()
	{
		Invoke("MoveYellow1", 0.35f);
	}
	
	void MoveYellow1()
	{
		tutLabel.text = LocalizationText.GetText("clickyellow");
		Move("Yellow", new System.Action(Yellow1));
	}
	
	void Yellow1()
	{
		Invoke("MoveViolet1", 0.35f);
	}
	
	void MoveViolet1()
	{
		tutLabel.text = LocalizationText.GetText("clickviolet");
		Move("Violet", new System.Action(Violet1));
	}
	
	void Violet1()
	{
		Invoke("MoveBlue2", 0.35f);
	}
	
	void MoveBlue2()
	{
		tutLabel.text = LocalizationText.GetText("clickblue2");
		Move("Blue", new System.Action(Blue2));
	}
	

    void Blue2()
    {
        Invoke("MoveGreen1", 0.35f);
    }

    void MoveGreen1()
    {
        tutLabel.text = LocalizationText.GetText("clickgreen1");
        Move("Green", new System.Action(Green1));
    }

    void Green1()
    {
        Invoke("MoveYellow2", 0.35f);
    }

    void MoveYellow2()
    {
        tutLabel.text = LocalizationText.GetText("clickyellow2");
        Move("Yellow", new System.Action(Yellow2));
    }



	
	/// <summary>
	/// Ends the first walkthrough. It hides the finger, loads level 1 and slides the tutorial
	/// window off over three seconds.
	/// </summary>
	void Yellow2()
	{
		finger.HideFinger();
		StartCoroutine(LoadGame.instance.Load(1, false));
		
		iTween.MoveTo(tutWindow, iTween.Hash("y", -6f, "time", 3, "islocal", true));
	}
	
	
	/// <summary>
	/// A second chain, Violet, Green, Orange, Yellow, Blue, with the same 0.35-second spacing.
	/// BlueClicked ends it by loading level 1 without moving the tutorial window.
	/// </summary>
	public void VioletClicked()
	{
		Invoke("MoveGreen", 0.35f);
	}
	
	void MoveGreen()
	{
		Move("Green", new System.Action(GreenClicked));
	}
	
	public void GreenClicked()
	{
		Invoke("MoveOrange", 0.35f);
	}
	
	void MoveOrange()
	{
		Move("Orange", new System.Action(OrangeClicked));
	}
	
	public void OrangeClicked()
	{
		Invoke("MoveYellow", 0.35f);
	}
	
	void MoveYellow()
	{
		Move("Yellow", new System.Action(YellowClicked));
	}
	
	public void YellowClicked()
	{
		Invoke("MoveBlue", 0.35f);
	}
	
	void MoveBlue()
	{
		Move("Blue", new System.Action(BlueClicked));
	}
	
	public void BlueClicked()
	{
		finger.HideFinger();
		StartCoroutine(LoadGame.instance.Load(1, false));
	}
	
	public GameObject tutWindow;
	public tk2dTextMesh tutLabel;
	
	public tk2dTextMesh success_steps;
	public tk2dTextMesh success_task;
	
	public tk2dTextMesh failure_label;
	
	public BoxCollider donateLoosingButton;
	
	public tk2dCameraAnchor buttonsAnchor;
	
	public FingerTutorial finger;
	
	/// <summary>
	/// Press counters compared with AdController frequencies. successCounter counts next-level
	/// presses, retryCounter is shared by all three replay handlers, and refreshCounter counts
	/// reloads. Each check adds one to the count, so a frequency of n shows an ad on the nth, 2nth
	/// and later presses. A frequency of 0 or less never shows one.
	/// </summary>
	private int successCounter = 0;
	private int retryCounter = 0;
	private int refreshCounter = 0;
	
	
	/// <summary>
	/// Button groups on the bonus window. OpenBonusWindow shows one by scaling it to 1 and hides
	/// the other at scale 0.
	/// </summary>
	public Transform bonusLastButtons;
	public Transform normalLastButtons;
	
	public void ExitGame()
	{
		MyAnalitics.instance.SendScreen("ExitGameByIcon");
		GameSounds.instance.ClickNegative();
		Application.Quit();
	}
	
	public void ShowMainMenu()
	{
        MyAnalitics.instance.SendScreen("MainMenu");
		
		iTween.MoveTo(main_menu_label, iTween.Hash("x", 0, "y", 2.5f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInOutBack));
		iTween.MoveTo(main_menu_play, iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInOutBack));
		
		ExitButton(true);
		// A back press on the main menu quits through exit.
		method = "exit";
	}
	
	void exit()
	{
		Application.Quit();
	}
	
	public void HideMainMenu()
	{
        MyAnalitics.instance.SendScreen("Game");

		iTween.MoveTo(main_menu_label, iTween.Hash("y", 15f, "time", 2, "islocal", true));
		iTween.MoveTo(main_menu_play, iTween.Hash("y", 15, "time", 2, "islocal", true));
		
		// Only the first hide of the main menu changes this flag.
		firstMove = false;
		ExitButton(false);
	}
	
	/// <summary>
	/// The first launch goes straight to level 1 and writes the FirstLaunch key, so every later
	/// launch opens the level list instead.
	/// </summary>
	public void StartFirstLevel()
	{
		HideMainMenu();
		gui_elems[2].transform.localPosition = new Vector3(-5f, 1.2f, 0f);
		
		if(!DataBase.instance.Has("FirstLaunch"))
		{
			GameController.instance.Request(1);
			DataBase.instance.Set("FirstLaunch", "false");
		}
		else
		{
			OpenLevels();
		}
	}
	
	/// <summary>
	/// id 0 is the left back button, and any other value is the right one.
	/// </summary>
	public void ShowBackButton(byte id = 0)
	{
		if(id == 0)
		{
			iTween.MoveTo(left_button, iTween.Hash("x", 0.36f, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(right_button, iTween.Hash("x", -0.2f, "time", speed, "islocal", true));
		}
	}
	
	/// <summary>
	/// Toggling the collider along with the slide keeps the reload button from taking presses while
	/// hidden.
	/// </summary>
	public void ReloadButton(bool state)
	{
		if(state)
		{
			gui_elems[6].transform.FindChild("Button").GetComponent<BoxCollider>().enabled = true;
			iTween.MoveTo(gui_elems[6], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true));
		}
		else
		{
			gui_elems[6].transform.FindChild("Button").GetComponent<BoxCollider>().enabled = false;
			iTween.MoveTo(gui_elems[6], iTween.Hash("x", 1, "y", 0, "time", speed, "islocal", true));
		}
	}
	
	public void HideBackButton(byte id = 0)
	{
		if(id == 0)
		{
			iTween.MoveTo(left_button, iTween.Hash("x", -1, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(right_button, iTween.Hash("x", 1, "time", speed, "islocal", true));
		}
	}
	
	/// <summary>
	/// The exit button shows at local x 1 and hides at -1.
	/// </summary>
	public void ExitButton(bool state)
	{
		if(state == false)
		{
			iTween.MoveTo(gui_elems[27], iTween.Hash("x", -1, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(gui_elems[27], iTween.Hash("x", 1, "time", speed, "islocal", true));
		}
	}
	
	/// <summary>
	/// StarIcon, LevelIcon and CoinIcon share a pattern: local y 0 shows the icon and y 3 moves it
	/// up out of view.
	/// </summary>
	public void StarIcon(bool state)
	{
		if(state)
		{
			iTween.MoveTo(gui_elems[7], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(gui_elems[7], iTween.Hash("x", 0, "y", 3, "time", speed, "islocal", true));
		}
	}
	
	public void LevelIcon(bool state)
	{
		if(state)
		{
			iTween.MoveTo(gui_elems[33], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(gui_elems[33], iTween.Hash("x", 0, "y", 3, "time", speed, "islocal", true));
		}
	}
	
	public void CoinIcon(bool state)
	{
		if(state)
		{
			iTween.MoveTo(gui_elems[30], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true));
		}
		else
		{
			iTween.MoveTo(gui_elems[30], iTween.Hash("x", 0, "y", 3, "time", speed, "islocal", true));
		}
	}

	/// <summary>
	/// Opens the in-game menu. In moves mode it first freezes the timer, stops the camera tween
	/// named countdown, restores the fixed background colour and stops the timer sound.
	/// </summary>
	public void Pause()
	{
		if(level.game_type == GameType.moves)
		{
			GameController.instance.PauseTimer();
			iTween.StopByName(Camera.main.gameObject, "countdown");
			Camera.main.backgroundColor = new Color32(247, 242, 229, 255);
			GameSounds.instance.StopTimer();
		}
		
		MyAnalitics.instance.SendScreen("MainMenu");
		
		// The menu is set at x 10 first, so it slides in from the right while the game panels
		// leave to the left.
		main_menu_label.transform.localPosition = new Vector3(10f, 2.5f, 0f);
		main_menu_play.transform.localPosition = new Vector3(10f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", speed, "islocal", true));

		var easeType = iTween.EaseType.easeInOutBack;

		iTween.MoveTo(main_menu_label, iTween.Hash("x", 0f, "time", speed, "islocal", true, "easetype", easeType));
		iTween.MoveTo(main_menu_play, iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", easeType, "oncompletetarget", this.gameObject, "oncomplete", "WaitForExit"));
		
		HideBackButton(0);
		ShowBackButton(1);
		
		ExitButton(true);
		
		// Back is ignored until the menu finishes sliding. WaitForExit then sets it to quit.
		method = "null";
		
		ReloadButton(false);
		GameSounds.instance.ClickNegative();

        AdmobController.instance.HideBanner();

		GameSounds.instance.MainTheme();
	}
	
	void WaitForExit()
	{
		method = "exit";
	}
	
	/// <summary>
	/// Reverses Pause: it resumes the moves-mode timer and brings the game panels back. A back
	/// press then pauses again.
	/// </summary>
	public void Return()
	{
		if(level.game_type == GameType.moves)
		{
			GameController.instance.ResumeTimer();
		}
		
		MyAnalitics.instance.SendScreen("Game");
		iTween.MoveTo(main_menu_label, iTween.Hash("x", 10f, "time", speed, "islocal", true));
		iTween.MoveTo(main_menu_play, iTween.Hash("x", 10, "time", speed, "islocal", true));
		
		var easeType = iTween.EaseType.easeInOutBack;
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", easeType));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true, "easetype", easeType));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", easeType));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true, "easetype", easeType));
		
		ExitButton(false);
		
		HideBackButton(1);
		ShowBackButton(0);
		
		method = "Pause";
		
		ReloadButton(true);
		GameSounds.instance.Click();

        AdmobController.instance.ShowBanner();

		GameSounds.instance.SmoothStopMusic();
	}
	
	/// <summary>
	/// Does nothing for the tutorial level -20. The steps line sits at y 0.24 to leave room for the
	/// task line, and at 0.06 when no task is needed.
	/// </summary>
	public void Success(short steps, bool task, bool need_task)
	{
		if(level.number == -20) return;
		
		success_steps.text = LocalizationText.GetText("steps") + " " + steps;
		
		if(need_task)
		{
			success_task.text = LocalizationText.GetText("task") + " " + (task ? LocalizationText.GetText("achived") : LocalizationText.GetText("notachived"));
			success_steps.transform.localPosition = new Vector3(0.01000023f, 0.24f, -1f);
		}
		else
		{
			success_task.text = string.Empty;
			success_steps.transform.localPosition = new Vector3(0.01000023f, 0.06f, -1f);
		}
		
        HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		StarIcon(true);
		
		if(level.game_type == GameType.Adventure)
		{
			LevelIcon(true);
		}
		
		// Panel 1 is snapped off screen at once, so its slide below starts already at its end
		// point.
		gui_elems[1].transform.localPosition = new Vector3(-10f, 0f, 1f);
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		// The success panel pops in from zero scale with a bounce.
		gui_elems[4].transform.localScale = new Vector3(0f, 0f, 1f);
		gui_elems[4].transform.localPosition = new Vector3(0f, 0f, 0f);
		
		iTween.ScaleTo(gui_elems[4], iTween.Hash("x", 1, "y", 1, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		method = "SuccessReplay";
		
		DestroyLevel(true);

		MyAnalitics.instance.SendScreen("SuccessAdventure");
	}
	
	void DestroyLevel(bool fast = false)
	{
		LoadGame.instance.ClearLevel(fast);
	}
	
	/// <summary>
	/// Replays after a win. retryCounter is incremented after the check, so with fail = 3 the
	/// first ad plays on the third replay, as on the other replay paths.
	/// </summary>
	void SuccessReplay()
	{
		FixBoard();
		
		iTween.MoveTo(gui_elems[4], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		ReloadButton(true);
		StarIcon(false);
		LevelIcon(false);
		
		GameController.instance.Restart();

		GameSounds.instance.Click();

		if(AdController.instance.info.fail > 0 && (retryCounter + 1) % AdController.instance.info.fail == 0)
		{
			AdmobController.instance.ShowInterstitial();
		}
		retryCounter++;
	}
	
	/// <summary>
	/// Example with info.level 3: successCounter values 0 and 1 give 1 % 3 and 2 % 3, so no ad. At
	/// 2 the check is 3 % 3 = 0, so the third next-level press shows one.
	/// </summary>
	void SuccessNext()
	{
		FixBoard();
		
		iTween.MoveTo(gui_elems[4], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		StarIcon(false);
		LevelIcon(false);
		GameController.instance.Next();
		GameSounds.instance.LevelSelect();
		
		if(AdController.instance.info.level > 0 && (successCounter + 1) % AdController.instance.info.level == 0)
		{
			AdmobController.instance.ShowInterstitial();
		}
		
		successCounter++;
	}
	
	/// <summary>
	/// Leaves the success screen for the main menu. It clears the level, hides every in-game button
	/// and icon, and stops the banner.
	/// </summary>
	public void SuccessMenu()
	{
		AdmobController.instance.HideBanner();

		LoadGame.instance.ClearLevel(false);
		
		ShowMainMenu();
		
		HideBackButton(0);
		HideBackButton(1);
		StarIcon(false);
		ReloadButton(false);
		LevelIcon(false);
		
		iTween.MoveTo(gui_elems[4], iTween.Hash("x", -10, "time", speed, "islocal", true));
		GameSounds.instance.ClickNegative();

		GameSounds.instance.MainTheme();
	}
	
	/// <summary>
	/// With pvp set, it uses the battle failure panel 31 and skips the lose analytics, the coin
	/// icon and the level icon. Otherwise panel 5 is used.
	/// </summary>
	public void Failure(bool pvp = false)
	{
		MyAnalitics.instance.SendScreen("Failure");
		
		int menu_number = 5;
		
		HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		if(!pvp)
		{
			if(level.game_type == GameType.Adventure)
			{
				LevelIcon(true);
			}
			MyAnalitics.instance.StepsSendLose(level.number, GameController.instance.replay_counter);
		
			CoinIcon(true);
			
			menu_number = 5;
		}
		else
		{
			menu_number = 31;
		}
		
		gui_elems[menu_number].transform.localPosition = new Vector3(10f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		gui_elems[menu_number].transform.localScale = new Vector3(0f, 0f, 1f);
		gui_elems[menu_number].transform.localPosition = new Vector3(0f, 0f, 0f);
		
		// EnableDonateLoosingCollider runs when the pop-in ends, so the buy-steps button works
		// only once the panel is fully shown. The replay and menu handlers switch it off again.
		iTween.ScaleTo(gui_elems[menu_number], iTween.Hash(
			"x", 1, 
			"y", 1, 
			"time", speed, 
			"islocal", true, 
			"easetype", iTween.EaseType.easeOutBounce,
			"oncompletetarget", this.gameObject,
			"oncomplete", "EnableDonateLoosingCollider"));
		
		method = "FailureMenu";
	}
	
	/// <summary>
	/// Sends both failure panels away, because either one may be showing, and restarts the level.
	/// </summary>
	public void FailureReplay()
	{
		FixBoard();
		
		CoinIcon(false);
		
		LevelIcon(false);
		
		iTween.MoveTo(gui_elems[5], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[31], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		GameController.instance.Restart();
		
		GameSounds.instance.Click();
		
		donateLoosingButton.enabled = false;
		
		int adCount = 1;
		
		// Moves mode falls to the default here and uses info.refresh. The count is shared with the
		// success replays: with adCount 2 and retryCounter already at 3, (3 + 1) % 2 = 0, so an ad
		// shows.
		switch(GameController.instance.game_type)
		{
			case GameType.Adventure:
				adCount = AdController.instance.info.fail;
				break;
			
			case GameType.bot_pvp:
				adCount = AdController.instance.info.finishBattle;
				break;
			
			case GameType.free_game:
			case GameType.player_pvp:
				adCount = AdController.instance.info.finishBattle;
				break;
			
			default:
				adCount = AdController.instance.info.refresh;
				break;
		}
		
		
		if(adCount > 0 && (retryCounter + 1) % adCount == 0)
		{
			AdmobController.instance.ShowInterstitial();
		}
		
		retryCounter++;
	}
	
	/// <summary>
	/// Leaves the failure screen for the main menu. Both failure panels go, and the buy-steps
	/// button is switched off.
	/// </summary>
	public void FailureMenu()
	{
		CoinIcon(false);
		
		LoadGame.instance.ClearLevel(false);
		
		ShowMainMenu();
		
		HideBackButton(0);
		HideBackButton(1);
		LevelIcon(false);
		
		ReloadButton(false);
		
		iTween.MoveTo(gui_elems[5], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[31], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		GameSounds.instance.ClickNegative();

		GameSounds.instance.MainTheme();
		
		donateLoosingButton.enabled = false;
		
		AdmobController.instance.HideBanner();
	}
	
	private void EnableDonateLoosingCollider()
	{
		donateLoosingButton.enabled = true;
	}
	
	/// <summary>
	/// Brings the game back after a paid continue. Panels 1 and 3 are snapped to x 10 so they slide
	/// in from the right, panel 2 drops in from y 2, and back pauses again.
	/// </summary>
	private void ReturnToLevel()
	{
		CoinIcon(false);
		iTween.MoveTo(gui_elems[5], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		gui_elems[1].transform.localPosition = new Vector3(10, gui_elems[1].transform.localPosition.y, 1);
		gui_elems[3].transform.localPosition = new Vector3(10, gui_elems[3].transform.localPosition.y, 1);
		
		LevelIcon(false);
		
		gui_elems[2].transform.localPosition = new Vector3(0, 2f, 1f);
		
		ShowBackButton(0);
		method = "Pause";
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", 0, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "y", 0, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", 0, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", 0, "time", speed, "islocal", true));
		
		GameSounds.instance.Click();
	}
	
	/// <summary>
	/// Needs at least 500 gold, read from the stored Gold text with int.Parse, which throws if that
	/// text is not a number. With enough gold the level resumes before Shop.Buy3Steps runs.
	/// Otherwise the in-game shop opens.
	/// </summary>
	public void DONATE_AddThreeSteps()
	{
		int gold = int.Parse(DataBase.instance.Get("Gold"));
		if(gold >= 500)
		{
			ReturnToLevel();
			GameController.instance.DONATE_ReturnToGame();
			Shop.instance.Buy3Steps();
			GameSounds.instance.Donate();
		}
		else
		{
			OpenShopFromGame();
		}
	}
	
	/// <summary>
	/// The failure panel moves up out of the way while the shop rises from below. Back closes this
	/// shop and not the failure screen.
	/// </summary>
	private void OpenShopFromGame()
	{
		MyAnalitics.instance.SendScreen("Shop");

        AdmobController.instance.HideBanner();
		
		LevelIcon(false);
		CoinIcon(false);
		
		iTween.MoveTo(gui_elems[5], iTween.Hash("y", 10, "time", speed, "islocal", true));
		
		gui_elems[28].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[32].transform.localPosition = new Vector3(0.32f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[28], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseGameShop";
		GameSounds.instance.Click();
	}
	
	/// <summary>
	/// Reverses OpenShopFromGame: the shop drops away and the failure panel and its icons return.
	/// </summary>
	public void CloseGameShop()
	{
		LevelIcon(true);

        AdmobController.instance.ShowBanner();

		iTween.MoveTo(gui_elems[28], iTween.Hash("y", -15, "time", 2, "islocal", true));
		gui_elems[32].transform.localPosition = new Vector3(-1f, 0, 0f);
		CoinIcon(true);
		iTween.MoveTo(gui_elems[5], iTween.Hash("y", 0, "time", speed, "islocal", true));
		GameSounds.instance.ClickNegative();
	}
	
	/// <summary>
	/// StopAllCoroutines ends every coroutine this object started, including ShowButtons and an AI
	/// move in progress. The restart waits for panel 1's half-second slide to finish, through
	/// ReloadComplite.
	/// </summary>
	public void Reload()
	{
		StopAllCoroutines();
		
		HideBackButton(0);
		
		ReloadButton(false);
		
		iTween.MoveTo(gui_elems[2], iTween.Hash("y", 1, "time", 0.5f, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", 0.5f, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", 0.5f, "islocal", true));
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", 0.5f, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "ReloadComplite"));
		
		GameSounds.instance.Lose();
		
		int adCount = 1;
		
		switch(GameController.instance.game_type)
		{
			case GameType.Adventure:
				adCount = AdController.instance.info.refresh;
				break;
			
			case GameType.bot_pvp:
				adCount = AdController.instance.info.refreshBattle;
				break;
			
			case GameType.free_game:
			case GameType.player_pvp:
				adCount = AdController.instance.info.refreshBattle;
				break;
			
			case GameType.moves:
				adCount = AdController.instance.info.timeModeRefresh;
				break;
			
			default:
				adCount = AdController.instance.info.refresh;
				break;
		}
		
		if(adCount > 0 && (refreshCounter + 1) % adCount == 0)
		{
			AdmobController.instance.ShowInterstitial();
		}
		
		refreshCounter++;
	}
	
	private void ReloadComplite()
	{
		GameController.instance.Restart();
	}

	/// <summary>
	/// Wipes all PlayerPrefs data and quits.
	/// </summary>
	public void Clear()
	{
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
	
	/// <summary>
	/// Opens the level list from the main menu and clears any loaded level. Back then closes the
	/// list.
	/// </summary>
	public void OpenLevels()
	{
		MyAnalitics.instance.SendScreen("Levels");

		scroll.enabled = true;
		Events.OnLevelButtons();

		HideBackButton(1);
		HideBackButton(0);
		StarIcon(true);

        // The list starts 10 units below and the arrow at x -1, so both slide in over two seconds.
        gui_elems[8].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[9].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		ScrollLevelController.instance.Check();
		LoadGame.instance.ClearLevel(false);
		
		iTween.MoveTo(gui_elems[8], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[9], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseLevels";

		scroll.FixIndicator();
		GameSounds.instance.Click();
	}
	
	public void CloseLevels()
	{
		scroll.enabled = false;
		iTween.MoveTo(gui_elems[8], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[9], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		
		ShowMainMenu();
		
		StarIcon(false);	
		
		GameSounds.instance.ClickNegative();
	}
	
	/// <summary>
	/// Once the list leaves to the left, HideYLevels drops it to y -10. CloseBonusWindowFinish
	/// reads that value as the list being closed.
	/// </summary>
	public void HideLevels()
	{
		scroll.enabled = false;
		
		iTween.MoveTo(gui_elems[8], iTween.Hash("x", -25, "y", 0, "time", speed, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "HideYLevels"));
		iTween.MoveTo(gui_elems[9], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		StarIcon(false);
	}
	
	private void HideYLevels()
	{
		gui_elems[8].transform.localPosition = new Vector3(-15f, -10f, 0f);
	}

	public void HideFight()
	{
		iTween.MoveTo(gui_elems[21], iTween.Hash("x", -10, "y", 0, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[22], iTween.Hash("x", -1, "y", 0, "time", speed, "islocal", true));
		
		StarIcon(false);
	}
	
	/// <summary>
	/// Stops any tween on the three game panels and snaps them to their in-game spots, so a replay
	/// does not inherit a half-finished slide.
	/// </summary>
	public void FixBoard()
	{
		iTween.Stop(gui_elems[1]);
		gui_elems[1].transform.localPosition = new Vector3(0, 0, 0);
		
		iTween.Stop(gui_elems[2]);
		gui_elems[2].transform.localPosition = new Vector3(-1, 1.02f, 0);
		
		iTween.Stop(gui_elems[3]);
		gui_elems[3].transform.localPosition = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// For example, 12 stars with 60 levels shows "12/60".
	/// </summary>
	public void SetBonusStars(int stars)
	{
		bonus_stars.text = stars.ToString() + "/" + GameController.instance.levels_count;
	}
	
	public void BackButtonCollider(bool state)
	{
		left_button.transform.FindChild("arrow").GetComponent<BoxCollider>().enabled = state;
	}
	
	/// <summary>
	/// If nextlevel is below levels_count and its saved record begins with '1' or '2', the normal
	/// buttons show. Otherwise the bonus buttons show.
	/// </summary>
	public void OpenBonusWindow(string text, int nextlevel)
	{
		MyAnalitics.instance.SendScreen("NeedTasksForBonusLevel");
		next_from_bonus = nextlevel;
		
		string save = DataBase.instance.Get("Level" + nextlevel);
		
		if(nextlevel < GameController.instance.levels_count && (save[0] == '1' || save[0] == '2'))
		{
			bonusLastButtons.transform.localScale = new Vector3(0f, 0f, 1f);
			normalLastButtons.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			bonusLastButtons.transform.localScale = new Vector3(1f, 1f, 1f);
			normalLastButtons.transform.localScale = new Vector3(0f, 0f, 1f);
		}
		
		// The window is placed at the origin in front of the board and faded in over 0.2 seconds.
		gui_elems[11].transform.position = new Vector3(0f, 0f, -5f);
		gui_elems[11].transform.FindChild("counter").GetComponent<tk2dTextMesh>().text = text;
		
		iTween.ColorTo(gui_elems[11], iTween.Hash("a", 1, "time", 0.2f, "includechildren", true));
		
		method = "CloseBonusWindow";
	}
	
	/// <summary>
	/// Makes back do nothing at once. The fade-out's completion resets it to "null", and the level
	/// loads 0.4 seconds later through LoadAfterDelay.
	/// </summary>
	public void OpenNextLevelFromBonus()
	{
		iTween.ColorTo(gui_elems[11], iTween.Hash("a", 0, "time", 0.2f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "CloseBonusWindowFinishWithoutLevels"));
		
		instance.SetNothing();
		
		FixBoard();
		
		iTween.Stop(gui_elems[8]);
		iTween.Stop(gui_elems[9]);
		iTween.Stop(gui_elems[4]);
		
		gui_elems[4].transform.localPosition = new Vector3(-10f, 0f, 0f);
		
		StarIcon(false);
		LevelIcon(false);
		
		scroll.enabled = false;
		
		gui_elems[8].transform.localPosition = new Vector3(-15f, -10f, 0f);
		gui_elems[9].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		gui_elems[18].transform.localPosition = new Vector3(-10f, 0f, 0f);
		gui_elems[19].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		StarIcon(false);
		GameSounds.instance.LevelSelect();
		
		Invoke("LoadAfterDelay", 0.4f);
	}
	
	/// <summary>
	/// Requests the level OpenBonusWindow was given, the level after the bonus level.
	/// </summary>
	int next_from_bonus;
	void LoadAfterDelay()
	{
		GameController.instance.Request(next_from_bonus);
	}
	
	public void CloseBonusWindow()
	{
		iTween.ColorTo(gui_elems[11], iTween.Hash("a", 0, "time", 0.2f, "includechildren", true, "oncompletetarget", this.gameObject, "oncomplete", "CloseBonusWindowFinish"));
		GameSounds.instance.ClickNegative();

        AdmobController.instance.HideBanner();
	}

	/// <summary>
	/// Parks the window off screen at (20, 20). A level list still at y 0 means the window was
	/// opened over it, so back goes on to close the list. Otherwise the success panel leaves and
	/// the list opens.
	/// </summary>
	void CloseBonusWindowFinish()
	{
		gui_elems[11].transform.position = new Vector3(20f, 20f, -5f);
		
		if(gui_elems[8].transform.localPosition.y == 0)
		{
			method = "CloseLevels";
		}
		else
		{
			iTween.MoveTo(gui_elems[4], iTween.Hash("x", -10, "time", speed, "islocal", true));
			OpenLevelsFromGame();
		}
	}
	
	private void CloseBonusWindowFinishWithoutLevels()
	{
		gui_elems[11].transform.position = new Vector3(20f, 20f, -5f);
		method = "null";
	}
	
	/// <summary>
	/// Like OpenLevels but reached from a finished game. It also hides the back and reload buttons
	/// and leaves back set to "null".
	/// </summary>
	private void OpenLevelsFromGame()
	{
		HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		scroll.enabled = true;
		Events.OnLevelButtons();
		StarIcon(true);

        gui_elems[8].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[9].transform.localPosition = new Vector3(-1f, 0f, 0f);
        ScrollLevelController.instance.Check();
		LoadGame.instance.ClearLevel(false);
		
		iTween.MoveTo(gui_elems[8], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[9], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseLevels";
		scroll.FixIndicator();
		
		method = "null";

	}
	
	/// <summary>
	/// The next button bounces in from the right. From level 10 on, the rate prompt is also shown.
	/// </summary>
	public void ShowNextAfterAnimationButton()
	{
		gui_elems[12].transform.localPosition = new Vector3(10, 0, -1);
		
		iTween.MoveTo(gui_elems[12], iTween.Hash("x", 0, "time", speed, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));

	    if (level.number >= 10)
	    {
            NativePlugin.instance.ShowRateMe(); 
	    }
	}
    
    public void NextAfterAnimation()
	{
		iTween.MoveTo(gui_elems[12], iTween.Hash("x", -10, "time", speed, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		GameController.instance.AfterAnimationButton();
	}
	
	public void CompliteMenu()
	{
		AdmobController.instance.HideBanner();

		LoadGame.instance.ClearLevel(false);
		
		ShowMainMenu();
		
		HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		iTween.MoveTo(gui_elems[17], iTween.Hash("x", -10, "time", speed, "islocal", true));
	}
	
	public void CompliteMark()
	{
	    NativePlugin.instance.ShowRateMe();
	}
	
	/// <summary>
	/// Shows the completion panel in place of the game panels and clears the level. Back then goes
	/// to the main menu.
	/// </summary>
	public void ShowCompliteMenu()
	{
	    MyAnalitics.instance.SendScreen("GameComplitedMenu");
	    MyAnalitics.instance.SendGameComplited();
		
		HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		gui_elems[17].transform.localPosition = new Vector3(10f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		gui_elems[17].transform.localScale = new Vector3(0f, 0f, 1f);
		gui_elems[17].transform.localPosition = new Vector3(0f, 0f, 0f);
		
		iTween.ScaleTo(gui_elems[17], iTween.Hash("x", 1, "y", 1, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		method = "CompliteMenu";

		DestroyLevel(false);
	}
	
	/// <summary>
	/// Opens the free-game mode picker over a cleared level. Back closes it.
	/// </summary>
	public void OpenFreeGame()
	{
        MyAnalitics.instance.SendScreen("99Seconds");
		HideMainMenu();
		
		HideBackButton(1);
		HideBackButton(0);
		StarIcon(false);
		
		gui_elems[18].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[9].transform.localPosition = new Vector3(-1, 0, 0);
		
		LoadGame.instance.ClearLevel(false);
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseFreeGame";
		GameSounds.instance.Click();
	}
	
	public void CloseFreeGame()
	{
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		ShowMainMenu();
		
		GameSounds.instance.ClickNegative();
	}
	
	public void HideFreeGame()
	{
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "y", 0, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "y", 0, "time", speed, "islocal", true));
		GameSounds.instance.Click();
	}
	
	/// <summary>
	/// Each of the four free-game shapes requests its own negative level number, from -1 to -4.
	/// </summary>
	public void FreeGameCubic()
	{
		scroll.enabled = false;
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		GameSounds.instance.LevelSelect();
		
		GameController.instance.Request(-1);
	}
	
	public void FreeGameCircle()
	{
		scroll.enabled = false;
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		GameController.instance.Request(-2);
		GameSounds.instance.LevelSelect();
	}
	
	public void FreeGameHexagon()
	{
		scroll.enabled = false;
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		GameController.instance.Request(-3);
		GameSounds.instance.LevelSelect();
	}
	
	public void FreeGameRhombe()
	{
		scroll.enabled = false;
		
		iTween.MoveTo(gui_elems[18], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[19], iTween.Hash("x", -1, "time", speed, "islocal", true));
		
		GameController.instance.Request(-4);
		GameSounds.instance.LevelSelect();
	}
	
	public tk2dTextMesh additional_up;
	public tk2dTextMesh additional_down;
	public tk2dTextMesh highscore;
	
	/// <summary>
	/// Fills the extra-mode result panel for the given type and pops it in. For bot battles, param2
	/// "1" means the player won. For player battles, param2 fills the victory template.
	/// </summary>
	public void SuccessAdditionalModes(short steps, GameType type, string param1 = "", string param2 = "")
	{
        MyAnalitics.instance.SendScreen("Success" + type);
		
		if(type == GameType.free_game)
		{
			additional_up.text = LocalizationText.GetText("steps") + " " + steps;
			additional_up.transform.localPosition = new Vector3(0.01000023f, -0.03f, -1);
			additional_down.text = string.Empty;
			GameSounds.instance.Success();
		}
		else if(type == GameType.player_pvp)
		{
			additional_up.text = param1;
			additional_up.transform.localPosition = new Vector3(0.01000023f, 0.24f, -1);
			string tmp = LocalizationText.GetText("victory");
			tmp = tmp.Replace("@", param2);
			additional_down.text = tmp;
		}
		else if(type == GameType.bot_pvp)
		{
			additional_up.text = param1;
			additional_up.transform.localPosition = new Vector3(0.01000023f, 0.24f, -1);
			additional_down.text = param2 == "1" ? LocalizationText.GetText("youwin") : LocalizationText.GetText("youlose");
		}
		else if(type == GameType.moves)
		{
			steps_label.text = "0";
			MyAnalitics.instance.StepsSendVictory(-21, steps);
			
			// Example: with a stored best of 40 and 52 steps painted, 52 is saved under
			// timeModeStats. With 30 steps, 40 stays.
			string best_score = GetHighScores();
			
			// int.Parse throws if the stored best is not a number.
			int num = int.Parse(best_score);
			
			if(steps > num)
			{
				best_score = steps.ToString();
				DataBase.instance.Set("timeModeStats", best_score);
			}
			
			string high = LocalizationText.GetText("highscore");
			high = high.Replace("@", best_score);
			
			string painted = LocalizationText.GetText("painted");
			painted = painted.Replace("@", steps.ToString());
			
			// Called again so the main-menu high-score label shows the score just saved.
			GetHighScores();
			
			additional_up.text = painted;
			additional_up.transform.localPosition = new Vector3(0.01000023f, 0.16f, -1f);
			additional_down.transform.localPosition = new Vector3(0.01000023f, -0.35f, -1f);
			additional_down.text = high;
		}
		
		HideBackButton(0);
		HideBackButton(1);
		ReloadButton(false);
		
		iTween.MoveTo(gui_elems[1], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[3], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[10], iTween.Hash("x", -10, "time", speed, "islocal", true));
		
		gui_elems[20].transform.localScale = new Vector3(0f, 0f, 1f);
		gui_elems[20].transform.localPosition = new Vector3(0f, 0f, 0f);
		
		iTween.ScaleTo(gui_elems[20], iTween.Hash("x", 1, "y", 1, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		DestroyLevel(true);
		
		method = "SuccessAdditionalModesMenu";
	}
	
	/// <summary>
	/// Reads the stored best from timeModeStats, writes it into the high-score label and returns it
	/// as text.
	/// </summary>
	public string GetHighScores()
	{
		string steps = DataBase.instance.Get("timeModeStats");
		
		string high = LocalizationText.GetText("highscore");
		high = high.Replace("@", steps);

		highscore.text = high;
		
		return steps;
	}
	
	/// <summary>
	/// Restarts an extra mode. Battles use info.finishBattle and moves mode uses
	/// info.timeModeRetry, counted on the shared retryCounter.
	/// </summary>
	void SuccessAdditionalModesReplay()
	{
		FixBoard();
		
		iTween.MoveTo(gui_elems[20], iTween.Hash("x", -10, "time", speed, "islocal", true));
		iTween.MoveTo(gui_elems[2], iTween.Hash("x", 0, "time", speed, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
		
		ReloadButton(true);
		StarIcon(false);
		
		GameController.instance.Restart();

		GameSounds.instance.Click();
		
		int adCount = 1;
		
		switch(GameController.instance.game_type)
		{
			case GameType.bot_pvp:
				adCount = AdController.instance.info.finishBattle;
				break;
			
			case GameType.free_game:
			case GameType.player_pvp:
				adCount = AdController.instance.info.finishBattle;
				break;
			
			case GameType.moves:
				adCount = AdController.instance.info.timeModeRetry;
				break;
			
			default:
				adCount = AdController.instance.info.refresh;
				break;
		}
		
		
		if(adCount > 0 && (retryCounter + 1) % adCount == 0)
		{
			AdmobController.instance.ShowInterstitial();
		}
		
		retryCounter++;
	}
	
	void SuccessAdditionalModesMenu()
	{
		AdmobController.instance.HideBanner();

		iTween.MoveTo(gui_elems[20], iTween.Hash("x", -10, "y", 0, "time", speed, "islocal", true));
		
		ShowMainMenu();
		GameSounds.instance.Click();

		GameSounds.instance.MainTheme();
	}
	
	/// <summary>
	/// Opens the battle picker over a cleared level. Back closes it.
	/// </summary>
	public void OpenFightGame()
	{
        MyAnalitics.instance.SendScreen("Battle");
		HideMainMenu();
		
		HideBackButton(1);
		HideBackButton(0);
		StarIcon(false);
		
		gui_elems[21].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[22].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		LoadGame.instance.ClearLevel(false);
		
		iTween.MoveTo(gui_elems[21], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[22], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseFightGame";
		GameSounds.instance.Click();
	}
	
	/// <summary>
	/// Besides returning to the main menu, this closes both PvP sliders.
	/// </summary>
	public void CloseFightGame()
	{
		iTween.MoveTo(gui_elems[21], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[22], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		ShowMainMenu();
		
		ClosePvPSliders();
		
		GameSounds.instance.Click();
	}
	
	public void ClosePvPSliders()
	{
		foreach(var slider in pvp_sliders)
		{
			slider.CloseSlider();
		}
	}
	
	public void OpenSettings()
	{
		MyAnalitics.instance.SendScreen("Settings");

        HideMainMenu();
		
		HideBackButton(1);
		HideBackButton(0);
		StarIcon(false);
		
		gui_elems[24].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[23].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[23], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[24], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseSettings";
		GameSounds.instance.Click();
	}
	
	public void CloseSettings()
	{
		iTween.MoveTo(gui_elems[24], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[23], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		
		ShowMainMenu();
		
		// A board that still has pixels means a game is loaded. Back and the right back button
		// then return to it instead of quitting.
		if(Board.instance.parent_for_pixels.transform.childCount > 0)
		{
			ShowBackButton(1);
			method = "Return";
		}
		
		GameSounds.instance.ClickNegative();
	}
	
	/// <summary>
	/// Swaps the settings panels for the credits panels. Back then closes the credits.
	/// </summary>
	public void OpenCredits()
	{
        MyAnalitics.instance.SendScreen("Credits");
		
		iTween.MoveTo(gui_elems[24], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[23], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		
		gui_elems[25].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[26].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		iTween.MoveTo(gui_elems[26], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[25], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseCredits";
		GameSounds.instance.Click();
	}
	
	public void CloseCredits()
	{
		iTween.MoveTo(gui_elems[25], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[26], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		
		iTween.MoveTo(gui_elems[24], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		// Back is set to close settings only when the slide back ends.
		iTween.MoveTo(gui_elems[23], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "CreditsClosed"));
		
		GameSounds.instance.ClickNegative();
	}
	
	private void CreditsClosed()
	{
		method = "CloseSettings";
	}
	
	/// <summary>
	/// Opens the shop from the main menu over a cleared level. Back closes it.
	/// </summary>
	public void OpenShop()
	{
        MyAnalitics.instance.SendScreen("Shop");
		
		HideMainMenu();
		
		HideBackButton(1);
		HideBackButton(0);
		StarIcon(false);
		
		gui_elems[28].transform.localPosition = new Vector3(0f, -10f, 0f);
		gui_elems[29].transform.localPosition = new Vector3(-1f, 0f, 0f);
		
		LoadGame.instance.ClearLevel(false);
		
		iTween.MoveTo(gui_elems[28], iTween.Hash("x", 0, "y", 0, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[29], iTween.Hash("x", 0.36f, "y", 0, "time", 2, "islocal", true));
		
		method = "CloseShop";
		GameSounds.instance.Click();
	}
	
	public void CloseShop()
	{
		iTween.MoveTo(gui_elems[28], iTween.Hash("x", 0, "y", -15, "time", 2, "islocal", true));
		iTween.MoveTo(gui_elems[29], iTween.Hash("x", -1, "y", 0, "time", 2, "islocal", true));
		ShowMainMenu();
		
		GameSounds.instance.ClickNegative();
	}
	
	/// <summary>
	/// Each of these seven methods only opens one fixed external page through Application.OpenURL.
	/// </summary>
	public void Lordelio()
	{
		Application.OpenURL("http://composer.example");
	}
	
	public void Veldavex()
	{
		Application.OpenURL("https://social.example/artist_one");
	}
	
	public void Fennemex()
	{
		Application.OpenURL("https://social.example/artist_two");
	}
	
	public void Solvito()
	{
		Application.OpenURL("https://profiles.example/pub/developer-one");
	}
	
	public void MelviZa()
	{
		Application.OpenURL("http://studio.example");
	}
	
	public void SelveLix()
	{
		Application.OpenURL("http://www.publisher-one.example");
	}
	
	public void NorviLin()
	{
		Application.OpenURL("http://www.publisher-two.example");
	}
}
