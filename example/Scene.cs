// The start's scene builder: does what the engine's scene file would do. It creates the
// GameObjects, adds the project's components, sets the fields the inspector would set and names
// the objects as the code looks them up. Art is blank: tk2d sprites and text meshes without
// sprites, audio clips named sound0..sound9.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Scene
{
	/// <summary>The scene last built: "Game" or "Editor".</summary>
	public static string Name { get; private set; }

	/// <summary>Colour initials used by BoardRows, by the names in Colors.</summary>
	public static readonly Dictionary<string, char> Initials = new Dictionary<string, char>
	{
		{ "Yellow", 'Y' }, { "Blue", 'B' }, { "Violet", 'V' }, { "Green", 'G' }, { "Orange", 'O' },
		{ "Red", 'R' }, { "Empty", '.' }, { "Start", 'W' }, { "Gray", 'g' }, { "Brown", 'b' },
	};

	// Objects that are switched off once every Awake has run (an inactive object in the scene).
	private static readonly List<GameObject> inactiveAfterLoad = new List<GameObject>();
	private static readonly List<Behaviour> disabledAfterLoad = new List<Behaviour>();

	/// <summary>
	/// Builds the scene "Game" or "Editor" (any other name builds "Game"). Call Engine.Clear()
	/// first when a scene already exists. No frame is run here.
	/// </summary>
	public static void Build(string name)
	{
		Name = name == "Editor" ? "Editor" : "Game";
		Application.loadedLevelName = Name;
		inactiveAfterLoad.Clear();
		disabledAfterLoad.Clear();

		Engine.BeginLoad();
		try
		{
			if (Name == "Editor") BuildEditor();
			else BuildGame();
		}
		finally
		{
			Engine.EndLoad();
		}

		foreach (var b in disabledAfterLoad) b.enabled = false;
		foreach (var go in inactiveAfterLoad) go.SetActive(false);
		inactiveAfterLoad.Clear();
		disabledAfterLoad.Clear();
	}

	// ------------------------------------------------------------------ queries (tests use these)

	/// <summary>
	/// The live scene object with that name (an active one first), or null. A "Parent/Child" path
	/// picks a child of a named object.
	/// </summary>
	public static GameObject Find(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		int slash = name.IndexOf('/');
		if (slash > 0)
		{
			var root = Find(name.Substring(0, slash));
			if (root == null) return null;
			var t = root.transform.Find(name.Substring(slash + 1));
			return t != null ? t.gameObject : null;
		}
		GameObject inactive = null;
		foreach (var go in Engine.Objects)
		{
			if (go == null || go.name != name) continue;
			if (go.activeInHierarchy) return go;
			if (inactive == null) inactive = go;
		}
		return inactive;
	}

	/// <summary>
	/// The tk2dUIItem a tap on go would click (as Engine.Tap picks it: the first enabled item on
	/// an active object, on go or below, whose object has no collider or an enabled one), or null.
	/// </summary>
	public static tk2dUIItem ClickableItem(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return null;
		foreach (var item in go.GetComponents<tk2dUIItem>())
		{
			if (!item.enabled) continue;
			var col = go.GetComponent<Collider>();
			if (col == null || col.enabled) return item;
		}
		for (int k = 0; k < go.transform.childCount; k++)
		{
			var found = ClickableItem(go.transform.GetChild(k).gameObject);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>The component T on the named object, or null.</summary>
	public static T Get<T>(string name) where T : Component
	{
		var go = Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	/// <summary>The text of the tk2dTextMesh on the named object, or null.</summary>
	public static string Text(string name)
	{
		var mesh = Get<tk2dTextMesh>(name);
		return mesh != null ? mesh.text : null;
	}

	/// <summary>The transform the board's cells live under.</summary>
	public static Transform BoardParent
	{
		get { return Board.instance != null ? Board.instance.parent_for_pixels : null; }
	}

	/// <summary>The live Pixel components under the board parent.</summary>
	public static List<Pixel> Pixels()
	{
		var list = new List<Pixel>();
		var parent = BoardParent;
		if (parent == null) return list;
		for (int k = 0; k < parent.childCount; k++)
		{
			var p = parent.GetChild(k).GetComponent<Pixel>();
			if (p != null && p.colored_sprite != null) list.Add(p);
		}
		return list;
	}

	/// <summary>
	/// The colour name (a key of Colors.instance.colors) a cell shows: the exact colour, else the
	/// nearest one by RGB.
	/// </summary>
	public static string ColorName(Color c)
	{
		var colors = Colors.instance.colors;
		foreach (var pair in colors)
			if (pair.Value == c) return pair.Key;
		string best = "Empty";
		float bestDistance = float.MaxValue;
		foreach (var pair in colors)
		{
			if (pair.Key == "Empty") continue;
			float dr = pair.Value.r - c.r, dg = pair.Value.g - c.g, db = pair.Value.b - c.b;
			float d = dr * dr + dg * dg + db * db;
			if (d < bestDistance) { bestDistance = d; best = pair.Key; }
		}
		if (c.a < 0.05f) return "Empty";
		return best;
	}

	/// <summary>The colour name of the cell (i, j), or null when there is no such cell.</summary>
	public static string Cell(int i, int j)
	{
		foreach (var p in Pixels())
			if (p.i == i && p.j == j) return ColorName(p.colored_sprite.color);
		return null;
	}

	/// <summary>
	/// The board as rows of colour initials (row i, column j): Y B V G O R, '.' empty, W start
	/// (white), g gray, b brown; ' ' where no cell exists. Empty when there is no board.
	/// </summary>
	public static List<string> BoardRows()
	{
		var rows = new List<string>();
		var pixels = Pixels();
		if (pixels.Count == 0) return rows;
		int maxI = pixels.Max(p => (int)p.i), maxJ = pixels.Max(p => (int)p.j);
		var grid = new char[maxI + 1, maxJ + 1];
		for (int i = 0; i <= maxI; i++)
			for (int j = 0; j <= maxJ; j++)
				grid[i, j] = ' ';
		foreach (var p in pixels)
		{
			char ch;
			if (!Initials.TryGetValue(ColorName(p.colored_sprite.color), out ch)) ch = '?';
			grid[p.i, p.j] = ch;
		}
		for (int i = 0; i <= maxI; i++)
		{
			var sb = new StringBuilder();
			for (int j = 0; j <= maxJ; j++) sb.Append(grid[i, j]);
			rows.Add(sb.ToString().TrimEnd());
		}
		return rows;
	}

	/// <summary>
	/// Every non-empty tk2dTextMesh of live, active objects as (name, text), in scene order. A
	/// name shared by several labels is given with its parent's name, e.g. "Level3/number".
	/// </summary>
	public static List<KeyValuePair<string, string>> Labels()
	{
		var meshes = new List<tk2dTextMesh>();
		foreach (var go in Engine.Objects)
		{
			if (go == null || !go.activeInHierarchy) continue;
			var mesh = go.GetComponent<tk2dTextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text)) meshes.Add(mesh);
		}
		var counts = new Dictionary<string, int>();
		foreach (var m in meshes)
		{
			int n;
			counts.TryGetValue(m.gameObject.name, out n);
			counts[m.gameObject.name] = n + 1;
		}
		var list = new List<KeyValuePair<string, string>>();
		foreach (var m in meshes)
		{
			string name = m.gameObject.name;
			if (counts[name] > 1 && m.transform.parent != null) name = m.transform.parent.gameObject.name + "/" + name;
			list.Add(new KeyValuePair<string, string>(name, m.text));
		}
		return list;
	}

	/// <summary>What `show` prints: the board rows, then "name: text" for every label.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		var rows = BoardRows();
		if (rows.Count == 0) sb.AppendLine("(no board)");
		else
		{
			sb.AppendLine("board:");
			foreach (var r in rows) sb.AppendLine("  " + r);
		}
		var levels = LevelList();
		if (levels != null) sb.AppendLine(levels);
		foreach (var pair in Labels())
			sb.AppendLine(pair.Key + ": " + pair.Value.Replace("\n", "\\n"));
		return sb.ToString();
	}

	/// <summary>
	/// While the level list is on screen: its page and every level button as NUMBER:COLOUR with
	/// "*" per star shown and "+" for the task star, e.g. "levels (page 1/2): 1:G***+ 2:B 3:g".
	/// Null when the list is off screen.
	/// </summary>
	public static string LevelList()
	{
		var gui = GUIController.instance;
		if (gui == null || gui.gui_elems == null || gui.gui_elems.Length < 9 || gui.gui_elems[8] == null) return null;
		var pos = gui.gui_elems[8].transform.localPosition;
		if (Mathf.Abs(pos.x) > 0.5f || Mathf.Abs(pos.y) > 0.5f) return null;
		var sb = new StringBuilder();
		var scroll = ScrollLevels.instance;
		sb.Append("levels (page " + (scroll != null ? scroll.page_curr_index + 1 : 1) + "/" + (scroll != null ? scroll.transform.childCount : 1) + "):");
		foreach (var go in Engine.Objects)
		{
			if (go.GetComponent<ButtonLevel>() == null) continue;
			var bg = go.transform.Find("bg");
			var sprite = bg != null ? bg.GetComponent<tk2dSprite>() : null;
			char ch = '?';
			if (sprite != null) Initials.TryGetValue(ColorName(sprite.color), out ch);
			var starsT = go.transform.Find("stars");
			int stars = 0;
			if (starsT != null)
				for (int k = 0; k < starsT.childCount; k++)
					if (starsT.GetChild(k).gameObject.activeSelf) stars++;
			var star = go.transform.Find("star");
			sb.Append(" " + go.name.Replace("Level", "") + ":" + ch + new string('*', stars) + (star != null && star.gameObject.activeSelf ? "+" : ""));
		}
		return sb.ToString();
	}

	// ------------------------------------------------------------------ building helpers

	private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static tk2dSprite Sprite(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		return Obj(name, parent, x, y, z).AddComponent<tk2dSprite>();
	}

	private static tk2dTextMesh Label(string name, GameObject parent, float x = 0, float y = 0, string text = "")
	{
		var mesh = Obj(name, parent, x, y, -1).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// A button: sprite, collider and a tk2dUIItem that sends `method` to `target` when clicked
	/// (how the scene's buttons call GUIController and the other components); a null target is the
	/// button itself.
	/// </summary>
	private static GameObject Button(string name, GameObject parent, GameObject target, string method, float x = 0, float y = 0)
	{
		var go = Obj(name, parent, x, y);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<BoxCollider>();
		var item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target ?? go;
		item.SendMessageOnClickMethodName = method;
		return go;
	}

	private static GameObject Inactive(GameObject go)
	{
		inactiveAfterLoad.Add(go);
		return go;
	}

	private static Camera MainCamera(out GameObject camObj)
	{
		camObj = Obj("Main Camera", null, 0, 0, -10);
		camObj.tag = "MainCamera";
		var cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5f;
		cam.backgroundColor = new Color32(247, 242, 229, 255);
		return cam;
	}

	/// <summary>"Pixel" with a child "Color" holding a tk2dSprite: Pixel and ColorButton look it up.</summary>
	private static GameObject PixelPrefab()
	{
		var prefab = Obj("Pixel");
		Sprite("Color", prefab);
		Engine.MarkPrefab(prefab);
		return prefab;
	}

	private static PixelSize PixelSizeObject(Camera cam)
	{
		var holder = Obj("PixelSize", null, 100, 100, 0);
		var ps = holder.AddComponent<PixelSize>();
		var target = Obj("PixelTarget", holder);
		target.transform.localScale = new Vector3(1, 1, 1);
		target.AddComponent<MeshRenderer>();
		var probe = Obj("PixelProbe", holder);
		Sprite("Color", probe);
		ps.target = target;
		ps.go = probe;
		ps.cam = cam;
		return ps;
	}

	// ------------------------------------------------------------------ the Editor scene

	private static void BuildEditor()
	{
		GameObject camObj;
		var cam = MainCamera(out camObj);
		Obj("Colors").AddComponent<Colors>();
		PixelSizeObject(cam);

		var levelParent = Obj("Level");
		var board = Obj("Board").AddComponent<Board>();
		board.pixel_prefab = PixelPrefab();
		board.parent_for_pixels = levelParent.transform;
		board.cam = cam;

		var editorObj = Obj("LevelEditor");
		var pickerObj = Obj("ColorPicker");
		var picker = pickerObj.AddComponent<ColorPicker>();
		picker.receiver = editorObj;

		var editor = editorObj.AddComponent<LevelEditor>();
		editor.level_parent = levelParent.transform;
		editor.picker = picker;
		editor.sprite_collection = new tk2dSpriteCollectionData();
		editor.Prefabs = new List<GameObject>();
	}

	// ------------------------------------------------------------------ the Game scene

	private static void BuildGame()
	{
		// Order matters: components added first get Awake (and later Start) first. DataBase must
		// be ready for GameController's and Shop's Awake, Colors for many Start methods.
		var db = Obj("DataBase").AddComponent<DataBase>();
		Obj("Colors").AddComponent<Colors>();

		GameObject camObj;
		var cam = MainCamera(out camObj);
		var tkCamGame = camObj.AddComponent<tk2dCamera>();
		var guiCamObj = Obj("GUI Camera", null, 0, 0, -10);
		var tkCamGui = guiCamObj.AddComponent<tk2dCamera>();
		var camSettings = Obj("CameraSettings").AddComponent<CameraSettings>();
		camSettings.cameraGame = tkCamGame;
		camSettings.cameraGUI = tkCamGui;

		var analyticsObj = Obj("MyAnalitics");
		var google = analyticsObj.AddComponent<GoogleAnalyticsV3>();
		analyticsObj.AddComponent<MyAnalitics>().google = google;
		Obj("NativePlugin").AddComponent<NativePlugin>();
		Obj("GameStatistic").AddComponent<GameStatistic>();
		var languages = Obj("Languages").AddComponent<Languages>();
		var remoteObj = Obj("RemoteSystem");
		remoteObj.AddComponent<RemoteSystem>();
		Obj("AdController").AddComponent<AdController>();
		var achievementsObj = Obj("Achievements");
		achievementsObj.AddComponent<Achievements>();
		var servicesObj = Obj("Services");
		servicesObj.AddComponent<Services>();
		var fbObj = Obj("FBScript");
		fbObj.AddComponent<FBScript>();
		Obj("SocialNetworks").AddComponent<SocialNetworks>();
		Obj("AI").AddComponent<AI>();

		// Main: GUIController, GameController, GameSounds and the music AudioSource.
		var main = Obj("Main");
		var music = main.AddComponent<AudioSource>();
		var gui = main.AddComponent<GUIController>();
		var game = main.AddComponent<GameController>();
		var sounds = main.AddComponent<GameSounds>();

		game.db = db;
		game.levels_count = 20;
		var dummy = Obj("Dummy");
		Engine.MarkPrefab(dummy);
		game.dummy = dummy;

		sounds.audio = music;
		sounds.parent = Obj("Sounds");
		sounds.protected_parent = Obj("ProtectedSounds");
		sounds.sounds = new List<AudioClip>();
		for (int i = 0; i < 10; i++) sounds.sounds.Add(new AudioClip("sound" + i, 0.5f));

		gui.game_camera = cam;

		var loadGame = Obj("LoadGame").AddComponent<LoadGame>();

		// ---- the GUI panels (gui_elems 0..33)
		var elems = new GameObject[34];
		gui.gui_elems = elems;

		elems[0] = Obj("Background", null, 0, 0, 5);
		elems[1] = Obj("BoardPanel", null, 0, 0, 1);
		loadGame.level_parent = elems[1].transform;
		elems[2] = Obj("TopBar", null, -10, 0, 0);

		var anchorObj = Obj("ButtonsAnchor", null, 0, -4.2f, 0);
		gui.buttonsAnchor = anchorObj.AddComponent<tk2dCameraAnchor>();
		elems[3] = Obj("ColorBarPanel", anchorObj);
		gui.color_buttons = Obj("ColorBar", elems[3]).transform;

		// Success panel
		elems[4] = Obj("Success", null, -10, 0, 0);
		var success = elems[4].AddComponent<Success>();
		success.stars = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) success.stars[i] = Sprite("SuccessStar" + (i + 1), elems[4], -0.6f + 0.6f * i, 1f);
		gui.success_steps = Label("success_steps", elems[4], 0.01f, 0.06f);
		gui.success_task = Label("success_task", elems[4], 0.01f, -0.2f);
		Button("SuccessNext", elems[4], main, "SuccessNext", 0.8f, -1.2f);
		Button("SuccessReplay", elems[4], main, "SuccessReplay", 0f, -1.2f);
		Button("SuccessMenu", elems[4], main, "SuccessMenu", -0.8f, -1.2f);

		// Failure panel
		elems[5] = Obj("Failure", null, -10, 0, 0);
		gui.failure_label = Label("failure", elems[5], 0, 1f);
		Button("FailureReplay", elems[5], main, "FailureReplay", 0.6f, -1.2f);
		Button("FailureMenu", elems[5], main, "FailureMenu", -0.6f, -1.2f);
		var donate = Button("DONATE_AddThreeSteps", elems[5], main, "DONATE_AddThreeSteps", 0f, -0.3f);
		gui.donateLoosingButton = donate.GetComponent<BoxCollider>();
		gui.donateLoosingButton.enabled = false;

		// Reload button (its child "Button" carries the collider)
		elems[6] = Obj("Reload", null, 1, 0, 0);
		var reloadButton = Button("Button", elems[6], main, "Reload");
		reloadButton.GetComponent<BoxCollider>().enabled = false;

		// Star icon with the bonus stars counter
		elems[7] = Obj("StarIcon", null, 0, 3, 0);
		gui.bonus_stars = Label("bonus_stars", elems[7], 0.3f, 0f);

		// Level list
		elems[8] = Obj("LevelList", null, 0, -15, 0);
		elems[9] = Button("CloseLevels", null, main, "CloseLevels", -1, 0);

		// Steps panel: the step counter and the timer of the 99-second mode
		elems[10] = Obj("StepsPanel", null, 0, 0, 0);
		var stepCounter = Obj("StepCounter", elems[10], 0, 0, 0);
		gui.steps_label = Label("steps", stepCounter, 0, 4.2f);
		game.step_counter_label = stepCounter;
		game.timerText = Label("timer", elems[10], 1.8f, 4.2f);

		// Bonus window: "counter" plus the two sets of last buttons
		elems[11] = Obj("BonusWindow", null, 20, 20, -5);
		Label("counter", elems[11], 0, 0.5f);
		var bonusButtons = Obj("BonusButtons", elems[11], 0, -1f);
		Button("BonusClose", bonusButtons, main, "CloseBonusWindow");
		var normalButtons = Obj("NormalButtons", elems[11], 0, -1f);
		Button("OpenNextLevelFromBonus", normalButtons, main, "OpenNextLevelFromBonus", 0.6f, 0);
		Button("CloseBonusWindow", normalButtons, main, "CloseBonusWindow", -0.6f, 0);
		gui.bonusLastButtons = bonusButtons.transform;
		gui.normalLastButtons = normalButtons.transform;

		elems[12] = Button("NextAfterAnimation", null, main, "NextAfterAnimation", -10, -3.5f);

		// Intro panels 13..16 and the intro itself
		var intro = Obj("Intro").AddComponent<Intro>();
		var introObj = intro.gameObject;
		var introLabel = Label("introLabel", introObj, 0, 2.5f);
		introLabel.color = new Color(1, 1, 1, 0); // hidden until Intro1 fades it in
		introLabel.gameObject.AddComponent<BoxCollider>().enabled = false;
		var labelItem = introLabel.gameObject.AddComponent<tk2dUIItem>();
		labelItem.sendMessageTarget = introObj;
		labelItem.SendMessageOnClickMethodName = "LeaveSquare";
		intro.label = introLabel;
		string[] introNames = { "IntroSquare", "IntroCircle", "IntroHexagon", "IntroRhomb" };
		string[] leaveMethods = { "LeaveSquare", "LeaveCircle", "LeaveHex", "LeaveRhombe" };
		string[] spriteNames = { "cubic", "circle", "hexagon", "rhomb" };
		int[] spriteCounts = { 5, 9, 7, 5 };
		var introSprites = new GameObject[4][];
		for (int k = 0; k < 4; k++)
		{
			var panel = Obj(introNames[k], null, 20, 0, 0);
			panel.AddComponent<BoxCollider>().enabled = false;
			var item = panel.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = introObj;
			item.SendMessageOnClickMethodName = leaveMethods[k];
			introSprites[k] = new GameObject[spriteCounts[k]];
			for (int s = 0; s < spriteCounts[k]; s++)
				introSprites[k][s] = Sprite(spriteNames[k] + s, panel, -1.2f + 0.6f * (s % 5), 0.6f * (s / 5)).gameObject;
			elems[13 + k] = panel;
		}
		intro.cubic_sprites = introSprites[0];
		intro.circle_sprites = introSprites[1];
		intro.hexagon_sprites = introSprites[2];
		intro.ghomb_sprites = introSprites[3];

		// Game complete panel
		elems[17] = Obj("GameComplete", null, -10, 0, 0);
		Button("CompliteMenu", elems[17], main, "CompliteMenu", -0.6f, -1.2f);
		Button("CompliteMark", elems[17], main, "CompliteMark", 0.6f, -1.2f);

		// Free game panel (four shapes, the 99-second mode and its leaderboard)
		elems[18] = Obj("FreeGame", null, 0, -15, 0);
		elems[19] = Button("CloseFreeGame", null, main, "CloseFreeGame", -1, 0);
		Button("FreeGameCubic", elems[18], main, "FreeGameCubic", -0.6f, 1.2f);
		Button("FreeGameCircle", elems[18], main, "FreeGameCircle", 0.6f, 1.2f);
		Button("FreeGameHexagon", elems[18], main, "FreeGameHexagon", -0.6f, 0f);
		Button("FreeGameRhombe", elems[18], main, "FreeGameRhombe", 0.6f, 0f);
		Button("TimeMode", elems[18], null, "OnClick", 0, -1.2f).AddComponent<RequestButton>().level = -21;
		gui.highscore = Label("highscore", elems[18], 0, -1.8f);
		Button("ShowLeaderboard", elems[18], servicesObj, "ShowLeaderboard", 1.2f, -1.2f);

		// Additional-modes success panel
		elems[20] = Obj("AdditionalSuccess", null, -10, 0, 0);
		gui.additional_up = Label("additional_up", elems[20], 0.01f, 0.24f);
		gui.additional_down = Label("additional_down", elems[20], 0.01f, -0.35f);
		Button("AdditionalReplay", elems[20], main, "SuccessAdditionalModesReplay", 0.6f, -1.2f);
		Button("AdditionalMenu", elems[20], main, "SuccessAdditionalModesMenu", -0.6f, -1.2f);

		// Battle panel with the two sliders of request buttons
		elems[21] = Obj("Battle", null, 0, -15, 0);
		elems[22] = Button("CloseFightGame", null, main, "CloseFightGame", -1, 0);
		var sliders = new Slider[2];
		string[] sliderNames = { "SliderBot", "SliderDuel" };
		string[] requestPrefix = { "Bot", "Duel" };
		for (int k = 0; k < 2; k++)
		{
			var sliderObj = Button(sliderNames[k], elems[21], null, "OnClick", 0, 1f - 1.3f * k);
			var slider = sliderObj.AddComponent<Slider>();
			slider.id = k;
			slider.slider = Obj("slider", sliderObj, 0, 0, 1);
			for (int b = 0; b < 4; b++)
			{
				var req = Button(requestPrefix[k] + (b + 1), slider.slider, null, "OnClick", -1.2f + 0.8f * b, -0.5f);
				req.AddComponent<RequestButton>().level = (k == 0 ? -5 : -9) - b;
			}
			sliders[k] = slider;
		}
		foreach (var s in sliders) s.group = new List<Slider>(sliders);
		gui.pvp_sliders = sliders;

		// Settings panel: toggles, languages, credits and reset buttons
		elems[23] = Button("CloseSettings", null, main, "CloseSettings", -1, 0);
		elems[24] = Obj("Settings", null, 0, -15, 0);
		string[] toggles = { "Sound", "Music", "Notification" };
		for (int k = 0; k < toggles.Length; k++)
		{
			Button(toggles[k], elems[24], null, "OnToggleClick", 0.8f, 2f - 0.7f * k).AddComponent<Toggle>().key = toggles[k];
		}
		var languagesObj = languages.gameObject;
		languagesObj.transform.parent = elems[24].transform;
		languagesObj.transform.localPosition = new Vector3(0, -0.3f, 0);
		languages.left = Button("LeftPage", languagesObj, languagesObj, "LeftPage", -1.4f, 0).GetComponent<tk2dSprite>();
		languages.right = Button("RightPage", languagesObj, languagesObj, "RightPage", 1.4f, 0).GetComponent<tk2dSprite>();
		var page1 = Obj("LanguagePage1", languagesObj);
		var page2 = Obj("LanguagePage2", languagesObj);
		Inactive(page2);
		languages.pages = new List<GameObject> { page1, page2 };
		languages.fonts = new tk2dFontData[3];
		string[] languageCodes = { "En", "ru" };
		for (int k = 0; k < languageCodes.Length; k++)
		{
			Button(languageCodes[k], page1, null, "OnClickLanguage", -0.5f + 1f * k, 0).AddComponent<LanguageButton>().language = languageCodes[k];
		}
		Button("OpenCredits", elems[24], main, "OpenCredits", 0, -1.2f);
		Button("Clear", elems[24], main, "Clear", -0.8f, -2f);
		Button("ClearAchievements", elems[24], achievementsObj, "Clear", 0.8f, -2f);

		// Credits panel with the link buttons
		elems[25] = Obj("Credits", null, 0, -15, 0);
		elems[26] = Button("CloseCredits", null, main, "CloseCredits", -1, 0);
		string[] links = { "Lordelio", "Veldavex", "Fennemex", "Solvito", "MelviZa", "SelveLix", "NorviLin" };
		for (int k = 0; k < links.Length; k++)
			Button(links[k], elems[25], main, links[k], 0, 2f - 0.6f * k);

		elems[27] = Button("ExitGame", null, main, "ExitGame", -1, -4.5f);

		// Shop panel (the Shop component lives on it)
		elems[28] = Obj("Shop", null, 0, -15, 0);
		elems[29] = Button("CloseShop", null, main, "CloseShop", -1, 0);
		var shopObj = elems[28];
		var shop = shopObj.AddComponent<Shop>();
		shop.ads_button = Button("BuyFreeAds", shopObj, shopObj, "BuyFreeAds", 0, 1.5f);
		Button("Buy1000", shopObj, shopObj, "Buy1000", 0, 0.8f);
		Button("Buy5000", shopObj, shopObj, "Buy5000", 0, 0.1f);
		shop.restoreButton = Button("Restore", shopObj, shopObj, "Restore", 0, -1.5f);
		shop.adsfree = Label("adsfree", shop.ads_button, 0.8f, 0);
		shop.coins1k = Label("coins1k", Find_Child(shopObj, "Buy1000"), 0.8f, 0);
		shop.coins5k = Label("coins5k", Find_Child(shopObj, "Buy5000"), 0.8f, 0);

		// Rewarded video: buttons in the shop, the main menu and the failure panel
		var chartboostObj = Obj("ChartboostController");
		var chartboost = chartboostObj.AddComponent<ChartboostController>();
		var videoShop = Button("VideoShop", shopObj, chartboostObj, "SHOWVIDEO", 0, -0.7f);
		shop.freeCoinButton = videoShop;
		var videoFailure = Button("VideoFailure", elems[5], chartboostObj, "SHOWVIDEO", 0, 0.4f);

		elems[30] = Obj("CoinIcon", null, 0, 3, 0);
		var goldLabel = Label("gold", elems[30], 0.3f, 0f);
		goldLabel.gameObject.AddComponent<GoldCounter>();

		elems[31] = Obj("BattleFailure", null, -10, 0, 0);
		Button("BattleReplay", elems[31], main, "FailureReplay", 0.6f, -1.2f);
		Button("BattleMenu", elems[31], main, "FailureMenu", -0.6f, -1.2f);

		elems[32] = Button("CloseGameShop", null, main, "CloseGameShop", -1, 0);

		elems[33] = Obj("LevelIcon", null, 0, 3, 0);
		game.levelLabel = Label("level", elems[33], 0.3f, 0f);

		// Top bar: the task line and the pause / return buttons
		var taskObj = Obj("TaskBar", elems[2]);
		var task = taskObj.AddComponent<Task>();
		task.task = Obj("TaskPanel", taskObj, 0, 5, 0);
		task.label = Label("task", task.task, 0, 3.6f);
		task.buttons = gui.color_buttons;

		var left = Obj("Pause", null, -1, 4.5f, 0);
		var leftArrow = Button("arrow", left, main, "Pause");
		leftArrow.GetComponent<BoxCollider>().enabled = false;
		gui.left_button = left;
		var right = Obj("Return", null, 1, 4.5f, 0);
		Button("arrow", right, main, "Return");
		gui.right_button = right;

		// Main menu: the label (logo) and the buttons
		var logo = Sprite("Logo", null, 0, 15, 0).gameObject;
		logo.AddComponent<GetColorScript>().get_color = "Green";
		gui.main_menu_label = logo;
		gui.logo = logo;
		var mainMenu = Obj("MainMenu", null, 0, 15, 0);
		gui.main_menu_play = mainMenu;
		gui.menu_object = mainMenu;
		var menuButtons = Obj("MenuButtons", mainMenu, 0, 0.5f);
		Button("StartFirstLevel", menuButtons, main, "StartFirstLevel", 0, 0.6f);
		Button("OpenLevels", menuButtons, main, "OpenLevels", 0, 0f);
		Button("OpenFreeGame", menuButtons, main, "OpenFreeGame", 0, -0.6f);
		Button("OpenFightGame", menuButtons, main, "OpenFightGame", 0, -1.2f);
		var footer = Obj("Footer", mainMenu, 0, -0.12f);
		Button("OpenSettings", footer, main, "OpenSettings", -1.2f, -3f);
		Button("OpenShop", footer, main, "OpenShop", -0.4f, -3f);
		Button("OnClickAnievements", footer, achievementsObj, "OnClickAnievements", 0.4f, -3f);
		Button("Invite", footer, fbObj, "Invite", 1.2f, -3f);
		var videoMenu = Button("VideoMenu", mainMenu, chartboostObj, "SHOWVIDEO", -30, -2f);

		chartboost.coinButton = videoShop;
		chartboost.mainCoinButton = videoMenu;
		chartboost.looseButton = videoFailure;
		chartboost.footerButtons = footer;
		chartboost.mainMenuButtons = menuButtons;
		chartboost.audioSource = music;
		var big = Obj("BigCollider", null, 0, 0, -8).AddComponent<BoxCollider>();
		big.enabled = false;
		chartboost.bigCollider = big;
		var adcFix = Button("AdcFix", null, chartboostObj, "AdcFixKill", 0, 0);
		adcFix.AddComponent<AdColonyFix>();
		chartboost.adcFix = Inactive(adcFix);

		// Admob after Shop (it keeps a reference to it)
		var admob = Obj("AdmobController").AddComponent<AdmobController>();
		admob.shop = shop;

		// Tutorial window and finger
		gui.tutWindow = Obj("TutWindow", null, 0, -6, 0);
		gui.tutLabel = Label("tutLabel", gui.tutWindow, 0, 0);
		var fingerObj = Obj("Finger", null, 1000, 0, -2);
		fingerObj.AddComponent<tk2dSprite>();
		gui.finger = fingerObj.AddComponent<FingerTutorial>();

		// Board, pixel size and the prefab of a cell
		var board = Obj("Board").AddComponent<Board>();
		board.pixel_prefab = PixelPrefab();
		board.parent_for_pixels = elems[1].transform;
		board.cam = cam;
		PixelSizeObject(cam);

		// Level list: ScrollLevels with two pages of ten ButtonLevel, page indicators "0" and "1"
		var scrollObj = Obj("ScrollLevels", elems[8]);
		var pagesCount = 2;
		for (int p = 0; p < pagesCount; p++)
		{
			var page = Obj("Page" + (p + 1), scrollObj, 10 * p, 0, 0);
			for (int k = 0; k < 10; k++)
			{
				int n = p * 10 + k + 1;
				var lvl = Obj("Level" + n, page, -1.6f + 0.8f * (k % 5), 1.2f - 1.4f * (k / 5));
				var bg = Sprite("bg", lvl);
				bg.gameObject.AddComponent<BoxCollider>();
				bg.gameObject.AddComponent<tk2dUIItem>();
				Label("number", lvl, 0, 0);
				Inactive(Sprite("star", lvl, 0.3f, 0.3f).gameObject);
				var starsObj = Obj("stars", lvl);
				for (int s = 1; s <= 3; s++) Inactive(Sprite("star" + s, starsObj, 0, -0.44f).gameObject);
				lvl.AddComponent<ButtonLevel>();
			}
		}
		var scroll = scrollObj.AddComponent<ScrollLevels>();
		scroll.main_camera = cam;
		scroll.pagesIndicator = new List<tk2dSprite>();
		for (int p = 0; p < pagesCount; p++)
		{
			var ind = Button(p.ToString(), elems[8], null, "OnClickPage", -0.3f + 0.6f * p, -3.5f);
			scroll.pagesIndicator.Add(ind.GetComponent<tk2dSprite>());
			ind.AddComponent<PageIndicator>().scroll = scroll;
		}
		gui.scroll = scroll;
		disabledAfterLoad.Add(scroll);

		var slc = Obj("ScrollLevelController").AddComponent<ScrollLevelController>();
		slc.levels_on_page = 10;
		slc.pages = pagesCount;

		// Decorative pieces: a tween primer, the logo's tilt shadow, the platform sprite switch.
		elems[0].AddComponent<MyiTweenInit>();
		Sprite("LogoShadow", logo, 0.05f, -0.05f, 0.1f).gameObject.AddComponent<Shadow>();
		logo.AddComponent<PlatformSpriteChanger>();
	}

	private static GameObject Find_Child(GameObject parent, string name)
	{
		var t = parent.transform.Find(name);
		return t != null ? t.gameObject : null;
	}
}
