/// <summary>
/// Each name is also a child element of AchievementsId.xml and a key of the saved status.
/// </summary>
public enum AchievementType
{
	Restarter,
	Unlocked,
	NiceWork,
	Imsmarter,
	Duel,
	Bestofthebest,
	bonus1,
	bonus5,
	bonus15
}
