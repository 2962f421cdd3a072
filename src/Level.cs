using UnityEngine;

public class Info
{
	public bool checked_pixel;
	public bool checked_pixel_second;
	public bool temp_checked;
	public byte value;
	public bool active;
	public bool start;
	public Pixel pixel;
	
	public Color start_color = new Color(0.5F,0.5F,0.5F,1.0F);
	
	public bool second_player_start;
	public bool second_player_active;
}

public class Level : System.ICloneable 
{
	public int number;
	public GameType game_type;
	public Mode game_mode;
	public byte size_i;
	public byte size_j;
	public short steps;
	public string victory_color;
	public short task_steps;
	public string bonus;
	
	/// <summary>
	/// Fixed 100×100 grid, room for the editor's two-digit sizes; size_i and size_j give the part
	/// in use.
	/// </summary>
	public Info[,] matrix = new Info[100,100];
	
	/// <summary>
	/// Shallow copy: the clone shares the same matrix and Info objects, so editing cells changes
	/// both levels.
	/// </summary>
	public object Clone()
	{ return this.MemberwiseClone(); }
}
