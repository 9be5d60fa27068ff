/// <summary>
/// Zombie kinds; None is the zero value, so unset fields mean none.
/// </summary>
public enum ZombieType
{
	None,
	Arm,
	Body,
	Invisible,
	Eater
}
