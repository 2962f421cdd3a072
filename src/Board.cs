/*
 * Lays out a Level's cells as a grid of sprite objects sized and placed to fit the screen, then
 * animates their colours in. DrawBoard picks per-mode margins and cell sizes and stores the level
 * in current_level. It then calls GeneratePixel for each cell, which places the cell through
 * NewPosition and attaches a Pixel to the level's matrix entry. Last, it starts SetColors, which
 * paints the cells in one of several timed patterns. NewPosition reads current_level and the
 * offsets that DrawBoard sets, so it gives the expected layout only after DrawBoard has run for
 * that level.
 */
using UnityEngine;
using System.Collections;

public class Board : Listener {

	public GameObject pixel_prefab;
	public Transform parent_for_pixels;
	public Camera cam;

	public Level current_level;

	/// <summary>
	/// Set in Awake to the most recently awoken Board, so other scripts can reach the board without
	/// a scene lookup.
	/// </summary>
	public static Board instance { get; private set; }

	/// <summary>
	/// Width in screen pixels of one cell for the current layout, written by every mode branch of
	/// DrawBoard.
	/// </summary>
	public float one_pixel_size;

	private bool ipad;
	/// <summary>
	/// Screen height is divided by this to get the top margin, so a larger value gives a smaller
	/// gap: 8 gives height/8, and rhomb mode uses 7.
	/// </summary>
	private float offset_top = 8f;
	[HideInInspector]
	public float offset_left = 0.1f;
	[HideInInspector]
	public float global_offset_left = 0.1f;

	public override void Awake() {
		base.Awake();
		instance = this;
	}

	public override void OnDestroy() {
		base.OnDestroy();
	}

	public override void OnLevelLoaded() {
		base.OnLevelLoaded();
	}

