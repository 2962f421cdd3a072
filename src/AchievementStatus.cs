/// <summary>
/// Three named values, Close, Open and Await, numbered 0, 1 and 2 in order.
/// </summary>
public enum AchievementStatus
{
	Close,
	Open,
	Await
}
