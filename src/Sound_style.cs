/// <summary>
/// Two named values, normal_parent and protected_parent, numbered 0 and 1.
/// </summary>
public enum Sound_style
{
	normal_parent,
	protected_parent
}
