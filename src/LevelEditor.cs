/*
 * Runs an in-game level editor. An immediate-mode GUI sets grid size, steps, bonus, board shape
 * and level number, and the board can be rebuilt, saved to a local XML file, or loaded from it.
 * OnEnable reads the file into xmlDocument before Start loads the first level. SaveLevel edits
 * that same in-memory tree and then writes all of it back. Loaded settings go into the string
 * fields the GUI edits, so Rebuild and the next save reuse them. Cells passed to AddToChoosed can
 * be marked and tinted on levels whose number is a multiple of 5.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.UI;

public class LevelEditor : Listener
{
	/// <summary>
	/// This is a relative path, so File and XmlTextWriter resolve it against the process's working
	/// directory.
	/// </summary>
	private string path_xml = "Levels.xml";

	private XmlDocument xmlDocument = new XmlDocument();

	private Mode game_mode;

	public string this_level;

	public List<GameObject> Prefabs = new List<GameObject>();

	public static Dictionary<string, GameObject> dictPrefabs = new Dictionary<string, GameObject>();

	public Transform level_parent;

	public tk2dSpriteCollectionData sprite_collection;

	public static LevelEditor instance
	{
		get;
		private set;
	}

	/// <summary>
	/// These are the cells picked for colouring. Each one carries an added tk2dSprite marker while
	/// it is in this list.
	/// </summary>
	public List<Pixel> choosed = new List<Pixel>();
	private string str_size_i;
	private string str_size_j;
	private string str_steps;
	private string str_bonus_steps;

	public ColorPicker	picker;

	public override void Awake(){
		base.Awake();
		instance = this;
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	void Start () {
		foreach (var prefab in Prefabs) {
			// Dictionary.Add throws on a repeated key, so prefab names must be distinct, including
			// names already in this static dictionary.
			dictPrefabs.Add (prefab.name, prefab);
		}

		// Unity has already run OnEnable by now, so the level comes from the file if one exists.
		// level_index starts as "1".
		LoadLevel (level_index);
	}
	public void  AddToChoosed(Pixel pix){
		choosed.Add (pix);
		// The marker is a second sprite component on the cell itself, drawn with star0 at a tenth
		// of full size. RemoveFromChoosed and ClearChoosed destroy it again.
		var marker = pix.gameObject.AddComponent<tk2dSprite>();
		marker.Collection = sprite_collection;
		marker.SetSprite ("star0");
		marker.scale = new Vector3 (0.1f, 0.1f, 1);


	}
	public void  ClearChoosed(){

		// This also resets editor_checked on each cell, which RemoveFromChoosed does not do.
		int count = choosed.Count;
		for (int i = 0; i < count; i++) {
			Destroy (choosed [i].GetComponent<tk2dSprite> ());
			choosed [i].editor_checked = false;
		}
		choosed.Clear ();
	}
	public void  RemoveFromChoosed(Pixel pix){
		choosed.Remove (pix);
		Destroy (pix.GetComponent<tk2dSprite> ());


	}
	/// <summary>
	/// The colour stays white until OnSetColor runs. ColorChosenCells then copies it to every
	/// chosen cell's start colour and sprite.
	/// </summary>
	Color ready_color = new Color (1, 1, 1, 1);
	public void OnSetColor(Color color){
		ready_color = color;
	}

	public void ColorChosenCells()
	{
		foreach (var cell in choosed) {
			cell.info.start_color = ready_color;
			cell.colored_sprite.color = cell.info.start_color;
		}
	}
	/// <summary>
	/// These are kept as text because the GUI edits them directly, and they are parsed only when a
	/// level is built. They keep the last loaded or typed values, which CreateEmptyLevel and
	/// SaveLevel reuse.
	/// </summary>
	private string size_i = "12";
	private string size_j = "12";
	private string steps = "20";
	private string bonus = "color";
	private string level_index = "1";

	private void OnEnable(){
		// With no file, the document stays empty. LoadLevel then finds no level and builds an
		// empty grid, and SaveLevel later creates the file.
		if (File.Exists (path_xml)) {
			StreamReader stream = File.OpenText (path_xml);
			xmlDocument.Load (stream);
			stream.Close ();
		}
	}

	public void ClearLevel()
	{
		// Destroy takes effect only at the end of the frame, so childCount does not shrink while
		// this loop runs.
		for (int i = 0; i < level_parent.childCount;i++) {
			Destroy (level_parent.GetChild (i).gameObject);
		}

	}

	void CreateNewXml()
	{
		// Writes a document holding only an empty root element, which SaveLevel then loads and
		// fills.
		XmlTextWriter textWriter = new XmlTextWriter(path_xml,System.Text.Encoding.UTF8);
		textWriter.WriteStartDocument();
		textWriter.WriteStartElement("root");
		textWriter.WriteEndElement();
		textWriter.Close();

	}


	void OnGUI(){
			// maxLength 2 limits each value to two characters, so sizes and steps are at most 99.
			// The text is not checked for digits, and the later byte, short or int parse throws on
			// anything else.
			size_i = GUI.TextArea (new Rect (10, Screen.height - 20, 40, 20), size_i, 2);
			size_j = GUI.TextArea (new Rect (50, Screen.height - 20, 40, 20), size_j, 2);
			steps = GUI.TextArea (new Rect (50, Screen.height - 40, 40, 20), steps, 2);
			level_index = GUI.TextArea (new Rect (160, Screen.height - 20, 40, 20), level_index, 2);

			// The level is saved under this_level, the level last built, not under the number
			// typed into the index field.
			if(GUI.Button (new Rect (10, 10, 50, 30), "Save")){
				SaveLevel (this_level);
			}
			// Each shape button discards the board and rebuilds an empty one in that shape at the
			// typed size.
			if (GUI.Button (new Rect (70, 10, 50, 20), "cub")) {game_mode = Mode.cubic; Rebuild ();}
			if (GUI.Button (new Rect (120, 10, 50, 20), "cir")){ game_mode = Mode.circle; Rebuild ();}
			if (GUI.Button (new Rect (220, 10, 50, 20), "rhom")) {game_mode = Mode.rhomb;Rebuild ();}
			if (GUI.Button (new Rect (170, 10, 50, 20), "hex")) {game_mode = Mode.hexagon;Rebuild ();}
			// Multiples of 5 are the levels whose cells carry a start colour, matching the checks
			// in LoadLevel and SaveElementToXml.
			if(int.Parse(this_level) % 5 == 0){
				if (GUI.Button (new Rect (280, 10, 50, 20), "uncheck")) {
					ClearChoosed ();
				}
				if (choosed.Count>0 && GUI.Button (new Rect (280, 40, 50, 20), "COLOR")) {
					ColorChosenCells ();
				}
			}
			if (GUI.Button (new Rect (90, Screen.height - 20, 40, 20), "Set")){ Rebuild ();}
			if (GUI.Button (new Rect (200, Screen.height - 20, 40, 20), "Load")) {LoadLevel (level_index);}
			// On level 1 the return ends this OnGUI pass, so the controls below are not drawn for
			// that event.
			if (GUI.Button (new Rect (240, Screen.height - 20, 40, 20), "<-")) {if (this_level == "1") {return;}else {LoadLevel ("" + (int.Parse (this_level) - 1).ToString ());} }
			if (GUI.Button (new Rect (150, Screen.height - 100, 100, 20), "Bonus:Steps")) { bonus = "steps";}
			if (GUI.Button (new Rect (10, Screen.height - 100, 100, 20), "Bonus:Color")) {bonus = "color";}
			// A number with no saved level gets an empty grid from CreateEmptyLevel, so stepping
			// forward past the last saved level opens a blank one.
			if (GUI.Button (new Rect (240, Screen.height - 40, 40, 20), "->")) {LoadLevel ("" + (int.Parse (this_level) + 1).ToString ());}
			GUI.Label (new Rect (10, Screen.height - 60, 1000, 20), "This level: " + this_level+" bonus " +bonus);
			GUI.Label (new Rect (10, Screen.height - 40, 50, 20), "Steps: ");
	}
	void Rebuild(){
		DestroyLevel ();
		CreateEmptyLevel (this_level);
	}
	void DestroyLevel(){
		// Destroy is deferred to the end of the frame, so removing children while iterating the
		// transform skips none of them.
		foreach (Transform cube in level_parent) {
			Destroy(cube.gameObject);
		}
	}
	public void SaveLevel(string level)
	{
		// The new file is loaded into xmlDocument, which was left empty because OnEnable had no
		// file to read.
		if (File.Exists (path_xml) == false) {
			CreateNewXml ();
			xmlDocument.Load (path_xml);

		}
		// Any earlier copy of this level is dropped first, so saving again replaces it instead of
		// adding a second element.
		RemoveCurrentLevel(xmlDocument, level);
		XmlNode newLevel = xmlDocument.CreateElement("level" + level.ToString());
		xmlDocument.DocumentElement.AppendChild(newLevel);
		XmlNode itemSettings = xmlDocument.CreateElement("Settings");
		// Appending a node that is already in the tree moves it, so the repeated AppendChild calls
		// leave newLevel as the root's last child.
		xmlDocument.DocumentElement.AppendChild(newLevel);
		newLevel.AppendChild(itemSettings);

		// Each setting is an element with an attribute of the same name, such as Size_i holding
		// Size_i="12". LoadLevel reads them back by those names.
		XmlAttribute attributeSize_i = xmlDocument.CreateAttribute("Size_i");
		XmlNode itemSize_i = xmlDocument.CreateElement("Size_i");
		attributeSize_i.InnerText = size_i.ToString ();
		itemSize_i.Attributes.Append(attributeSize_i);
		itemSettings.AppendChild(itemSize_i);
		
		XmlAttribute attributeSize_j = xmlDocument.CreateAttribute("Size_j");
		XmlNode itemSize_j = xmlDocument.CreateElement("Size_j");
		attributeSize_j.InnerText = size_j.ToString ();
		itemSize_j.Attributes.Append(attributeSize_j);
		itemSettings.AppendChild(itemSize_j);

		XmlAttribute attributeBonus = xmlDocument.CreateAttribute("Bonus");
		XmlNode itemBonus = xmlDocument.CreateElement("Bonus");
		attributeBonus.InnerText = bonus.ToString ();
		itemBonus.Attributes.Append(attributeBonus);
		itemSettings.AppendChild(itemBonus);

		XmlAttribute attributeSteps = xmlDocument.CreateAttribute("Steps");
		XmlNode itemSteps = xmlDocument.CreateElement("Steps");
		// Steps is stored as typed. LoadLevel subtracts 2 to get task_steps, so "20" loads as 18.
		attributeSteps.InnerText = steps.ToString ();
		itemSteps.Attributes.Append(attributeSteps);
		itemSettings.AppendChild(itemSteps);

		XmlAttribute attributeMode = xmlDocument.CreateAttribute("Mode");
		XmlNode itemMode = xmlDocument.CreateElement("Mode");
		// The mode is written as the enum name, such as hexagon, and LoadLevel parses it ignoring
		// case.
		attributeMode.InnerText = game_mode.ToString ();
		itemMode.Attributes.Append(attributeMode);
		itemSettings.AppendChild(itemMode);

		XmlNode itemObjects = xmlDocument.CreateElement("Objects");
		xmlDocument.DocumentElement.AppendChild(newLevel);
		newLevel.AppendChild(itemObjects);

		// Every child of level_parent needs a Pixel component, or pixel is null here. The child's
		// tag becomes the element name.
		foreach (Transform child in level_parent) {
			Pixel pixel = child.gameObject.GetComponent<Pixel> ();
			// i and j are bytes, so grid indices above 255 would wrap; the two-character
			// size fields keep them below 100.
			SaveElementToXml (pixel.gameObject.tag, pixel.i, pixel.j, pixel.info.active,pixel.info.start,pixel.info.start_color, itemObjects, xmlDocument);
		}
		// The whole in-memory document is written, so other levels already in it are kept.
		xmlDocument.Save(path_xml);
	}

	void SaveElementToXml(string _tag_name, byte i, byte j, bool active, bool start,Color color, XmlNode _node, XmlDocument _document)
	{
		XmlNode newElement = _document.CreateElement(_tag_name);
		_document.DocumentElement.AppendChild(newElement);
		// The second AppendChild moves the element from the root into the Objects node, where it
		// stays.
		_node.AppendChild(newElement);
		
		XmlAttribute attribute = _document.CreateAttribute("i");
		attribute.InnerText = i.ToString ();
		newElement.Attributes.Append(attribute);

		attribute = _document.CreateAttribute("j");
		attribute.InnerText = j.ToString ();
		newElement.Attributes.Append(attribute);

		attribute = _document.CreateAttribute("active");
		// bool.ToString gives "True" or "False", which bool.Parse reads back in LoadObjectsInXml.
		attribute.InnerText = active.ToString ();
		newElement.Attributes.Append(attribute);

		attribute = _document.CreateAttribute("start");
		attribute.InnerText = start.ToString ();
		newElement.Attributes.Append(attribute);
		// The check uses this_level, the level that SaveLevel is given, not the typed index field.
		if(int.Parse(this_level) % 5 == 0)
		{
			attribute = _document.CreateAttribute("color");
			// Stored as "r,g,b,a" in the invariant number format, for example "1,0.5,0,1", whatever
			// the device's culture; ColorParser splits on the same commas.
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			var str_color = color.r.ToString (inv) + "," + color.g.ToString (inv) + "," + color.b.ToString (inv) + "," + color.a.ToString (inv);
			attribute.InnerText = str_color;
			newElement.Attributes.Append(attribute);
		}
	}
	void RemoveCurrentLevel(XmlDocument _document, string level)
	{
		XmlNode parent = null;
		XmlNode removeElement = null;
		// Only the first direct child of the root with the level's name is removed.
		foreach (XmlNode element in _document.DocumentElement.ChildNodes) {
			if (element.Name == "level"+ level) {
				parent = element.ParentNode;
				removeElement = element;
				break;		
			}
		}

		if (parent != null && removeElement != null) {
			parent.RemoveChild (removeElement);
		}
	}

	public void LoadLevel(string _number)
	{
		// The number is stored even when no saved level exists, so the GUI index field shows the
		// number that was asked for.
		level_index = _number;
		// The colour picker is enabled only on multiples of 5. For example, 10 enables it and 12
		// disables it.
		if(int.Parse(_number) % 5 == 0)
			picker.enabled = true;
		else
			picker.enabled = false;

		DestroyLevel();
		if (xmlDocument != null) {

			// GetElementsByTagName searches the whole document, while the loop below reads only
			// the root's direct children.
			if (xmlDocument.GetElementsByTagName ("level" + _number).Count > 0) {

				// this_level changes only here and in CreateEmptyLevel, so Save always uses the
				// number of the level last built.
				this_level = _number;

				Level level = new Level ();
				level.number = int.Parse (_number);

				//load xml
				foreach (XmlNode item in xmlDocument.DocumentElement.ChildNodes) {

					if (item.Name == "level" + _number.ToString ()) {
						foreach (XmlNode itemSettings in item.ChildNodes) {
							if (itemSettings.Name.Equals ("Settings")) {
								foreach (XmlNode itemChild in itemSettings.ChildNodes) {
									// A setting missing from the file keeps whatever value the
									// previous level or the GUI left in its field.
									switch (itemChild.Name) {

									case "Size_i":
										size_i = itemChild.Attributes.GetNamedItem ("Size_i").Value;
										break;
									case "Size_j":
										size_j = itemChild.Attributes.GetNamedItem ("Size_j").Value;
										break;
									case "Steps":
										steps = itemChild.Attributes.GetNamedItem ("Steps").Value;
										break;
									case "Bonus":
										bonus = itemChild.Attributes.GetNamedItem ("Bonus").Value;
										break;
									case "Mode":
										string val = itemChild.Attributes.GetNamedItem ("Mode").Value;
										// The match ignores case, and Enum.Parse throws if the
										// text is not a Mode name.
										game_mode = (Mode)System.Enum.Parse (typeof(Mode), val, true);
										break;
									}
								}
							}
							if (itemSettings.Name.Equals ("Objects")) {
								// Objects may come before or after Settings, because the sizes are
								// applied to level only after this loop.
								LoadObjectsInXml (itemSettings, ref level);
							}
						}
					}
				}

				level.size_i = byte.Parse (size_i);
				level.size_j = byte.Parse (size_j);
				level.bonus = bonus;
				// For example, a stored Steps of "20" gives task_steps 18.
				level.task_steps = (short)(short.Parse (steps) - 2);
				level.game_mode = game_mode;

				Board.instance.DrawBoard (level);

			} else {
				// No saved level has this number, so an empty grid is built from the current size
				// and mode fields.
				CreateEmptyLevel (_number);
			}
		} else {
			CreateEmptyLevel (_number);
		}
	}

	Color ColorParser(string str){
		string[] strArray = new string[4];
		// The text needs at least four comma-separated parts, as SaveElementToXml writes them.
		// Fewer parts throw when the array is indexed.
		strArray = str.Split (',');
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		return new Color (float.Parse(strArray[0], inv),float.Parse(strArray[1], inv),float.Parse(strArray[2], inv),float.Parse(strArray[3], inv));
	}

	void LoadObjectsInXml(XmlNode _itemObjects, ref Level level)
	{
		foreach (XmlNode itemObject in _itemObjects) {
			byte i = byte.Parse (itemObject.Attributes ["i"].Value);
		
			byte j = byte.Parse (itemObject.Attributes ["j"].Value);
			bool start = bool.Parse (itemObject.Attributes ["start"].Value);
			bool active = bool.Parse (itemObject.Attributes ["active"].Value);
			level.matrix [i, j] = new Info ();
			// Colour is read only on multiples of 5. A cell there without a color attribute starts
			// white.
			if (level.number % 5 == 0) {
				Color color = new Color (1, 1, 1, 1);
			
				if (itemObject.Attributes ["color"] != null) {
					color = ColorParser (itemObject.Attributes ["color"].Value);
				}

				level.matrix [i, j].start_color = color;
			}
			level.matrix [i, j].start = start;
			level.matrix [i, j].active = active;
		}
	}
	/// <summary>
	/// Every cell of the size_i by size_j grid is made active, and no cell is marked as a start.
	/// </summary>
	void CreateEmptyLevel(string _number){
		this_level = _number;

		Level level = new Level ();
		level.size_i = byte.Parse (size_i);
		level.size_j = byte.Parse (size_j);
		level.game_mode =game_mode;
		level.number = int.Parse (_number);
		for (byte i = 0; i < level.size_i; i++) {
			for (byte j = 0; j < level.size_j; j++) {
				level.matrix [i, j] = new Info ();
				level.matrix [i, j].active = true;
			}
		}
		Board.instance.DrawBoard (level);
	}
}
