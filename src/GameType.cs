/// <summary>
/// Kind of match. Adventure is the same value as normal.
/// </summary>
public enum GameType
{
	normal,
	Adventure = normal,
	free_game,
	bot_pvp,
	player_pvp,
	moves
}
