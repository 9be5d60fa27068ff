public enum AnchorPosition
{
	Right,
	Left,
	Top,
	Bottom
}
