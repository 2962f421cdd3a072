/*
 * Builds the board for a requested level number and hands it to Board.instance.DrawBoard. The
 * numbers -1 to -12, -20 and -21 select boards generated in code. Any other number is looked up by
 * element name in a Levels XML resource read once in Start. Load is a coroutine that clears the
 * GUI and waits briefly before building. The size, steps, bonus and mode fields keep their values
 * between loads, so a saved level missing a setting inherits the last value used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class LoadGame : Listener
{
	/// <summary>
	/// instance is set in Start, not Awake, so it stays null for other scripts until this Start has
	/// run.
	/// </summary>
	public static LoadGame instance {get;private set;}
	public List<GameObject> Prefabs = new List<GameObject>();

	public Transform level_parent;
	/// <summary>
	/// These are defaults only until a load overwrites them. For example, after board -3 they hold
	/// 13 by 15 with 18 steps.
	/// </summary>
	private byte size_i = 12;
	private byte size_j = 12;
	private short  steps = 20;
	private short task_steps = 10;
	private   string bonus = "color";

	private Mode game_mode;
	private   XmlDocument xmlDocument = new XmlDocument(); 

	public override void Awake(){
		base.Awake();
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	void Start () {
		instance = this;
		// Loads Levels from a Resources folder. The parsed document is kept for every later Load.
		TextAsset textAsset = (TextAsset)Resources.Load("Levels", typeof (TextAsset));
		XmlTextReader reader = new XmlTextReader (new StringReader (textAsset.text));
		xmlDocument.Load (reader);

	}
	public void ClearLevel(bool fast = false)
	{
		GUIController.instance.ClearAll ();
	}

	/// <summary>
	/// The board is built only after a pause of 0.3 s, or 0.01 s when reload is true.
	/// </summary>
	public IEnumerator Load(int _number, bool reload = false){
		GUIController.instance.SetNothing ();
		GUIController.instance.BackButtonCollider (false);
		ClearLevel (false);
		if (!reload) {
			yield return new WaitForSeconds (0.3f);
		} else {
			yield return new WaitForSeconds (0.01f);
		}
		GUIController.instance.SetNothing();
		GUIController.instance.gui_elems[1].transform.localPosition = new Vector3(0,0,0);
		GUIController.instance.gui_elems [3].transform.localPosition = new Vector3 (0, 0, 0);
		// The number ranges are: -1 to -4 free game, -5 to -12 versus boards, and -20 and -21
		// fixed boards. Anything else reads the XML, including 0, -13 to -19 and numbers below
		// -21.
		if (_number < 0 && _number > -5) {
			GenerateFreeGameBoard (_number);
		} else if (_number <= -5 && _number >= -12) {
			GeneratePvPBattleground (_number);
		} else if (_number == -20) {
			GenerateFirstLevel ();
		} else if(_number == -21) {
			GenerateMovesLevel ();
		} else {
			Level level = new Level ();
			level.number = _number;

			//load xml
			foreach (XmlNode item in xmlDocument.DocumentElement.ChildNodes) {
				// A number with no matching element loads no cells and draws with the sizes and
				// steps left from the previous load.
				if (item.Name == "level" + _number.ToString ()) {
					foreach (XmlNode itemSettings in item.ChildNodes) {
						if (itemSettings.Name.Equals ("Settings")) {
							foreach (XmlNode itemChild in itemSettings.ChildNodes) {
								switch (itemChild.Name) {
									
								case "Size_i":
									size_i = byte.Parse (itemChild.Attributes.GetNamedItem ("Size_i").Value);
									break;
								case "Size_j":
									size_j = byte.Parse (itemChild.Attributes.GetNamedItem ("Size_j").Value);
									break;
								case "Steps":
									// Steps is parsed as a byte, so the stored text must be 0 to
									// 255 or byte.Parse throws.
									steps = byte.Parse (itemChild.Attributes.GetNamedItem ("Steps").Value);
									break;
								case "BonusSteps":
									task_steps = short.Parse (itemChild.Attributes.GetNamedItem ("BonusSteps").Value);	
									break;
								case "Bonus":
									
									bonus = itemChild.Attributes.GetNamedItem ("Bonus").Value;
									break;
								case "Mode":
									string val = itemChild.Attributes.GetNamedItem ("Mode").Value;
									// The match ignores case, and Enum.Parse throws if the text is
									// not a Mode name.
									game_mode = (Mode)System.Enum.Parse (typeof(Mode), val, true);
									break;
								}
							}
						}
						if (itemSettings.Name.Equals ("Objects")) {

							LoadObjectsInXml (itemSettings, ref level);
						}
					}
				}
			}
			level.size_i = size_i;
			level.size_j = size_j;
			level.steps = steps;
			level.game_mode = game_mode;
			level.bonus = bonus;
			// task_steps is two less than steps, so 20 gives 18, the same rule the editor uses.
			level.task_steps = (short)(steps-2);
			level.game_type = GameType.Adventure;
			level.number = _number;

			Board.instance.DrawBoard (level);
		}
	}
	void GenerateMovesLevel(){
		Board.instance.DrawBoard (MovesLevel())	;
		// The timer is started only for this board, after the board is drawn.
		GameController.instance.StartTimer ();
	}
	public  Level MovesLevel()
	{
		Level level = new Level ();
		level.size_i = 4;
		level.size_j = 4;
		level.steps = 32766;
		level.game_mode =Mode.cubic;
		level.game_type = GameType.moves;
		level.bonus = "Color";
		level.number = -21;
		for (int i = 0; i < level.size_i; i++) {
			for (int j = 0; j < level.size_j; j++) {
				level.matrix [i, j] = new Info ();
				level.matrix [i, j].active = true;
			}
		}
		// [0,0] is the single start cell on an otherwise fully active 4 by 4 board.
		level.matrix [0, 0].start = true;
		return level;
	}
	/// <summary>
	/// Builds a fixed 4 by 4 board with all 16 cells active, [0,0] as the start, and a preset value
	/// in each cell.
	/// </summary>
	void GenerateFirstLevel()
	{
		Level level = new Level ();
		level.number = -20;
		level.size_i =  4;
		level.size_j =  4;
		level.steps = 10;
		level.game_mode =Mode.cubic;
		level.bonus = "Color";
		level.game_type = GameType.Adventure;
		level.matrix[0,0] = new Info ();
		for (int i = 0; i < level.size_i; i++) {
			for (int j = 0; j < level.size_j; j++) {
				level.matrix [i, j] = new Info ();
			}
		}
		level.matrix [0, 0].start = true;
		level.matrix [0,0].active= true;
		level.matrix [0,1].active= true;
		level.matrix [0,2].active= true;
		level.matrix [0,3].active= true;
		level.matrix [1,0].active= true;
		level.matrix [1,1].active= true;
		level.matrix [1,2].active= true;
		level.matrix [1,3].active= true;
		level.matrix [2,0].active= true;
		level.matrix [2,1].active= true;
		level.matrix [2,2].active= true;
		level.matrix [2,3].active= true;
		level.matrix [3,0].active= true;
		level.matrix [3,1].active= true;
		level.matrix [3,2].active= true;
		level.matrix [3,3].active= true;
		level.matrix [0,0].value= 2;
		level.matrix [0,1].value= 1;
		level.matrix [0,2].value= 5;
		level.matrix [0,3].value= 5;
		level.matrix [1,0].value= 1;
		level.matrix [1,1].value= 5;
		level.matrix [1,2].value= 5;
		level.matrix [1,3].value= 0;
		level.matrix [2,0].value= 2;
		level.matrix [2,1].value= 3;
		level.matrix [2,2].value= 1;
		level.matrix [2,3].value= 2;
		level.matrix [3,0].value= 0;
		level.matrix [3,1].value= 3;
		level.matrix [3,2].value= 0;
		level.matrix [3,3].value= 1;
		Board.instance.DrawBoard (level);

	}
	void GenerateFreeGameBoard(int lvl){
		Level level = new Level ();
		level.number = lvl;
		// Only -1 to -4 have a case, and any other number keeps the previous fields. The sizes go
		// into the fields, not just into level, so they carry over to later loads.
		switch (lvl) {
		case -1:size_i=12;size_j=12;;steps = 20; game_mode = Mode.cubic;break;
		case -2:size_i=12;size_j=12;;steps = 11; game_mode = Mode.circle;break;
		case -3:size_i = 13; size_j = 15; steps = 18; game_mode = Mode.hexagon;break;
		case -4:size_i = 8; size_j = 15; steps = 19; game_mode = Mode.rhomb;break;
		};
		level.size_i = size_i;
		level.size_j = size_j;
		level.steps = steps;
		level.game_mode = game_mode;
		level.game_type = GameType.free_game;
		level.number = lvl;
		for (int i = 0; i < size_i; i++) {
			for (int j = 0; j < size_j; j++) {
				level.matrix [i, j] = new Info ();
				level.matrix [i, j].active = true;
			}
		}
		level.matrix [0, 0].start = true;
		Board.instance.DrawBoard (level);
	}

	void GeneratePvPBattleground(int lvl){
		Level level = new Level ();
		level.number = lvl;
		// -5 to -8 and -9 to -12 use the same four boards. The number decides the game type below.
		switch (lvl) {
		case -5:size_i=9;size_j=9; game_mode = Mode.cubic;break;
		case -6:size_i=9;size_j=9; game_mode = Mode.circle;break;
		case -7:size_i = 7; size_j = 9;  game_mode = Mode.hexagon;break;
		case -8:size_i = 6; size_j = 11;  game_mode = Mode.rhomb;break;

		case -9:size_i=9;size_j=9; game_mode = Mode.cubic;break;
		case -10:size_i=9;size_j=9; game_mode = Mode.circle;break;
		case -11:size_i = 7; size_j = 9; game_mode = Mode.hexagon;break;
		case -12:size_i = 6; size_j = 11; game_mode = Mode.rhomb;break;
		};
		level.size_i = size_i;
		level.size_j = size_j;
		level.game_mode =game_mode;
		// -5 to -8 give bot_pvp, and -9 to -12 give player_pvp.
		if(lvl > -9)
		level.game_type = GameType.bot_pvp;
		else
			level.game_type = GameType.player_pvp;
		for (int i = 0; i < size_i; i++) {
			for (int j = 0; j < size_j; j++) {
				level.matrix [i, j] = new Info ();
				level.matrix [i, j].active = true;
			}
		}
		level.matrix [0, 0].start = true;
		// The second player starts at the far corner, for example [5,10] on the 6 by 11 rhomb
		// board.
		level.matrix [size_i - 1, size_j - 1].second_player_start = true;
		Board.instance.DrawBoard (level);
	}
	/// <summary>
	/// Reads the invariant "r,g,b,a" text that the editor writes.
	/// </summary>
	Color ColorParser(string str){
		string[] strArray = new string[4];
		strArray = str.Split (',');
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		return new Color (float.Parse(strArray[0], inv),float.Parse(strArray[1], inv),float.Parse(strArray[2], inv),float.Parse(strArray[3], inv));
	}
	void LoadObjectsInXml(XmlNode _itemObjects, ref Level level)
	{
		foreach (XmlNode itemObject in _itemObjects)
		{
			// Each element must carry i, j, start and active, or the indexer returns null here. A
			// later element at the same i and j replaces an earlier one.
			byte i = byte.Parse (itemObject.Attributes ["i"].Value);
			byte j = byte.Parse (itemObject.Attributes ["j"].Value);
			bool start = bool.Parse (itemObject.Attributes ["start"].Value);
			bool active = bool.Parse (itemObject.Attributes ["active"].Value);
			level.matrix [i, j] = new Info ();
			level.matrix [i, j].start = start;
			level.matrix [i, j].active = active;
			// Colour is read only for level numbers that are multiples of 5. On those levels, a
			// cell without a color attribute is white.
			if (level.number % 5 == 0) {
				Color color = new Color (1, 1, 1, 1);
				if (itemObject.Attributes ["color"] != null) {
					color = ColorParser (itemObject.Attributes ["color"].Value);
				}
				level.matrix [i, j].start_color = color;
			}
		}	
	}
}
