/*
 * Drives one level-select button whose number comes from its object name, for example "Level12"
 * shows "12". A stored record under "Level" plus that number is read as three characters. The
 * first gives the colour and progress state, the second shows a quick-completion star, and the
 * third gives the star count from 1 to 3. Clicks check that state, and every fifth level also
 * needs coins. Accepted clicks hide the menu and, after 0.4 seconds, ask GameController for the
 * level by number.
 */
using UnityEngine;

public class ButtonLevel : Listener {

	tk2dTextMesh text_mesh;
	tk2dSprite sprite;
	tk2dUIItem item;
	GameObject star;
	GameObject[] stars = new GameObject[3];

	/// <summary>
	/// colors is filled in Start in the order gray, blue, green, yellow, and the first record
	/// character indexes into it.
	/// </summary>
	public Color32[] colors = new Color32[4]; //Обычный, 1звезда, 2звезды, Золотой

	private void SetGold() {
		sprite.color = colors[3];
	}

	private void Star() {
		star.SetActive(true);
	}

	public override void Awake() {
		base.Awake();
		sprite = transform.FindChild("bg").GetComponent<tk2dSprite>();
		text_mesh = transform.FindChild("number").GetComponent<tk2dTextMesh>();
		star = transform.FindChild("star").gameObject;

		stars[0] = transform.FindChild("stars/star1").gameObject;
		stars[1] = transform.FindChild("stars/star2").gameObject;
		stars[2] = transform.FindChild("stars/star3").gameObject;

		item = sprite.GetComponent<tk2dUIItem>();
		// Stripping "Level" from the object name gives the digits that OnClick, Load and
		// OnLevelButtons all parse.
		text_mesh.text = name.Replace("Level", string.Empty);
		item.sendMessageTarget = this.gameObject;
		item.OnClick += OnClick;
	}

	void Start() {
		colors[0] = Colors.instance.colors["Gray"]; 			// DataBase.instance.Get(Level)[0] == 0
		colors[1] = Colors.instance.colors["Blue"]; 			// DataBase.instance.Get(Level)[0] == 1
		colors[2] = Colors.instance.colors["Green"];			// DataBase.instance.Get(Level)[0] == 2
		colors[3] = Colors.instance.colors["Yellow"];			//return 3, если уровень угадан за 5 попыток
																//Level = перевод char в int от 0..5(от 1 до 5 попыток соответственно)
	}

	public override void OnDestroy() {
		base.OnDestroy();
	}

	void OnClick() {
		int n;
		// A label that does not parse leaves n at 0.
		int.TryParse(text_mesh.text, out n);

		if(n > GameController.instance.levels_count) {
			return;
		}

		string level_state = DataBase.instance.Get("Level" + text_mesh.text);
		// States 1 and 2 allow loading. State 3 is handled separately, and any other state only
		// plays the negative click.
		if(level_state[0] == '1' || level_state[0] == '2') {
			
			if(n % 5 == 0) {
				int k = n/5;
				// Every fifth level needs n - 1 coins: level 10 gives k = 2 and needs 9.
				int required_coins = (k * 5) - 1;
				int coins = int.Parse(DataBase.instance.Get("Coins"));
				if(coins >= required_coins) {
					LoadLevel(n);
				}
				else {
					GameSounds.instance.Click();
					GUIController.instance.OpenBonusWindow(coins.ToString() + "/" + required_coins.ToString(), n+1);
					Debug.Log("Вам необходимо собрать " + required_coins.ToString());
				}
			}
			else {
				LoadLevel(n);
			}
		}
		else if(level_state[0] == '3') { //Если пройден
			
			int k = n/5;
			int required_coins = (k * 5) - 1;
			int coins = int.Parse(DataBase.instance.Get("Coins"));
			// A completed level loads freely unless it is a multiple of 5 and there are too few
			// coins.
			if(coins >= required_coins || n % 5 != 0) {
				LoadLevel(n);
			}
			else {
				GameSounds.instance.Click();
				GUIController.instance.OpenBonusWindow(coins.ToString() + "/" + required_coins.ToString(), n+1);
				Debug.Log("Вам необходимо собрать " + required_coins.ToString());
			}
			
		}
		else {
			GameSounds.instance.ClickNegative();
		}
	}

	private void LoadLevel(int level) {
		GUIController.instance.SetNothing();

		// A negative level number moves gui_elems[8] off to (-40,-10,0) instead of hiding the
		// level list.
		if(level >= 0) {
			GUIController.instance.HideLevels();
		}
		else {
			GUIController.instance.gui_elems[8].transform.position = new Vector3(-40f,-10f,0);
		}
		GameSounds.instance.LevelSelect();
		// Load runs after 0.4 seconds, so the level-select sound and menu change happen before the
		// request.
		Invoke("Load", 0.4f);
	}

	void Load() {

		int n;
		int.TryParse(text_mesh.text, out n);
		GameController.instance.Request(n);
	}

	public override void OnLevelButtons() {
		base.OnLevelButtons();

		// A level with no stored record is treated as "000": gray, no star, no stars shown.
		string result = "000";

		if(DataBase.instance.Has("Level" + text_mesh.text)) {
			result = DataBase.instance.Get("Level" + text_mesh.text);
		}

		sprite.color = colors[int.Parse(result[0].ToString())];

		//быстрое прохождение
		if(result[1] == '1') {
			Star();
		}

		//специальный уровень
		int number = int.Parse(text_mesh.text);
		// Levels divisible by 5 show yellow until their state is 3, which overrides the colour set
		// above.
		if(number % 5 == 0 && result[0] != '3') {
			SetGold();
		}

		//Отображение звезд
		int stars_count = int.Parse(result[2].ToString());

		// One star uses the centre slot. Two stars use the side slots at ±0.15 and hide the
		// centre. Three stars spread the sides to ±0.317 around the centre.
		if(stars_count == 1) {
			stars[2].transform.localPosition = new Vector3(0,-0.44f,0);
			stars[2].SetActive(true);
		}
		else if(stars_count == 2) {
			stars[0].transform.localPosition = new Vector3(-0.15f,-0.44f,0);
			stars[0].SetActive(true);

			stars[1].transform.localPosition = new Vector3(0.15f,-0.44f,0);
			stars[1].SetActive(true);
			stars[2].SetActive(false);
		}
		else if(stars_count == 3) {
			stars[0].transform.localPosition = new Vector3(-0.317f,-0.44f,0);
			stars[0].SetActive(true);
			
			stars[1].transform.localPosition = new Vector3(0.317f,-0.44f,0);
			stars[1].SetActive(true);
			
			stars[2].transform.localPosition = new Vector3(0,-0.44f,0);
			stars[2].SetActive(true);
		}
	}

}
