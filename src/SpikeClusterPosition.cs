/// <summary>
/// Where a spike sits in its cluster; unset fields default to Alone.
/// </summary>
public enum SpikeClusterPosition
{
	Alone,
	LeftEnd,
	Middle,
	RightEnd
}
