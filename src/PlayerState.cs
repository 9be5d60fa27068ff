/// <summary>
/// The player's states; a field left unset holds Normal, the zero value.
/// </summary>
public enum PlayerState
{
	Normal,
	PowerSuit,
	Undies,
	Transition,
	Stopped
}
