/// <summary>
/// Board cell shape. cubic is the same value as square (both names are used); square is declared
/// first so ToString gives "square", the sprite name.
/// </summary>
public enum Mode
{
	square,
	cubic = square,
	circle,
	hexagon,
	rhomb
}
