/// <summary>
/// Three named values, logo, main and credits, numbered 0 to 2 in order.
/// </summary>
public enum MenuElements
{
	logo,
	main,
	credits
}
