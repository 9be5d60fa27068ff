/// <summary>
/// Vertical motion; an unset field is Rising, the zero value, not Constant.
/// </summary>
public enum YDirection
{
	Rising,
	Falling,
	Constant
}