	/// <summary>
	/// Screen y counts upward from the bottom, so rows are placed by subtracting from
	/// Screen.height. Example, square mode on 640x1136 with offset_left 0.1 and 64-pixel cells:
	/// cell (0,0) gets x = 64 + 0 + 32 = 96 and y = 1136 - 0 - 32 - 142 = 962.
	/// </summary>
	public Vector3 NewPosition(float pixel_size, int i, int j, float new_pixel_size = 0, bool board = false) { //Возвращает var в системе координат World, из var в системе координат Screen, new_pixel_size - размер пикселя НА КОТОРЫЙ надо сместить пиксель

		float x = 0f;
		float y = 0;

		if (board) {
			// With board set, every mode shares one x formula. Only the extra downward shift by
			// new_pixel_size differs between modes.
			x = Screen.width * global_offset_left + pixel_size * j + (pixel_size / 2f);
			if(current_level.game_mode == Mode.square || current_level.game_mode == Mode.circle) {
				y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top) - (pixel_size / 2f) - new_pixel_size;
			}
			else if(current_level.game_mode == Mode.rhomb) {
				y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top) - (pixel_size / 2f) - new_pixel_size*1.8f;
			}
			else if(current_level.game_mode == Mode.hexagon) {
				y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top) - (pixel_size / 2f) - (pixel_size / 2f) - new_pixel_size;
			}

		}
		else {
			if(current_level.game_mode == Mode.square || board) {
				x = Screen.width * offset_left + pixel_size * j + (pixel_size / 2f);
				y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top);
			}
			else if(current_level.game_mode == Mode.circle) {
				x = Screen.width * offset_left + pixel_size * j + (pixel_size / 2f);
				y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top);
			}
			else if(current_level.game_mode == Mode.hexagon) {
				// Hexagon columns step by (p + p/4) / 3 * 2, which is 5/6 of a cell, so
				// neighbouring columns overlap horizontally.
				x = Screen.width * offset_left + (((pixel_size+pixel_size/4)/3f) * 2f) * j;
				// Odd columns sit half a cell lower so that the shapes interlock.
				if(j % 2 == 0) {
					y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top);
				}
				else {
					y = Screen.height - pixel_size * i - (pixel_size / 2f) - (pixel_size / 2f) - (Screen.height / offset_top);
				}
			}
			else if(current_level.game_mode == Mode.rhomb) {
				// Rhomb cells are spaced as if 1.2 times larger. Columns then step by half of that
				// enlarged size, and odd columns drop by half of it.
				pixel_size = pixel_size * 1.2f;
				x = Screen.width * offset_left + (pixel_size-pixel_size/2)*j;
				if(j % 2 == 0) {
					y = Screen.height - pixel_size * i - (Screen.height / offset_top);
				}
				else {
					y = Screen.height - pixel_size * i - (pixel_size / 2f) - (Screen.height / offset_top);
				}
			}
		}

		// A z of 10 sets the distance from the camera at which the screen point is turned into a
		// world point.
		Vector3 p = new Vector3(x, y, 10);
		return cam.ScreenToWorldPoint(p);
	}

	/// <summary>
	/// Resets the board for a level. withMove slides the grid in from the side and makes every cell
	/// colour at once instead of playing a random animation.
	/// </summary>
	public void DrawBoard(Level level, bool withMove = false) {

		current_level = level;

		float pixel_size = 1; //Размер пикселя
		float board_size = 0; //Ширина игрового поля
		float new_pixel_size = 0; // пиксель с новыми размерами
		float new_pixel_size_in_pixel = 0; //Размер пикселя с учетом тайлов пикселей

		// An aspect ratio below 1.5 (for example 1024x768 gives 0.75) takes the wider-margin
		// layout.
		float ratio = (float)Screen.height / (float)Screen.width;
		if(ratio >= 1.5f) {
			ipad = false;
		}
		else {
			ipad = true;
		}

		if(level.game_mode == Mode.square) {

			offset_top = 8f;
			if(ipad) {
				offset_left = 0.15f;
			}
			else {
				offset_left = 0.1f;
			}

			pixel_size = PixelSize.instance.GetPixelSize(Mode.square);

			// Example: a 640-wide screen with offset_left 0.1 gives 640 - 128 = 512, and 8 columns
			// give 64-pixel cells.
			board_size = Screen.width - (Screen.width * offset_left * 2f);
			new_pixel_size = board_size / level.size_j;
			// Ratio of the target cell size to the prefab's base size, used as the sprite's
			// localScale in GeneratePixel.
			new_pixel_size_in_pixel = (new_pixel_size * 1) / pixel_size;
			one_pixel_size = new_pixel_size;

		}
		else if(level.game_mode == Mode.circle) {

			offset_top = 8f;
			if(ipad) {
				offset_left = 0.15f;
			}
			else {
				offset_left = 0.1f;
			}

			pixel_size = PixelSize.instance.GetPixelSize(Mode.circle)/0.8f;

			board_size = Screen.width - (Screen.width * offset_left * 2f);
			new_pixel_size = board_size / level.size_j;
			new_pixel_size_in_pixel = (new_pixel_size * 1) / pixel_size;
			one_pixel_size = new_pixel_size;

		}
		else if(level.game_mode == Mode.hexagon) {

			offset_top = 8f;
			if(ipad) {
				offset_left = 0.2f;
			}
			else {
				offset_left = 0.15f;
			}

			pixel_size = PixelSize.instance.GetPixelSize(Mode.hexagon);

			board_size = Screen.width - (Screen.width * offset_left * 2f);
			new_pixel_size = (board_size / level.size_j)/0.75f;
			new_pixel_size_in_pixel = (new_pixel_size * 1) / pixel_size;
			one_pixel_size = new_pixel_size;

		}
		else if(level.game_mode == Mode.rhomb) {

			offset_top = 7f;
			if(ipad) {
				offset_left = 0.19f;
			}
			else {
				offset_left = 0.15f;
			}

			pixel_size = PixelSize.instance.GetPixelSize(Mode.rhomb);

			board_size = Screen.width - (Screen.width * offset_left * 2f);
			new_pixel_size = (board_size / level.size_j) * 1.83f; // Это размер закраски половины - но не ставим цвета на пике используем отступ по вертикали.
			new_pixel_size_in_pixel = (new_pixel_size * 1) / pixel_size;
			one_pixel_size = new_pixel_size;
		}

		// Byte counters pass straight to GeneratePixel's byte parameters.
		for(byte i=0; i<level.size_i; i++) {
			for(byte j=0; j<level.size_j; j++) {
				GeneratePixel(i,j,pixel_size,new_pixel_size_in_pixel, new_pixel_size, ref level);
			}
		}

		if(withMove) {
			// Moves the parent 10 units to the right locally, then tweens it back to x 0 linearly
			// over 0.4 seconds.
			parent_for_pixels.transform.localPosition = new Vector3(10,0,0);
			iTween.MoveTo(parent_for_pixels.gameObject, iTween.Hash("x", (0), 
			                                               "time", (0.4f), "islocal", true, "easetype", iTween.EaseType.linear));
		}

		// Outside the Editor scene the board's buttons are created and the game is started before
		// any colouring begins.
		if(!Application.loadedLevelName.Equals("Editor")) {
			GUIController.instance.CreateButtonsBoard(level);
			GameController.instance.StartGame(level, withMove);
		}


		if(Application.loadedLevelName.Equals("Editor")) {
			// In the editor, levels whose number is a multiple of 5 already got their start
			// colours in GeneratePixel, so no colour animation runs.
			if(current_level.number % 5 == 0) {
				return;
			}
			StartCoroutine(SetColors());
		}
		else {
			if(!withMove) {
				StartCoroutine(SetColors());
			}
			else {
				StartCoroutine(SetColors(true));
			}
		}

	}

	/// <summary>
	/// Creates one cell object. It scales and places the object, links a new Pixel to matrix[i,j]
	/// both ways, and picks the cell's starting value. Inactive cells get 6, start cells get 7, and
	/// other cells get a random value, except in the cases checked below.
	/// </summary>
	private void GeneratePixel(byte i, byte j, float pixel_size, float new_size, float new_pixel_size, ref Level level) {
		GameObject inst = (GameObject)Instantiate(pixel_prefab);
		Vector3 pos;
		
		inst.transform.localScale = new Vector3(new_size, new_size, 1f);
		// Called with board left false, so the layout uses offset_left and the per-mode formulas.
		pos = NewPosition(new_pixel_size, i, j);
		inst.transform.position = pos;
		inst.transform.parent = parent_for_pixels;
		inst.name += "[" + i + "," + j + "]";
		
		// The Pixel is stored back into the level's matrix. SetColors later reaches every cell
		// through matrix[i,j].pixel.
		level.matrix[i,j].pixel = inst.AddComponent<Pixel>();
		level.matrix[i,j].pixel.SetIndexes(i, j);
		level.matrix[i,j].pixel.SetInfo(level.matrix[i,j]);
		level.matrix[i,j].pixel.SetMode(level.game_mode);
		
		if(level.matrix[i,j].start) {
			inst.AddComponent<StartPixel>();
		}
		if(level.matrix[i,j].second_player_start) {
			inst.AddComponent<StartPixel>();
		}
		
		if(!level.matrix[i,j].active) {
			inst.GetComponent<Pixel>().info.value = 6; //blank
			inst.GetComponent<Pixel>().SetColor(Colors.instance.ColorById(6));
		}
		else if(!level.matrix[i,j].start && !level.matrix[i,j].second_player_start) {
			
			// Level number -20 keeps whatever value the cell already had instead of getting a
			// random one.
			if(level.number == -20) {
			}
			else if(!Application.loadedLevelName.Equals("Editor")) {
				byte val = Colors.instance.RandomValue();
				inst.GetComponent<Pixel>().info.value = val;
			}
			else {
					// In the editor, levels divisible by 5 show their stored start_color directly
					// and keep their value.
					if(level.number % 5 == 0) {
						inst.GetComponent<Pixel>().colored_sprite.color = inst.GetComponent<Pixel>().info.start_color;
					}
					else {
						byte val = Colors.instance.RandomValue();
						inst.GetComponent<Pixel>().info.value = val;
					}
			}
		}
		else {
			inst.GetComponent<Pixel>().info.value = 7; //white
		}
		// Only in the Editor scene do cells get EditorClick.
		if(Application.loadedLevelName.Equals("Editor")) {
			inst.AddComponent<EditorClick>();
		}
	}

	//Coroutine magic
	IEnumerator SetColors(bool all_at_once = false) {
		// The all-at-once path colours every cell, start cells included. The other path first
		// picks a pattern at random: Random.Range with int bounds excludes 5, so anim_type is 0 to
		// 4. The patterns then colour cells in groups, waiting 0.3 / size_j seconds before each
		// group. For example, 10 columns wait 0.03 s per step.
		if(all_at_once) {
			for(byte i=0; i<current_level.size_i; i++) {
				for(byte j=0; j<current_level.size_j; j++) {
					StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
				}
			}
			yield return new WaitForSeconds(0.01f);
		}
		else {

			int anim_type = UnityEngine.Random.Range(0,5); //Выбор анимации

			if(anim_type == 0) { // Кирпичная стена
				float time = 0.3f / current_level.size_j;
				
				for(byte i=0; i<current_level.size_i; i++) {
					yield return new WaitForSeconds(time);
					for(byte j=0; j<current_level.size_j; j++) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}
				
			}
			else if(anim_type == 1) { //Удар в сердцевину
				// Spiral from the border inward: top row left to right, right column down, bottom
				// row right to left, left column up, then the bounds shrink. With 2x3 cells, the
				// top row takes 3, the right column 1, and the bottom row 2, which brings count to
				// 0. This pattern does not skip start cells.
				int rowBeg = 0;
				int rowEnd = current_level.size_i-1;
				int colBeg = 0;
				int colEnd = current_level.size_j-1;
				
				int count = current_level.size_i*current_level.size_j;
				int i;
				
				float time = 0.3f / current_level.size_j;
				
				// count stops every edge loop once all size_i*size_j cells are done, so the last
				// ring never repeats a cell.
				while(count > 0) {
					yield return new WaitForSeconds(time);
					for(i=colBeg; i<=colEnd && count>0; i++) {
						StartCoroutine(current_level.matrix[rowBeg,i].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[rowBeg,i].value)));
						count--;
					}
					rowBeg++;
					
					for(i=rowBeg; i<=rowEnd && count>0; i++) {
						StartCoroutine(current_level.matrix[i,colEnd].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,colEnd].value)));
						count--;
					}
					
					colEnd--;
					
					for(i=colEnd; i>=colBeg && count>0; i--) {
						StartCoroutine(current_level.matrix[rowEnd,i].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[rowEnd,i].value)));
						count--;
					}
					
					rowEnd--;
					
					for(i=rowEnd; i>=rowBeg && count>0; i--) {
						StartCoroutine(current_level.matrix[i,colBeg].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,colBeg].value)));
						count--;
					}
					
					colBeg++;
				}
			}
			else if(anim_type == 2) { // Вертикальная стена
				
				float time = 0.3f / current_level.size_j;
				
				for(byte j=0; j<current_level.size_j; j++) {
					yield return new WaitForSeconds(time);
					for(byte i=0; i<current_level.size_i; i++) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}
			}
			else if(anim_type == 3) { // Горизонтальные полосы
				float time = 0.3f / current_level.size_j;

				for(byte i=0; i<current_level.size_i; i++) {
					yield return new WaitForSeconds(time);
					// Even columns are coloured row by row first, then a second pass does the odd
					// columns.
					for(byte j=0; j<current_level.size_j; j+=2) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}

				for(byte i=0; i<current_level.size_i; i++) {
					yield return new WaitForSeconds(time);
					for(byte j=1; j<current_level.size_j; j+=2) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}
			}
			else if(anim_type == 4) { // Вертикальные полосы
				float time = 0.3f / current_level.size_j;
				
				for(byte j=0; j<current_level.size_j; j++) {
					yield return new WaitForSeconds(time);
					// Even rows are coloured column by column first, then a second pass does the
					// odd rows.
					for(byte i=0; i<current_level.size_i; i+=2) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}

				for(byte j=0; j<current_level.size_j; j++) {
					yield return new WaitForSeconds(time);
					for(byte i=1; i<current_level.size_i; i+=2) {
						if(!current_level.matrix[i,j].start && !current_level.matrix[i,j].second_player_start) {
							StartCoroutine(current_level.matrix[i,j].pixel.ColorWithDelay(Colors.instance.ColorById(current_level.matrix[i,j].value)));
						}
					}
				}
			}
		}
	}
}
